namespace Evberen.Netmanage.Core.Commands
{
  using System;

  using Evberen.Netmanage.Core.Controller;

  /// <summary>
  /// Serializable so it can cross the pipe; Execute then runs in the receiving process.
  /// </summary>
  [Serializable]
  public class NetmanageCreateControllerListCommand : INetmanageCommand
  {
    private string path;
    private int refreshTimeout;

    /// <summary>
    /// Command for creating a Controller List
    /// </summary>
    /// <param name="path">Full path to where to store the file.</param>
    /// <param name="refreshTimeout">Time in seconds to wait for responses.</param>
    public NetmanageCreateControllerListCommand(string path, int refreshTimeout)
    {
      // Checked here, so a bad command fails on the client before it is sent.
      if (string.IsNullOrEmpty(path))
      {
        throw new ArgumentException("'path' may not be 'null' or empty.");
      }
      if (refreshTimeout < 0)
      {
        throw new ArgumentException("'refreshTimeout' may not be lower 0.");
      }

      this.path = path;
      this.refreshTimeout = refreshTimeout;
    }

    public void Execute()
    {
      var coreEntry = new CoreEntry();
      var controllerArchive = new ControllerXmlList(coreEntry);
      // The timeout is whole seconds; 0 is allowed and gives a zero wait.
      controllerArchive.Refresh(TimeSpan.FromSeconds(this.refreshTimeout));
      // The file at path is written only after the refresh has completed.
      controllerArchive.Save(path);
      // Not reached when Refresh or Save throws.
      if (coreEntry != null)
      {
        coreEntry.Dispose();
      }
    }
  }
}
