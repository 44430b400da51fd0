using System;
using System.Threading;

namespace Evberen.IO.Drive
{
	/// <summary>
	///     Writes a master boot record and a FAT file system (boot sector, FATs, empty root
	///     directory) onto an opened drive
	/// </summary>
	public class DriveFilesystemCreator
	{
		#region Events
		/// <summary>
		///     Raised while the file system is written, and with Ready at its end
		/// </summary>
		public event ProgressHandler ExecuteState;
		#endregion

		#region Constructor
		public DriveFilesystemCreator(MasterBootRecord mbr, BootSectorFAT bootSector, IntPtr handle)
		{
			this.mbr = mbr;
			this.bootSector = bootSector;
			this.handle = handle;
		}
		#endregion

		#region Properties
		/// <summary>
		///     If true only the system areas are written, otherwise the data area is cleared too
		/// </summary>
		public Boolean QuickFormat
		{
			get { return quickFormat; }
			set { quickFormat = value; }
		}
		#endregion

		#region Public functions
		/// <summary>
		///     Creates the file system on a thread of its own
		/// </summary>
		public void Start()
		{
			new Thread(new ThreadStart(Execute)).Start();
		}

		public void CreateFilesystem()
		{
			Int32 start = (Int32)mbr.GetActivePartitionEntry().StartSector;
			Int32 fatStart = start + bootSector.ReservedSectors;
			Int32 rootStart = fatStart + bootSector.NumberOfFATs * bootSector.SectorsPerFAT;
			Int32 dataStart = rootStart + bootSector.NumberOfRootEntries * 32 / bootSector.BytesPerSector;
			Int32 sectors = bootSector.NumberLogicalSectors != 0 ? bootSector.NumberLogicalSectors : BitConverter.ToInt32(bootSector.Buffer, 32);
			Int32 end = QuickFormat ? dataStart : start + sectors;

			ProgressComputer progressComputer = new ProgressComputer(end - start);
			mbr.Write(handle, 0);
			bootSector.Write(handle, start);

			Sector empty = new Sector();
			for (Int32 i = start + 1; i < end; i++)
			{
				empty.Write(handle, i);
				Int32 progressValue = progressComputer.GetNextProgressValue();
				if (progressValue != progressEventArgs.ProgressValue)
					FireExecuteState(progressValue);
			}

			// The first two FAT entries hold the media descriptor and end marks; FAT16 from 4085
			// clusters on
			Sector fat = new Sector();
			fat.Buffer[0] = (Byte)bootSector.FileSystemID;
			fat.Buffer[1] = 0xFF;
			fat.Buffer[2] = 0xFF;
			if ((start + sectors - dataStart) / bootSector.SectorsPerCluster >= 4085)
				fat.Buffer[3] = 0xFF;

			for (Int32 i = 0; i < bootSector.NumberOfFATs; i++)
				fat.Write(handle, fatStart + i * bootSector.SectorsPerFAT);
		}
		#endregion

		#region Private functions
		private void Execute()
		{
			try
			{
				CreateFilesystem();
				progressEventArgs.Successfull = true;
			}
			catch (Exception ex)
			{
				progressEventArgs.Exception = ex;
			}
			progressEventArgs.Ready = true;
			FireExecuteState(100);
		}

		private void FireExecuteState(Int32 progressValue)
		{
			progressEventArgs.ProgressValue = progressValue;
			if (ExecuteState != null)
				ExecuteState(this, progressEventArgs);
		}
		#endregion

		#region Private variables
		private MasterBootRecord mbr;
		private BootSectorFAT bootSector;
		private IntPtr handle;
		private Boolean quickFormat;
		private ProgressEventArgs progressEventArgs = new ProgressEventArgs();
		#endregion
	}
}
