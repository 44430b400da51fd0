using System;
using System.Collections.Generic;

namespace Evberen.Netmanage.Core.Controller.Connection
{
	/// <summary>
	/// This type is listed as a ServiceKnownType, so it must stay serializable to cross the named
	/// pipe.
	/// </summary>
	[Serializable]
	public class ConnectionInformation : IConnectionInformation
	{
		private List<string> receivedInterfaceNames;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ConnectionInformation()
		{
			// The mode starts as ConnectionModes.None (0) until a caller sets it.
			ConnectionMode = (int)ConnectionModes.None;
			
			// The list is never null after construction. ConnectionInformationInterpreter reads
			// its first element.
			receivedInterfaceNames = new List<string>();
		}
		
		/// <summary>
		/// The Mac address where the user is currently connected with his PC.
		/// </summary>
		public string MacAddress { get; set; }
		
		/// <summary>
		/// The ip address of the connected controller.
		/// </summary>	
		public string IpAddress { get; set; }
		
		/// <summary>
		/// The CoDeSys address of the controller as string.
		/// </summary>
		public string CoDeSysAddress { get; set; }

		/// <summary>
		/// The name of the node where the user is currently connected with his PC.
		/// </summary>
		public string NodeName { get; set; }
		
		/// <summary>
		/// The list of names of the interfaces the controller was received over.
		/// </summary>
		public List<string> ReceivedInterfaceNames {
			get {
				return receivedInterfaceNames;
			}
			
			set {
				// Null is rejected to keep the list non-null, but an empty list is still accepted.
				// Callers see an ArgumentException here.
				if (value == null) {
					throw new ArgumentException("'ReceivedInterfaceNames' may not be null");
				}
				receivedInterfaceNames = value;
			}
		}
		
		/// <summary>
		/// The ip address of the connected user.
		/// </summary>
		public string RemoteIpAddress { get; set; }
		
		/// <summary>
		/// The connection mode, the PC is currently connected with.
		/// </summary>
		public int ConnectionMode { get; set; }
		
		/// <summary>
		/// Sets whether there is netmanage info available for this controller or not.
		/// </summary>
		public bool HasNetmanageInfo { get; set; }
		
		/// <summary>
		/// Sets whether the controller was declared as locked to cache or not.
		/// </summary>
		public bool LockedToCache { get; set; }

		/// <summary>
		/// The type of the target from which the data was read.
		/// </summary>
		public string CoDeSysTypeName { get; set; }
		
		/// <summary>
		/// Describes the type of the data sent from a CoDeSys target.
		/// </summary>
		public long CoDeSysTargetIdentId { get; set; }
		
		/// <summary>
		/// The type of the data read from the target.
		/// </summary>
		public long CoDeSysTargetIdentType { get; set; }
		
		/// <summary>
		/// The version of the data sent from the device.
		/// </summary>
		public long CoDeSysTargetIdentVersion { get; set; }
	}
}
