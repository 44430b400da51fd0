namespace Evberen.Netmanage.Core.RemoteFunctionCall.WCF
{
  using System;
  using System.ServiceModel;
  using System.ServiceModel.Description;

  public class NamedPipeReceiver : IDisposable
  {
    public const string DEFAULT_PIPE_NAME = "NetmanageServer_{FB81589C-437F-4F59-B3F0-D8618C8E4BF7}";

    private NetmanageServices netmanageServices = new NetmanageServices();
    private readonly string pipeName = string.Empty;
    private bool isServiceRunning;
    private ServiceHost serviceHost;

    public NamedPipeReceiver() : this(DEFAULT_PIPE_NAME)
    {
    }

    public NamedPipeReceiver(string pipeName)
    {
      if (string.IsNullOrEmpty(pipeName))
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
      return isServiceRunning = this.HostThisService();
    }

    /// <summary>
    /// Stoppt den Thread zur Verteilung der Controllerinformationen.
    /// </summary>
    public void StopService()
    {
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
          this.netmanageServices,
          new[] { new Uri(NetmanageServices.URI) });

        // Enable exception details in faults if not already enabled
        var debugBehavior = this.serviceHost.Description.Behaviors.Find<ServiceDebugBehavior>();
        if (debugBehavior == null)
        {
          this.serviceHost.Description.Behaviors.Add(new ServiceDebugBehavior() { IncludeExceptionDetailInFaults = true });
        }
        else
        {
          if (debugBehavior.IncludeExceptionDetailInFaults == false)
          {
            debugBehavior.IncludeExceptionDetailInFaults = true;
          }
        }

        this.serviceHost.AddServiceEndpoint(typeof(INetmanageServices), new NetNamedPipeBinding(), this.pipeName);

        this.serviceHost.Open();
        this.isServiceRunning = true;
      }
      catch (Exception ex)
      {
        this.error = ex;
        this.isServiceRunning = false;
        if (this.serviceHost != null)
        {
          this.serviceHost.Abort();
        }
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
      this.StopService();
      if (this.netmanageServices != null)
      {
        this.netmanageServices = null;
      }
    }
  }
}
