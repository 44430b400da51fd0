using System;

namespace Evberen.Netmanage.Core.Controller.Connection
{
	/// <summary>
	/// This class translates a given connection information object into url,
	/// displayed address and connection mode of a netmanage controller.
	/// </summary>
	public class ConnectionInformationInterpreter
	{
		private readonly IConnectionInformation connectionInformation;
		
		public ConnectionInformationInterpreter(IConnectionInformation connectionInformation)
		{
			if (connectionInformation == null) {
				throw new ArgumentNullException("connectionInformation", "'connectionInformation' cannot be null.");
			}
			// ReceivedInterfaceNames needs at least one entry, or [0] throws. Only the first entry
			// decides the address, compared case-sensitively.
			this.connectionInformation = connectionInformation;

			// The order of the if/else-if constructs is important here,
			// as we need the ip address for etcp://
			// and as we use CoDeSys to ping the displayed address which returns the node name
			// if available and a ip adress as backup. As eNode is the most wrong one
			// we check it at the end so we may check whether there is an ip address
			// available at all before trying to resolve it to eNode.
			if (this.connectionInformation.ReceivedInterfaceNames[0].Equals("Ethernet")) {
				// For "Ethernet", IpAddress must be non-null, or Trim throws.
				IntializeFieldsUsingIpAddress();
			}
			else if (this.connectionInformation.ReceivedInterfaceNames[0].Equals("CoDeSys") && this.connectionInformation.IpAddress != null) {
				IntializeFieldsUsingIpAddress();
			}
			else if (this.connectionInformation.ReceivedInterfaceNames[0].Equals("CoDeSys") && this.connectionInformation.NodeName != null) {
				// If no branch matches, Url and DisplayedAddress both stay null.
				IntializeFieldsUsingNodename();
			}
		}
		
		/// <summary>
		/// The controller url.
		/// </summary>
		public string Url { get; private set; }
		
		/// <summary>
		/// The address the controller is accesible at.
		/// </summary>
		public string DisplayedAddress { get; private set; }
		
		/// <summary>
		/// Gets the url, displayed address and connection mode
		/// using a node name.
		/// </summary>
		private void IntializeFieldsUsingNodename()
		{
			string nodeName = connectionInformation.NodeName.Trim();
			
			DisplayedAddress = nodeName;
			Url = "enode3://" + nodeName;
		}
		
		/// <summary>
		/// Gets the url, displayed address and connection mode
		/// using an ip adress.
		/// </summary>
		private void IntializeFieldsUsingIpAddress()
		{
			string ipAddress = connectionInformation.IpAddress.Trim();
			
			DisplayedAddress = ipAddress;
			Url = "etcp3://" + ipAddress;
		}
	}
}
