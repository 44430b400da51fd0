#region Imports

using System;

using static Evberen.Utility.Defines.Hardware;

#endregion

namespace Evberen.IO.Drive
{
	/// <summary>
	/// Handles a Handles a driver file system creator set and holds all defines for better
	/// code maintenance purposes
	/// </summary>
	public class FlashDiskFilesystemCreatorSet
	{

		#region Constructor

		/// <summary>
		/// Standard constructor
		/// </summary>
		public FlashDiskFilesystemCreatorSet()
		{
		}

		#endregion

		#region Internal variables

		/// <summary>
		/// Handles a flash disk image file
		/// </summary>
		public FdiFile FdiFile;

		/// <summary>
		/// Handles a removeable drive
		/// </summary>
		public DriveRemovable Drive;

		/// <summary>
		/// Handles the drive letter which the drive image is mounted onto to
		/// </summary>
		public char DriveLetter;

		/// <summary>
		/// Physical drive name like PhysicalDrive1
		/// </summary>
		public String PhysicalDriveName;

		/// <summary>
		/// ControllerTargetType
		/// </summary>
		public ControllerTargetTypes ControllerTargetType = ControllerTargetTypes.Default;
		#endregion

	}
}
