using System;
using System.Collections;
using System.Text;
using Evberen.Utility.Win32Api;

namespace Evberen.IO.Drive
{
	/// <summary>
	///     Relations between the physical drives and the drive letters of this computer
	/// </summary>
	public class DriveInfo
	{
		/// <summary>
		///     Names of the physical drives, like PhysicalDrive0
		/// </summary>
		public static String[] GetPhysicalDiskDriveNames()
		{
			Byte[] buffer = new Byte[65536];
			Int32 length = Win32Functions.QueryDosDevice(null, buffer, buffer.Length);

			ArrayList names = new ArrayList();
			foreach (String name in Encoding.ASCII.GetString(buffer, 0, length).Split('\0'))
			{
				if (name.StartsWith("PhysicalDrive"))
					names.Add(name);
			}
			return (String[])names.ToArray(typeof(String));
		}

		public static Char[] GetLogicalDriveLettersFromPhysicalDriveName(String physicalDriveName)
		{
			ArrayList letters = new ArrayList();
			UInt32 drives = Win32Functions.GetLogicalDrives();

			for (Int32 i = 0; i < 26; i++)
			{
				Char letter = (Char)('A' + i);
				try
				{
					if ((drives & (1 << i)) != 0 && GetPhysicalDeviceIDFromDriveLetter(letter) == physicalDriveName)
						letters.Add(letter);
				}
				catch (DriveException)
				{
					// Drives without a disk behind them (network, empty reader) are no candidates
				}
			}
			return (Char[])letters.ToArray(typeof(Char));
		}

		public static Boolean IsRemovable(Char driveLetter)
		{
			return Win32Functions.GetDriveType(driveLetter + ":\\") == DRIVE_REMOVABLE;
		}

		/// <summary>
		///     The physical drive that holds the drive letter, like PhysicalDrive1
		/// </summary>
		public static String GetPhysicalDeviceIDFromDriveLetter(Char driveLetter)
		{
			IntPtr handle = DriveBase.OpenDevice(driveLetter + ":");
			try
			{
				// STORAGE_DEVICE_NUMBER: device type, device number, partition number
				Byte[] data = new Byte[12];
				if (!DriveBase.IoControl(handle, DriveBase.IOCTL_STORAGE_GET_DEVICE_NUMBER, data))
					throw new DriveException("Couldn't get device number of drive " + driveLetter);

				return "PhysicalDrive" + BitConverter.ToUInt32(data, 4);
			}
			finally
			{
				Win32Functions.CloseHandle(handle);
			}
		}

		private const UInt32 DRIVE_REMOVABLE = 2;
	}
}
