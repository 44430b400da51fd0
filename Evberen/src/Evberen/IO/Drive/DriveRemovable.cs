using System;
using Evberen.Utility.Win32Api;

namespace Evberen.IO.Drive
{
	/// <summary>
	///     A removable disk opened as a whole physical drive for raw sector access
	/// </summary>
	public class DriveRemovable : DriveBase, IDisposable
	{
		#region Public functions
		/// <summary>
		///     Opens the physical drive that holds the drive letter
		/// </summary>
		public void Open(Char driveLetter)
		{
			Open(DriveInfo.GetPhysicalDeviceIDFromDriveLetter(driveLetter));
		}

		/// <summary>
		///     Opens a physical drive by its name, like PhysicalDrive1
		/// </summary>
		public void Open(String physicalDriveName)
		{
			Close();
			fileHandle = OpenDevice(physicalDriveName);
		}

		public void Close()
		{
			if (fileHandle != IntPtr.Zero)
				Win32Functions.CloseHandle(fileHandle);
			fileHandle = IntPtr.Zero;
		}

		public void Lock()
		{
			if (!IoControl(fileHandle, FSCTL_LOCK_VOLUME, null))
				throw new DriveException("Couldn't lock drive");
		}

		public void Unlock()
		{
			IoControl(fileHandle, FSCTL_UNLOCK_VOLUME, null);
		}

		/// <summary>
		///     Reads the sector with the index (beginning with 0) into sector
		/// </summary>
		public void ReadSector(Sector sector, Int32 sectorIndex)
		{
			sector.Read(fileHandle, sectorIndex);
		}

		public DriveGeometry GetDriveGeometry()
		{
			// DISK_GEOMETRY: Int64 cylinders, media type, tracks per cylinder, sectors per track
			// and bytes per sector, 4 bytes each
			Byte[] data = new Byte[24];
			if (!IoControl(fileHandle, IOCTL_DISK_GET_DRIVE_GEOMETRY, data))
				throw new DriveException("Couldn't get drive geometry");

			DriveGeometry driveGeometry = new DriveGeometry();
			driveGeometry.Cylinders = BitConverter.ToInt64(data, 0);
			driveGeometry.TracksPerCylinder = BitConverter.ToUInt32(data, 12);
			driveGeometry.SectorsPerTrack = BitConverter.ToUInt32(data, 16);
			driveGeometry.BytesPerSector = BitConverter.ToUInt32(data, 20);
			return driveGeometry;
		}

		public void Dispose()
		{
			Close();
		}
		#endregion

		#region Properties
		public IntPtr FileHandle
		{
			get
			{
				return fileHandle;
			}
		}
		#endregion

		#region Private variables
		private IntPtr fileHandle = IntPtr.Zero;
		#endregion
	}
}
