using System;
using System.Threading;
using Evberen.Utility.Win32Api;

namespace Evberen.IO.Drive
{
	/// <summary>
	///     Raw access to drives over kernel32: opening devices, control codes, dismounting and
	///     formatting a drive
	/// </summary>
	public class DriveBase
	{
		#region Static functions
		/// <summary>
		///     Locks the volume of the drive, waiting up to timeout for the lock, and dismounts it
		/// </summary>
		public static void Dismount(Char driveLetter, TimeSpan timeout)
		{
			IntPtr handle = OpenDevice(driveLetter + ":");
			try
			{
				DateTime end = DateTime.Now + timeout;
				while (!IoControl(handle, FSCTL_LOCK_VOLUME, null))
				{
					if (DateTime.Now > end)
						throw new DriveException("Couldn't lock drive " + driveLetter);
					Thread.Sleep(100);
				}

				if (!IoControl(handle, FSCTL_DISMOUNT_VOLUME, null))
					throw new DriveException("Couldn't dismount drive " + driveLetter);
			}
			finally
			{
				Win32Functions.CloseHandle(handle);
			}
		}

		/// <summary>
		///     Formats the drive with the VxWin master boot record and boot sector, named by label
		/// </summary>
		public static void Format(Char driveLetter, String label)
		{
			using (DriveRemovable drive = new DriveRemovable())
			{
				drive.Open(driveLetter);

				BootSectorVxWin bootSector = new BootSectorVxWin();
				bootSector.SetValueString(label.PadRight(11).Substring(0, 11), 43);

				new DriveFilesystemCreator(new MasterBootRecord(), bootSector, drive.FileHandle).CreateFilesystem();
			}
		}

		/// <summary>
		///     Opens a device such as "PhysicalDrive1" or "E:" for reading and writing
		/// </summary>
		internal static IntPtr OpenDevice(String deviceName)
		{
			IntPtr handle = Win32Functions.CreateFile("\\\\.\\" + deviceName, GENERIC_READ | GENERIC_WRITE,
				FILE_SHARE_READ | FILE_SHARE_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero);

			if (handle == INVALID_HANDLE_VALUE)
				throw new DriveException("Couldn't open " + deviceName);

			return handle;
		}

		/// <summary>
		///     Sends a control code to the device, filling output with the answer
		/// </summary>
		internal static Boolean IoControl(IntPtr handle, UInt32 controlCode, Byte[] output)
		{
			UInt32 bytesReturned = 0;
			return Win32Functions.DeviceIoControl(handle, controlCode, IntPtr.Zero, 0, output,
				output == null ? 0 : output.Length, ref bytesReturned, IntPtr.Zero);
		}
		#endregion

		#region Constants
		private const UInt32 GENERIC_READ = 0x80000000;
		private const UInt32 GENERIC_WRITE = 0x40000000;
		private const UInt32 FILE_SHARE_READ = 1;
		private const UInt32 FILE_SHARE_WRITE = 2;
		private const UInt32 OPEN_EXISTING = 3;
		private static readonly IntPtr INVALID_HANDLE_VALUE = new IntPtr(-1);

		internal const UInt32 FSCTL_LOCK_VOLUME = 0x00090018;
		internal const UInt32 FSCTL_UNLOCK_VOLUME = 0x0009001C;
		internal const UInt32 FSCTL_DISMOUNT_VOLUME = 0x00090020;
		internal const UInt32 IOCTL_DISK_GET_DRIVE_GEOMETRY = 0x00070000;
		internal const UInt32 IOCTL_STORAGE_GET_DEVICE_NUMBER = 0x002D1080;
		#endregion
	}
}
