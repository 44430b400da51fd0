using System;
using System.Globalization;
using Evberen.Utility.Logger;
using Evberen.Netmanage.Core.Controller;
using Evberen.Netmanage.Core.ServerPlugin;

namespace Evberen.Netmanage.Core.Commands
{
  /// <summary>
  ///   This command instructs Net.Manage Server to refresh Communication immediately.
  /// </summary>
  [Serializable]
  public class RefreshCommunicationCommand : INetmanageCommand
  {
    private readonly string controllerId;

    public RefreshCommunicationCommand(string controllerId)
    {
      this.controllerId = controllerId;
    }

    public RefreshCommunicationCommand()
    {
      this.controllerId = null;
    }

    /// <summary>
    ///   Executes this command by refreshing the timeout.
    /// </summary>
    public void Execute()
    {
      if (this.controllerId != null)
      {
        ExcecuteOnSingleInterface();
        return;
      }

      ExecuteOnAllInterfaces();
    }

    private void ExcecuteOnSingleInterface()
    {
      // Zuerst versuchen pe den Controller zu holen
      var controller = NetmangeCommandSingletons.CoreEntry.ControllersDataArchive.GetControllerData(this.controllerId);
      if (controller == null)
      {
          throw new ArgumentException(String.Format(CultureInfo.CurrentUICulture, "Could not find controller with ID '{0}'", this.controllerId));
      }

      // Jetzt die Plugin Instanz ziehen
      INetmanageServerPluginConstraints plugin = NetmanageServerPluginManager.Instance.GetPluginByName(controller.ConnectionInformation.ReceivedInterfaceNames[0]);

      // Weisse der Plugin Instanz mit, das sie den Controller aktualisieren duerfen soll
      plugin.RefreshController(controller.ConnectionInformation);
    }

    private static void ExecuteOnAllInterfaces()
    {
      NetmangeCommandSingletons.CoreEntry.ControllersDataArchive.UpdateDeletableControllerTimeouts(null);

      Exception exception = null;

      foreach (INetmanageServerPluginConstraints plugin in NetmanageServerPluginManager.Instance.Plugins)
      {
        try
        {
          plugin.Scan();
        }
        catch (Exception ex)
        {
          ErrorLog.WriteError(ex);
          if (exception == null)
          {
            exception = ex;
          }
        }
      }

      if (exception != null)
      {
        throw exception;
      }
    }
  }
}
