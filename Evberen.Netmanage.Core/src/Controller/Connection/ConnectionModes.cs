namespace Evberen.Netmanage.Core.Controller.Connection
{
	/// <summary>
	/// Describes the connection modes a Controller can use to connect to a network.
	/// </summary>
	public enum ConnectionModes
	{
		/// <summary>
		/// No connection mode
		/// </summary>
		None,
		
		/// <summary>
		/// Any
		/// </summary>
		Any,
		
		/// <summary>
		/// Ethernet
		/// </summary>
		Ethernet,
		
		/// <summary>
		/// USB
		/// </summary>
		USB,
		
		/// <summary>
		/// RemoteTCP
		/// </summary>
		RemoteTcp,
		
		/// <summary>
		/// Modem
		/// </summary>
		MODEM,
		
		/// <summary>
		/// SharedMemory
		/// </summary>
		SharedMemory
	}
}
