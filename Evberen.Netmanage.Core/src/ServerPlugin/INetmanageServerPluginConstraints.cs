using System;
using Evberen.Netmanage.Core.Controller.Connection;

namespace Evberen.Netmanage.Core.ServerPlugin
{
	/// <summary>
	/// Interface for server plugins to describe the engine of netmanage servers.
	/// Netmanage servers have to implement this plugin inorder to work with the server application (netmanage.exe).
	/// </summary>
	public interface INetmanageServerPluginConstraints : IDisposable
	{
		/// <summary>
		/// The interface name transmitted if the netmanage server was reached over this server plugin.
		/// </summary>
		string InterfaceName { get; }
		
		/// <summary>
		/// Triggers the server to scan.
		/// </summary>
		void Scan();
		
		/// <summary>
		/// Starts the autoscan of the server.
		/// </summary>
		/// <param name="intervalMs">The intervall in Ms in which the autoscan shall take place.</param>
		void StartAutoScan(int intervalMs);
		
		/// <summary>
		/// Stops the autoscan.
		/// </summary>
		void StopAutoScan();

		/// <summary>
		/// Signals a controller.
		/// </summary>
		/// <param name="connectionInformation">The connection information of the controller to signal.</param>
		/// <param name="macAddress">The mac address of the controller to signal.</param>
		/// <param name="mode">The signaling mode (0: off, 1: on, 2: toggle).</param>
		/// <param name="acceptMode">Sets whether to respond (1) or not (0) a successful received signal request.</param>
		void Signal(IConnectionInformation connectionInformation, string macAddress, int mode, bool acceptMode);
		
		/// <summary>
		/// Editis the communication parameters of a controller.
		/// </summary>
		/// <param name="connectionInformation">The connection information of the controller to edit.</param>
		/// <param name="macAddress">The mac address of the controller to edit.</param>
		/// <param name="user">The user name of the controller to edit.</param>
		/// <param name="password">The password of the controller to edit.</param>
		/// <param name="ipAddress">The ip address of the controller to edit.</param>
		/// <param name="ipAddressMode">The mode of how to edit the ip address of the controller to edit.</param>
		/// <param name="subnetMask">The subnetMask of the controller to edit.</param>
		/// <param name="subnetMaskMode">The mode of how to edit the subnetMask of the controller to edit.</param>
		/// <param name="gateway">The gateway of the controller to edit.</param>
		/// <param name="gatewayMode">The mode of how to edit the gateway of the controller to edit.</param>
		/// <param name="netbios">The netbios of the controller to edit.</param>
		/// <param name="netbiosMode">The mode of how to edit the netbios of the controller to edit.</param>
		/// <param name="bootMode">The bootmode of the controller to edit.</param>
		/// <param name="bootModeMode">The modemode(!!) of how to edit the controller to edit.</param>
		/// <param name="bootInterfaceName">The boot interface name of the controller to edit.</param>
		/// <param name="bootInterfaceNameMode">The mode of how to edit the boot interface name of the controller to edit.</param>
		/// <param name="nodeName">The node name of the controller to edit.</param>
		/// <param name="nodeNameMode">The mode of how to edit the node name of the controller to edit.</param>
		void EditCommunication(	IConnectionInformation connectionInformation,
								string macAddress,
								string user,
								string password,
								string ipAddress,
								int ipAddressMode,
								string subnetMask,
								int subnetMaskMode,
								string gateway,
								int gatewayMode,
								string netbios,
								int netbiosMode,
								int bootMode,
								int bootModeMode,
								string bootInterfaceName,
								int bootInterfaceNameMode,
                                string nodeName,
                                int nodeNameMode);
		
		/// <summary>
		/// Refreshes the communication of the controller.
		/// </summary>
		/// <param name="connectionInformation">The controller connection information.</param>
		void RefreshController(IConnectionInformation connectionInformation);
		
		/// <summary>
		/// Sets the node name of a controller.
		/// </summary>
		/// <param name="connectionInformation">The controller connection information.</param>
		/// <param name="newNodeName">The new node name.</param>
		void SetNodeName(IConnectionInformation connectionInformation, string newNodeName);	
	}
}
