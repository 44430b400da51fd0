using System.Collections.Generic;

namespace Evberen.Netmanage.Core.Controller.Connection
{
	/// <summary>
	/// All information about where the controller is connected to.
	/// </summary>
	public interface IConnectionInformation
	{
		/// <summary>
		/// The list of names of the interfaces the controller was received over.
		/// </summary>
		List<string> ReceivedInterfaceNames {
			// ConnectionInformationInterpreter reads element [0] and compares it with "Ethernet"
			// and "CoDeSys", so implementations should return a non-empty list.
			get;
			set;
		}
		
		/// <summary>
		/// The Mac address where the user is currently connected with his PC.
		/// </summary>
		string MacAddress {
			get;
			set;
		}
		
		/// <summary>
		/// The ip adress of the connected controller.
		/// </summary>		
		string IpAddress {
			get;
			set;
		}
		
		/// <summary>
		/// The CoDeSys address of the controller as string.
		/// </summary>	
		string CoDeSysAddress {
			get;
			set;
		}
	
		/// <summary>
		/// The name of the node where the user is currently connected with his PC.
		/// </summary>		
		string NodeName {
			get;
			set;
		}
		
		/// <summary>
		/// The ip address of the connected user.
		/// </summary>		
		string RemoteIpAddress {
			get;
			set;
		}
		
		/// <summary>
		/// The connection mode, the PC is currently connected with.
		/// </summary>		
		int ConnectionMode {
			// This holds a ConnectionModes value as an int. In its string form, "2" makes
			// NetmanageKey build an ID without a mode prefix.
			get;
			set;
		}
		
		/// <summary>
		/// Sets whether there is netmanage info available for this controller or not.
		/// </summary>
		bool HasNetmanageInfo {
			get;
			set;
		}
		
		/// <summary>
		/// Sets whether the controller was declared as locked to cache or not.
		/// </summary>
		bool LockedToCache {
			get;
			set;
		}
	
		/// <summary>
		/// The type of the target from which the data was read.
		/// </summary>
		string CoDeSysTypeName {
			get;
			set;
		}
		
		/// <summary>
		/// Describes the type of the data sent from a CoDeSys target.
		/// </summary>
		long CoDeSysTargetIdentId {
			get;
			set;
		}
		
		/// <summary>
		/// The type of the data read from the target.
		/// </summary>
		long CoDeSysTargetIdentType {
			get;
			set;
		}
		
		/// <summary>
		/// The version of the data sent from the device.
		/// </summary>
		long CoDeSysTargetIdentVersion {
			get;
			set;
		}
	}
}
