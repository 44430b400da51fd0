using System;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using Evberen.Netmanage.Core.Communication.Protocol;
using Evberen.Netmanage.Core.ServerPlugin;

namespace Evberen.Netmanage.Core.Commands
{
  /// <summary>
  ///   This command is used to query the information of the Net.Manage Server.
  /// </summary>
  [Serializable]
  public class GetNetmanageServerInfoCommand : INetmanageCommand
  {
    /// <summary>
    ///   Executes this command.
    /// </summary>
    public void Execute()
    {
      // Execute runs on the server, and the filled Hashtable returns to the caller inside the ref
      // command.
      this.Infos = new Hashtable { { "ExecutablePath", Application.ExecutablePath }, { "ProductVersion", Application.ProductVersion }, { "InterfaceNames", GetInterfaceNames() }, { "NetmanageProtocolVersion", GetNetmanageProtocolVersion() } };
    }

    /// <summary>
    /// Retrieves the Infos Hashtable. The results are only valid after <see cref="Execute"/> was called.
    /// </summary>
    /// <value> The Infos Hashtable.</value>
    public Hashtable Infos { get; private set; }

    private static int GetNetmanageProtocolVersion()
    {
      // Reads the protocol version from the server's shared CoreEntry settings.
      return NetmangeCommandSingletons.CoreEntry.EngineSettings.ProtocolVersion;
    }

    private static string[] GetInterfaceNames()
    {
      IList<string> interfaceNames = new List<string>();

      // One name per plugin, in the order the plugin manager lists them.
      foreach (INetmanageServerPluginConstraints plugin in NetmanageServerPluginManager.Instance.Plugins)
      {
        interfaceNames.Add(plugin.InterfaceName);
      }

      return interfaceNames.ToArray();
    }
  }
}
