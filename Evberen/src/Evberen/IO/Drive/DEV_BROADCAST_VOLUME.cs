using System;
using System.Runtime.InteropServices;

namespace Evberen.IO.Drive
{
	/// <summary>
	///     This struct is used with Windows messages of type WM_DEVICECHANGE
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct DEV_BROADCAST_VOLUME
	{
		#region public fields
		/// <summary>
		/// Sequential layout mirrors the native DEV_BROADCAST_VOLUME. Reordering or retyping fields
		/// would break marshaling.
		/// </summary>
		public uint dbcv_size;
		public DeviceType dbcv_devicetype;
		
		private uint dbcv_reserved;
		private uint dbcv_unitmask;
		
		public VolumeChangeFlags dbcv_flags;
		#endregion

		#region properties
		public char[] Drives
		{
			get
			{
				String devices = "";

				for (Char c ='A';c <= 'Z';c++)
				{
					// for each bit arround in the mask and if one then get the corresponding char for the logical drive
					// drives[0] = bit size of 0 and so on

					if(((ulong)dbcv_unitmask & ((ulong) 1 << (c - 'A'))) != 0)
					{
						devices += c;
					}
				}

				return devices.ToCharArray();
			}	
		}
		#endregion
	}
}
