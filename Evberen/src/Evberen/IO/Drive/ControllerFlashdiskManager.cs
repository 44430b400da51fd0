using System;
using static Evberen.Utility.Defines.Hardware;
using Evberen.Utility.Text;
using Evberen.Utility.Shell;
using Evberen.Utility.Sys;

namespace Evberen.IO.Drive
{
	/// <summary>
	/// Summary description for ControllerFlashdiskManager.
	/// </summary>
	public class ControllerFlashdiskManager : IDisposable
	{
		#region  Events
		/// <summary>
		///     Event which is raised to inform the caller that about the progression of the filesystem creation
		/// </summary>
		public event ProgressHandler FilesystemCreatorExecuteState;
		#endregion

		#region Constructor
		public ControllerFlashdiskManager()
		{
		}
		#endregion

		#region Static functions
		/// <summary>
		///     Find a flash disk
		/// </summary>
		/// <param name="fdiFilePaths">the paths of the fdi files</param>
		/// <returns>on success an array of structures with the data of the flash disk, otherwise null</returns>
		public static FlashDiskFilesystemCreatorSet[] FindFlashDisks(String[] fdiFilePaths)
		{
			System.Collections.ArrayList containerFlashDisks = new System.Collections.ArrayList();

			// Liste der Laufwerke des ComputerS
			String[] drives = DriveInfo.GetPhysicalDiskDriveNames();

			// A disk is considered only if it has exactly one drive letter and that letter is
			// removable.
			foreach(String drive in drives)
			{
				DriveRemovable scDrive		   = new DriveRemovable();
				Char[] logicalDriveLetters	= DriveInfo.GetLogicalDriveLettersFromPhysicalDriveName(drive);

				// Die Partitions muss einen Laufwerksbuchstaben besitzen und removable sein
				if (logicalDriveLetters.Length == 1 && DriveInfo.IsRemovable(logicalDriveLetters[0]))
				{
					try
					{
						// Any error on a disk is swallowed and the disk is skipped. The result is
						// an empty array, not null, when nothing matches.
						scDrive.Open(drive);

						// mit allen TargetTypes
						FdiFile fdiFile = FdiFile.Find(fdiFilePaths, scDrive.GetDriveGeometry());

						if (fdiFile != null)
						{
							FlashDiskFilesystemCreatorSet flashDisk = new FlashDiskFilesystemCreatorSet();
							flashDisk.Drive						 = scDrive;
							flashDisk.FdiFile						= fdiFile;
							flashDisk.DriveLetter				  = logicalDriveLetters[0];
							flashDisk.PhysicalDriveName			= drive;
							flashDisk.ControllerTargetType = GetControllerTargetType(System.IO.Path.GetFileName(fdiFile.Path));

							containerFlashDisks.Add(flashDisk);
						}

						// The drive stored in the set has already been closed. Callers open it
						// again as needed.
						scDrive.Close();
					}
					catch
					{
					}
				}
			}

			return (FlashDiskFilesystemCreatorSet[])containerFlashDisks.ToArray(typeof(FlashDiskFilesystemCreatorSet));
		}

		/// <summary>
		///     Find a flash disk
		/// </summary>
		/// <param name="fdiFilesdirectory">the path to the directory where the fdi file are located</param>
		/// <param name="targetType">the targettype of the flash disk</param>
		/// <returns>on success an array of structures with the data of the flash disk, otherwise null</returns>
		public static FlashDiskFilesystemCreatorSet[] FindFlashDisks(String fdiFilesdirectory, ControllerTargetTypes targetType)
		{
			String[] fdiFilePaths = System.IO.Directory.GetFiles(fdiFilesdirectory, GetFdiFilenamePrefix(targetType) + "*.fdi");
			return FindFlashDisks(fdiFilePaths);
		}

		/// <summary>
		///     Find a flash disk
		/// </summary>
		/// <param name="fdiFilesdirectory">the path to the directory where the fdi file are located</param>
		/// <param name="targetType">the targettype of the flash disk</param>
		/// <param name="driveLetter">a driveletter to a removable disk</param>
		/// <returns>on success an structure object with the data of the flash disk, otherwise null</returns>
		public static FlashDiskFilesystemCreatorSet FindFlashDisk(String fdiFilesdirectory, ControllerTargetTypes targetType, char driveLetter)
		{
			DriveRemovable scDrive	= new DriveRemovable();
			// Unlike the multi-disk search, errors from Open propagate to the caller.
			scDrive.Open(driveLetter);

			String[] fdiFilePaths = System.IO.Directory.GetFiles(fdiFilesdirectory, GetFdiFilenamePrefix(targetType) + "*.fdi");
			FdiFile fdiFile       = FdiFile.Find(fdiFilePaths, scDrive.GetDriveGeometry());

			scDrive.Close();

			if (fdiFile != null)
			{
				FlashDiskFilesystemCreatorSet flashDisk = new FlashDiskFilesystemCreatorSet();
				flashDisk.Drive						 = scDrive;
				flashDisk.FdiFile						= fdiFile;
				flashDisk.DriveLetter				  = driveLetter;
				flashDisk.PhysicalDriveName			= DriveInfo.GetPhysicalDeviceIDFromDriveLetter(driveLetter);
				flashDisk.ControllerTargetType = GetControllerTargetType(System.IO.Path.GetFileName(fdiFile.Path));
				return flashDisk;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Find a matching controllertype to the filename of the fdi file
		/// </summary>
		/// <param name="filename">The filename in which to find the controllertype</param>
		/// <returns>An controllertype or 0 if not found</returns>
		private static ControllerTargetTypes GetControllerTargetType(String filename)
		{
			try
			{
				// The search walks the enum upward from MAx4 and stops at the first value
				// GetFdiFilenamePrefix rejects, which returns 0. Types that share a prefix resolve
				// to the first one reached.
				Int32 currentPos = (Int32)ControllerTargetTypes.MAX4;

				while(true)
				{
					if (filename.ToUpper().StartsWith(GetFdiFilenamePrefix((ControllerTargetTypes)currentPos).ToUpper()))
						return (ControllerTargetTypes)currentPos;

					currentPos++;
				}
			}
			catch{}

			return 0;
		}

		public static String GetLoaderFilename(ControllerTargetTypes targetType)
		{
			// Each value has 11 characters to fit LoaderFilename. C6002 has no entry here and
			// throws.
			switch(targetType)
			{
				case ControllerTargetTypes.MAX4:
					return "BOOTROM SYS";
				case ControllerTargetTypes.C200:
					return "BOOTC2  SYS";
				case ControllerTargetTypes.C400600:
					return "BOOTC1  SYS";
				case ControllerTargetTypes.C6001:
					return "BOOTC1  SYS";
				case ControllerTargetTypes.P600:
					return "NTLDR      ";
				default:
					throw new DriveException("Target type not supported");
			}
		}

		public static String GetFdiFilenamePrefix(ControllerTargetTypes targetType)
		{
			// C400600, C6001 and C6002 share one prefix, so their fdi files are found by the same
			// pattern.
			switch(targetType)
			{
				case ControllerTargetTypes.MAX4:
					return "MAx4";
				case ControllerTargetTypes.C200:
					return "C200";
				case ControllerTargetTypes.C400600:
					return "C400600";
				case ControllerTargetTypes.C6001:
					return "C400600";
				case ControllerTargetTypes.C6002:
					return "C400600";
				case ControllerTargetTypes.P600:
					return "P600";
				default:
					throw new DriveException("Target type not supported");
			}
		}
		#endregion

		#region Other
		/// <summary>
		///     Creates the filesystem on the device, while progression is indicted by the event ExecuteState
		/// </summary>
		/// <param name="flashDiskFormatSet">the FlashDiskFilesystemCreatorSet object</param>
		public void CreateFilesystem(FlashDiskFilesystemCreatorSet flashDiskFormatSet, Boolean quickFormat)
		{
			CreateFilesystem(flashDiskFormatSet, quickFormat, false);
		}

		/// <summary>
		///     Creates the filesystem on the device, while progression is indicted by the event ExecuteState
		/// </summary>
		/// <param name="flashDiskFormatSet">the FlashDiskFilesystemCreatorSet object</param>
		/// <param name="isSynchron">determines if the function runs asynchron (false) or synchron (true)</param>
		public void CreateFilesystem(FlashDiskFilesystemCreatorSet flashDiskFormatSet, Boolean quickFormat, Boolean isSynchron)
		{
			// driveLetter and diskDrive are fields, so one manager runs one format at a time.
			// Starting another before Ready overwrites them.
			driveLetter = flashDiskFormatSet.DriveLetter;

			diskDrive = new DriveRemovable();
			diskDrive.Open(flashDiskFormatSet.DriveLetter);
			// The volume stays locked until the synchronous path or the Ready event unlocks it.
			diskDrive.Lock();

			MasterBootRecord	mbr			 = flashDiskFormatSet.FdiFile.MasterBootRecord;
			PartitionEntry		partition       = mbr.GetActivePartitionEntry();
			BootSectorVxWin		bootSectorVxWin = flashDiskFormatSet.FdiFile.Bootsector;

			// For MAx4, a partition larger than 62560 sectors is limited to 62560 in the 16-bit
			// count, and the 32-bit count is cleared.
			if (flashDiskFormatSet.ControllerTargetType == ControllerTargetTypes.MAX4 && partition.CountSectors > 62560)
			{
				bootSectorVxWin.NumberLogicalSectors	= MaxCountMax4Sectors;
				bootSectorVxWin.Buffer[32]			  = 0;
				bootSectorVxWin.Buffer[33]			  = 0;
				bootSectorVxWin.Buffer[34]			  = 0;
				bootSectorVxWin.Buffer[35]			  = 0;
			}
			// 1 Millionen Sektoren 500MB
			else if (partition.CountSectors > MaxCountFat12Sectors)
			{
				// Counts beyond the 16-bit field go into bytes 32..35 in little-endian order. For
				// example, 998865 = 0x000F3DD1 gives D1 3D 0F 00.
				Byte[] data					           = BitConverter.GetBytes(MaxCountFat12Sectors);
				bootSectorVxWin.NumberLogicalSectors	= 0;
				bootSectorVxWin.Buffer[32]			  = data[0];
				bootSectorVxWin.Buffer[33]			  = data[1];
				bootSectorVxWin.Buffer[34]			  = data[2];
				bootSectorVxWin.Buffer[35]			  = data[3];
			}

			DriveFilesystemCreator driveFormat = new DriveFilesystemCreator(mbr, bootSectorVxWin, diskDrive.FileHandle);
			driveFormat.QuickFormat = quickFormat;

			if (isSynchron)
			{
				driveFormat.CreateFilesystem();

				if (diskDrive != null)
				{
					diskDrive.Unlock();
					diskDrive.Dispose();
					diskDrive = null;
				}

				// Den Stick für 45s dismounten
				DriveBase.Dismount(driveLetter, new TimeSpan(0, 0, 45));
			}
			else
			{
				driveFormat.ExecuteState += new ProgressHandler(formatDrive_ExecuteState);
				// Cleanup happens in formatDrive_ExecuteState once Ready is reported.
				driveFormat.Start();
			}
		}

		private void formatDrive_ExecuteState(object sender, ProgressEventArgs progressEventArgs)
		{
			if (progressEventArgs.Ready)
			{
				if (diskDrive != null)
				{
					diskDrive.Unlock();
					diskDrive.Dispose();
					diskDrive = null;
				}

				// Den Stick für 45s dismounten
				DriveBase.Dismount(driveLetter, new TimeSpan(0, 0, 45));

				// Removing a new delegate works because delegates compare equal by target and
				// method.
				DriveFilesystemCreator scFormatDrive = sender as DriveFilesystemCreator;

				if (scFormatDrive != null)
					scFormatDrive.ExecuteState -= new ProgressHandler(formatDrive_ExecuteState);
			}

			// Subscribers are notified only after cleanup, so on Ready the drive is already
			// released.
			if (FilesystemCreatorExecuteState != null)
				FilesystemCreatorExecuteState(this, progressEventArgs);
		}

		public void Dispose()
		{
			// This releases the handle but does not unlock or dismount the volume.
			if (diskDrive != null)
				diskDrive.Dispose();
		}
		#endregion

		#region Constants
		// Ist 62560 Sektoren 31MB
		public const			Int32				MaxCountMax4Sectors		   = 62560;
		/// <summary>
		/// UInt32 is not CLS-compliant. BitConverter.GetBytes on it yields the four bytes written
		/// at offset 32.
		/// </summary>
		[CLSCompliant(false)]
		public const			UInt32				MaxCountFat12Sectors		  = 998865;
		#endregion

		#region Private Variables
		/// <summary>
		///     Determines the drive
		/// </summary>
		private DriveRemovable		diskDrive							  = null;
		private Char				driveLetter;
		#endregion
	}
}
