using System;

namespace Evberen.IO.Drive
{

	/// <summary>
	/// Header of a device change broadcast.
	/// </summary>
	internal struct DEV_BROADCAST_HDR
	{
		/// <summary>
		/// Size of this structure.
		/// </summary>
		public UInt32 dbch_size;

		/// <summary>
		/// The type of device represented by this stuct.
		/// </summary>
		public DeviceType dbch_devicetype;

		/// <summary>
		/// Kept so the field layout matches the native header.
		/// </summary>
		private UInt32 dbch_reserved;
	}

	#region DeviceChangeEventType enumeration
	/// <summary>
	/// Indicates whether an optical device has been inserted or removed.
	/// </summary>
	internal enum DeviceChangeEventType
	{
		/// <summary> Indicates that an optical device has been inserted </summary>
		DeviceInserted,
		/// <summary> Indicates that  an optical device has been removed </summary>
		DeviceRemoved
	}
	#endregion
	  
	/// <summary>
	/// Device kind named in the header of a device change broadcast.
	/// </summary>
	internal enum DeviceType : uint
	{
		DBT_DEVTYP_OEM = 0x00000000, // oem-defined device type
		DBT_DEVTYP_DEVNODE = 0x00000001, // devnode number
		DBT_DEVTYP_VOLUME = 0x00000002, // logical volume 
		DBT_DEVTYP_PORT = 0x00000003, // serial, parallel
		DBT_DEVTYP_NET = 0x00000004  // network resource

	} 
	
	/// <summary>
	/// Handler for device-changed events. args will represent one of<see cref="DeviceChangeEventType"/>. 
	/// </summary>
	internal delegate void DeviceChangeEventHandler(object sender, DeviceChangeEventArgs ea);
	
	/// <summary>
	/// Flags for a volume change: media change, or a network volume.
	/// </summary>
	internal enum VolumeChangeFlags : ushort
	{
		DBTF_MEDIA = 0x0001,
		DBTF_NET = 0x0002
	}
}
