namespace Evberen.Netmanage.Core.RemoteFunctionCall.WCF
{
  using System;
  using System.ServiceModel;

  public class NamedPipeCallbackSender : IDisposable
  {
    /// <summary>
    /// The client side builds its address from this name, so it must not change on only one side.
    /// </summary>
    public const string DEFAULT_PIPE_NAME = "NetmanageServerCallbacks_{FB81589C-437F-4F59-B3F0-D8618C8E4BF7}";

    /// <summary>
    /// One instance for all clients. ServiceHost accepts an instance only with
    /// InstanceContextMode.Single, which the service declares.
    /// </summary>
    private NetmanageCallbackServices netmanageCallbackServices = new NetmanageCallbackServices();

    private readonly string pipeName = string.Empty;

    private bool isServiceRunning;
    private ServiceHost serviceHost;

    public NamedPipeCallbackSender() : this(DEFAULT_PIPE_NAME)
    {
    }

    public NamedPipeCallbackSender(string pipeName)
    {
      if (String.IsNullOrEmpty(pipeName))
      {
        throw new ArgumentNullException("pipeName", "'pipeName' cannot be null or empty.");
      }
      this.pipeName = pipeName;
    }

    /// <summary>
    /// Startet einen eigentstaendigen Thread der sich um die Verteilung der Controllerinformationen
    /// sorgt. Der Webservice wird gestoppt, wenn <see cref="StopService"/> aufgerufen wird.
    /// </summary>
    /// <returns><c>true</c> wenn der Dienst gestartet werden konnte; sonst <c>false</c>.</returns>
    public bool StartService()
    {
      // The result is also stored in isServiceRunning.
      return isServiceRunning = this.HostThisService();
    }

    /// <summary>
    /// Stoppt den Thread zur Verteilung der Controllerinformationen.
    /// </summary>
    public void StopService()
    {
      // The host is closed only once; a second StopService or Dispose skips Close.
      if (serviceHost != null && serviceHost.State != CommunicationState.Closed)
      {
        serviceHost.Close();
      }
      isServiceRunning = false;
    }

    /// <summary>
    ///   Erstellt einen WCF Service und haengt sich in die NamedPipe ein so wie definiert.
    /// </summary>
    /// <returns>
    ///   <c>true</c> wenn der Service gestartet werden konnte; sonst <c>false</c>.
    /// </returns>
    private bool HostThisService()
    {
      try
      {
        this.serviceHost = new ServiceHost(
          this.netmanageCallbackServices,
          new[] { new Uri(NetmanageCallbackServices.URI) });

        this.serviceHost.AddServiceEndpoint(typeof(INetmanageCallbackServices), new NetNamedPipeBinding(), this.pipeName);

        this.serviceHost.Open();
        this.isServiceRunning = true;
      }
      catch (Exception ex)
      {
        this.error = ex;
        this.isServiceRunning = false;
      }

      return this.isServiceRunning;
    }

    /// <summary>
    ///   Der Name der Pipe die zur Verbindung genutzt wird.
    /// </summary>
    public string PipeName
    {
      get
      {
        return this.pipeName;
      }
    }

    public Exception error { get; private set; }

    public void Dispose()
    {
      // Dispose stops the host, so callbacks end with it.
      this.StopService();
      if (this.netmanageCallbackServices != null)
      {
        this.netmanageCallbackServices = null;
      }
    }
  }
}
