using System;
using System.Globalization;

namespace Evberen.Netmanage.Core.Controller
{
	/// <summary>
	/// The ID is the key value in upper case for connection mode "2", and otherwise "mode\0value"
	/// in upper case. The static getters split on that '\0'.
	/// </summary>
	public class NetmanageKey
	{
		private const string DEFAULT_CONNECTION_MODE = "2";
		
		/// <summary>
		/// Construcotr.
		/// </summary>
		/// <param name="controller">The controller the key is defined for.</param>
		public NetmanageKey(Controller controller)
			: this(controller.Data.ConnectionInformation.ConnectionMode.ToString(), controller[0], controller.Data.ConnectionInformation.NodeName)
		{
			if (controller == null) {
				throw new ArgumentNullException("controller", "'controller' cannot be null.");
			}
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="connectionMode">The received connection mode.</param>
		/// <param name="macAddress">The mac address.</param>
		/// <param name="nodeName">The node name.</param>
		public NetmanageKey(string connectionMode, string macAddress, string nodeName)
		{
			if (string.IsNullOrEmpty(connectionMode)) {
				throw new ArgumentNullException("connectionMode", "'connectionMode' cannot be null or empty.");
			}
			
			// The MAC address takes precedence. The node name is used only when the MAC address is
			// null or empty.
			if (!string.IsNullOrEmpty(macAddress)) {
				InitializeId(connectionMode, macAddress);
			}
			else if (!string.IsNullOrEmpty(nodeName)) {
				InitializeId(connectionMode, nodeName);
			}
			else {
				throw new ArgumentException("'macAddress' and 'nodeName' cannot be null or empty at the same time", "macAddress or nodeName");
			}
		}
		
		/// <summary>
		/// The id of the netmanage object.
		/// </summary>
		public string ID {
			get;
			private set;
		}
		
		/// <summary>
		/// Gets the mac address from the given id.
		/// </summary>
		/// <param name="ID">The id to get the mac address from.</param>
		/// <returns>The mac address.</returns>
		public static string GetMacAddressFromID(string ID)
		{
			if (string.IsNullOrEmpty(ID)) {
				throw new ArgumentNullException("ID", "'ID' cannot be null or empty.");
			}
			
			if(ID.Contains("\0")) {
				// Only the text between the first and second '\0' is returned.
				return ID.Split('\0')[1];
			}
			
			return ID;
		}
		
		/// <summary>
		/// Gets the connection mode from the given id.
		/// </summary>
		/// <param name="ID">The id to get the connection mode from.</param>
		/// <returns>The connection mode.</returns>
		public static string GetConnectionModeFromID(string ID)
		{
			if (string.IsNullOrEmpty(ID)) {
				throw new ArgumentNullException("ID", "'ID' cannot be null or empty.");
			}
			
			if(ID.Contains("\0")) {
				return ID.Split('\0')[0];
			}
			
			// An ID without a '\0' can only have been built for the default mode, so that mode is
			// reported.
			return DEFAULT_CONNECTION_MODE;
		}
		
		/// <summary>
		/// Initializes the id.
		/// </summary>
		/// <param name="connectionMode">The received connection mode.</param>
		/// <param name="keyValue">The netmanage key value. Either the mac address or the node name.</param>
		private void InitializeId(string connectionMode, string keyValue)
		{
			if (connectionMode == null) {
				throw new ArgumentNullException("connectionMode", "'connectionMode' cannot be null.");
			}
			
			if (keyValue == null) {
				throw new ArgumentNullException("key", "'key' cannot be null.");
			}
			
			// "2" matches the numeric value of ConnectionModes.Ethernet. The comparison is
			// ordinal. For example, value "ab12" gives ID "AB12" in mode "2", and "4\0AB12" in
			// mode "4".
			if (connectionMode.Equals(DEFAULT_CONNECTION_MODE, StringComparison.Ordinal)) {
				ID = keyValue.ToUpper(CultureInfo.InvariantCulture);
			}
			else {
				ID = string.Format(CultureInfo.InvariantCulture, "{0}\0{1}", connectionMode, keyValue).ToUpper(CultureInfo.InvariantCulture);
			}
		}
	}
}
