/*
 * Drives a controller's file system through an asynchronous driver from ComFactory and turns each
 * start/finished pair of driver calls into a blocking call. Every operation clears eventreceived
 * and sets comsuccess, starts the driver request, then spins in PleaseWait until a finished or
 * fatal-error handler sets eventreceived. It then throws if CheckFatalComError finds comsuccess
 * cleared, or if the operation's own success field is false. Handlers only store their results in
 * per-operation fields, which the waiting method reads afterwards. Directory listings have
 * control-character prefixes cut from file names, are filtered locally with the wildcard matcher,
 * and become FileSystemInfo objects with local times and .NET attributes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Evberen.Com;
using System.IO;
using System.Collections;

namespace Evberen.IO
{
	public partial class ComConnection : ConnectionBase
	{
		/// <summary>
		/// Created once in the constructor; every remote operation goes through it.
		/// </summary>
		[CLSCompliant(false)]
		protected IComDriver driver;
		/// <summary>
		/// Result of the last connect attempt, written by OnConnectStartFinished and read by
		/// Connect after PleaseWait returns.
		/// </summary>
		bool connectsuccess;
		/// <summary>
		/// Set true at the start of each operation and cleared only by OnFatalComError;
		/// CheckFatalComError throws when it is false.
		/// </summary>
		bool comsuccess;
		/// <summary>
		/// Handshake between the blocking methods and the driver callbacks: cleared before a
		/// request starts, set by whichever finished or fatal handler fires, and polled by
		/// PleaseWait. One flag serves every operation, so requests must not overlap.
		/// </summary>
		bool eventreceived;
		ConnectErrors connecterror;
		
		/// <summary>
		/// Each success/error pair below is filled by the matching finished handler and read only
		/// after PleaseWait returns.
		/// </summary>
		bool readDirectoryInfosuccess;
		IDirectoryInformation readDirectoryInfo;
		Errors readDirectoryInfoerror;
		
		bool transferFileToPCsuccess;
		Errors transferFileToPCerror;
		
		bool transferFileToControllersuccess;
		Errors transferFileToControllererror;
		
		bool makeDirectorysuccess;
		Errors makeDirectoryerror;

		bool removeDirectorysuccess;
		Errors removeDirectoryerror;
		
		bool deleteFilesuccess;
		Errors deleteFileerror;
		
		/// <summary>
		/// Total size used to turn the driver's per-mille progress into bytes; only DownloadFile
		/// assigns it, and both progress handlers read it.
		/// </summary>
		long currentFileSize = 0;
		
		public ComConnection() : base()
		{
			// The factory key selects the driver; every handler is subscribed here once, so the
			// blocking methods below only have to wait for eventreceived.
			driver = ComFactory.Instance.Create("pdali");
		
			driver.FatalComErrorEvent += new FatalComErrorHandler(OnFatalComError);
			driver.ConnectStartFinishedEvent += new ConnectStartHandler(OnConnectStartFinished);
			driver.ReadDirectoryInfoFinishedEvent +=new ReadDirectoryInfoHandler(OnReadDirectoryInfoFinished);
			driver.TransferFileToPCFinishedEvent += new TransferFileToPCHandler(OnTransferFileToPCFinished);
			driver.TransferFileToPCProgressEvent += new TransferFileToPCProgressHandler(OnTransferFileToPCProgress);
			driver.TransferFileToControllerFinishedEvent += new TransferFileToControllerHandler(OnTransferFileToControllerFinished);
			driver.TransferFileToControllerProgressEvent += new TransferFileToControllerProgressHandler(OnTransferFileToControllerProgress);
			driver.MakeDirectoryFinishedEvent += new MakeDirectoryHandler(OnMakeDirectoryFinished);
			driver.RemoveDirectoryFinishedEvent += new RemoveDirectoryHandler(OnRemoveDirectoryFinished);
			driver.DeleteFileFinishedEvent += new DeleteFileHandler(OnDeleteFileFinished);

		}
		
		
		/// <summary>
		/// Does nothing, so the FileSystemInfo.Attributes setter on this connection only changes
		/// its cached value.
		/// </summary>
		public override void SetFileAttributes(string path, System.IO.FileAttributes attributes)
		{
			// Attributen können nicht gesetzt werden
			
		}
		
		public override string ConnectionPrefix {
			get {
				return "com";
			}
		}


		/// <summary>
		/// Busy-waits while pumping the Windows Forms message loop, so driver callbacks can run and
		/// set eventreceived. There is no timeout; it returns only after a finished or fatal-error
		/// event. Callers must clear eventreceived before starting the request, or it returns at
		/// once.
		/// </summary>
		public void PleaseWait()
		{
			while (!eventreceived)
				Application.DoEvents();
		}
		
		/// <summary>
		/// Must run before the per-operation success check, so a lost connection surfaces as
		/// FatalComErrorException rather than as a generic operation error.
		/// </summary>
		private void CheckFatalComError()
		{
			// Wenn Verbindung unterbrochen waehrend wartezeit, dann wird comerror gesetzt
			// und FatalWorkError implizit aufgerufen.
			if (!comsuccess)
				throw new FatalComErrorException();
		}
		
		/// <summary>
		/// Fatal path: disconnects if the driver still reports a connection, then clears comsuccess
		/// and sets eventreceived, so the method waiting in PleaseWait wakes and throws in
		/// CheckFatalComError.
		/// </summary>
		private void OnFatalComError(object sender)
		{
			// Force disconnect since everything is lost
			if (driver.IsConnected)
				driver.Disconnect();
			
			comsuccess = false;
			eventreceived = true;
			
		}
		
		private void OnConnectStartFinished(object sender, bool success, ConnectErrors error)
		{
			connectsuccess = success;
			connecterror = error;
			eventreceived = true;
		}
		
		/// <summary>
		/// Names are repaired before the listing is handed back, so GetDirectoryInfos and
		/// GetFileSystemInfos only see the cleaned names.
		/// </summary>
		private void OnReadDirectoryInfoFinished(object sender,
		                                         bool success, Errors error, IDirectoryInformation directoryInfo)
		{
			readDirectoryInfosuccess = success;
			readDirectoryInfo = directoryInfo;
			RepairDirectoryInfo(readDirectoryInfo);
			readDirectoryInfoerror = error;
			eventreceived = true;
		}

		private void OnTransferFileToControllerFinished(object sender, bool success, Errors error)
		{
			transferFileToControllersuccess = success;
			transferFileToControllererror = error;
			eventreceived = true;
		}
		
		/// <summary>
		/// Scales per-mille progress to bytes: with currentFileSize 2000, perMille 250 and
		/// maxPerMille 1000, the event reports 2000 * 250 / 1000 = 500. The product is computed as
		/// long before the integer division.
		/// </summary>
		private void OnTransferFileToControllerProgress(object sender, int perMille, int maxPerMille)
		{
			ItemTransferedBytesEventArgs e = new ItemTransferedBytesEventArgs(currentFileSize * perMille / maxPerMille);
			OnItemBytesTransfered(e);
		}
		
		/// <summary>
		/// Same scaling as for uploads, applied to transfers towards the PC.
		/// </summary>
		private void OnTransferFileToPCProgress(object sender, int perMille, int maxPerMille)
		{
			ItemTransferedBytesEventArgs e = new ItemTransferedBytesEventArgs(currentFileSize * perMille / maxPerMille);
			OnItemBytesTransfered(e);
		}
		
		/// <summary>
		/// The file content argument is not kept; only the success flag and the error code are
		/// stored for DownloadFile.
		/// </summary>
		private void OnTransferFileToPCFinished(
			object sender, bool success, Errors error, byte[] filecontent)
		{
			transferFileToPCsuccess = success;
			transferFileToPCerror = error;
			eventreceived = true;
		}



		public void Close()
		{
			driver.Disconnect();
		}

		/// <summary>
		/// Hidden from the designer property grid; the value comes live from the driver, not from a
		/// field.
		/// </summary>
		[Browsable(false)]
		public override bool IsConnected
		{
			get
			{
				return driver.IsConnected;
			}
		}
		
	
		/// <summary>
		/// Scans from the end and returns the index of the last character below code 32, or -1 when
		/// there is none or the string is empty.
		/// </summary>
		private static int FindLastInvalidSignInPathPosition(string searchString)
		{
			int pos = searchString.Length - 1;
			char signAtPos = '\0';
			
			// Suche von hinten nach dem letzten unzulaessigen Zeichen
			for (; pos >= 0; pos--) 
			{
				signAtPos = searchString[pos];
				
				if (signAtPos < 32)
					return pos;
			}
			
			return -1;
		}
		
		
		/// <summary>
		/// Rewrites each entry in place. A name with a control character keeps only what follows
		/// the last one. The full path is rebuilt by cutting the old name off its end and appending
		/// the new one. Example: a 7-character name with a control character at index 3 becomes its
		/// last 3 characters, and the full path gets 4 characters shorter.
		/// </summary>
		private static void RepairDirectoryInfo(IDirectoryInformation directoryInfo)
		{
			// exclude something like \t==Monitor====t?Q???????print??????
			for (int i = 0; i < directoryInfo.Count; i++)
			{
				IFileInformation fileInfo = directoryInfo[i];
				
				string oldName = fileInfo.FileName;
				string repairedFilename = RepairFilename(oldName);
				
				if (oldName != repairedFilename)
				{
					// Repair Filename
					int change = oldName.Length - repairedFilename.Length;
					string myNewFileDirectory = fileInfo.FileNameWithDeviceAndDir.Substring(0, fileInfo.FileNameWithDeviceAndDir.Length - oldName.Length);
					myNewFileDirectory += repairedFilename;
					fileInfo.FileName = repairedFilename;
					fileInfo.FileNameWithDeviceAndDir = myNewFileDirectory;
				}
			}
		}
		
		/// <summary>
		/// Returns the text after the last control character, the unchanged string when there is
		/// none, or an empty string when the last character is itself a control character.
		/// </summary>
		private static string RepairFilename(string path)
		{
			int lastInvalidSignPos = FindLastInvalidSignInPathPosition(path);
			if (lastInvalidSignPos != -1)
				return path.Substring(lastInvalidSignPos + 1);
			else
				return path;
		}

		/// <summary>
		/// A drive such as "C:" gets a trailing backslash before the request. The driver is asked
		/// for all entries ("*"), and any name filtering is left to the caller.
		/// </summary>
		[CLSCompliant(false)]
		public IDirectoryInformation GetDirectoryInfos(string path)
		{
			if (path.EndsWith(":"))
				path += "\\";
			
			// Both flags are reset before the request starts, so a callback raised during
			// ReadDirectoryInfoStart is not overwritten.
			comsuccess = true;
			eventreceived = false;
			driver.ReadDirectoryInfoStart(path, "*");
			PleaseWait();

			CheckFatalComError();
			if (!readDirectoryInfosuccess)
				throw new Exception("Error while reading directory: " + readDirectoryInfoerror);
			
			return readDirectoryInfo;
			
		}

		
		/// <summary>
		/// Blocking transfer from the PC to the controller. A false return from the start call
		/// throws before any waiting; otherwise the outcome comes from
		/// OnTransferFileToControllerFinished.
		/// </summary>
		public void UploadFile(string sourceFileName, string destinationFileName)
		{
			comsuccess = true;
			eventreceived = false;
			if (!driver.TransferFileToControllerStart(sourceFileName, destinationFileName))
				throw new Exception("Error while transfer of file '" + sourceFileName + "' to controller is beeing started.");
			
			PleaseWait();

			CheckFatalComError();
			if (!transferFileToControllersuccess)
				throw new Exception("Error while transfer of file '" + sourceFileName + "' to controller: " + transferFileToControllererror);
			
		}

		/// <summary>
		/// Blocking transfer from the controller to the PC; size is stored first, so progress
		/// events during the transfer are scaled to bytes.
		/// </summary>
		public void DownloadFile(string sourceFileName, string destinationFileName, long size)
		{
			currentFileSize = size;
			comsuccess = true;
			eventreceived = false;
			if (!driver.TransferFileToPCStart(sourceFileName, destinationFileName))
				throw new Exception("Error while transfer of file '" + sourceFileName + "' to pc is beeing started.");
			PleaseWait();
			
			CheckFatalComError();
			if (!transferFileToPCsuccess)
				throw new Exception("Error while transfer of file '" + sourceFileName + "' to pc: " + transferFileToPCerror);
			
		}

		/// <summary>
		/// Connects to IpAddress. A driver connect failure throws with the driver's error code, and
		/// a fatal error throws FatalComErrorException.
		/// </summary>
		public override void Connect()
		{
			eventreceived = false;
			comsuccess = true;
			driver.ConnectStart(IpAddress);
			PleaseWait();
			
			CheckFatalComError();
			if (!connectsuccess)
				throw new Exception("Error while connecting: " + connecterror);
		}
		
		/// <summary>
		/// Guarded against a null driver because ConnectionBase.Dispose calls Disconnect.
		/// </summary>
		public override void Disconnect()
		{
			if (driver != null)
				driver.Disconnect();
			
		}
		
		/// <summary>
		/// Copies from this controller only to Windows targets, by downloading sourcePath to
		/// destinationPath; any other destination type throws NotSupportedException.
		/// </summary>
		public override void CopyFile(string sourcePath, string destinationPath, ConnectionBase destinationConnection)
		{
			ConnectionTypes destinationType = destinationConnection.ConnectionType;
			
			switch(destinationType)
			{
				case ConnectionTypes.Windows:
					CopyFileToWindows (sourcePath, destinationPath);
					break;
					
				default:
					throw new NotSupportedException("You can only copy files to windows systems");
			}
		}
		
		public override void CopyFileFromWindows(string sourcePath, string destinationPath)
		{
			UploadFile(sourcePath, destinationPath);
		}
		
		public override void CopyFileToWindows(string sourcePath, string destinationPath)
		{
			// Passes a size of 1, so progress events from this path report 0 bytes until perMille
			// reaches maxPerMille, then 1.
			DownloadFile(sourcePath, destinationPath, 1);
		}

		/// <summary>
		/// Roots such as "C:" or "C:\" return silently without a request; any other path is created
		/// through the driver, and a driver failure throws.
		/// </summary>
		public override void CreateDirectory(string path)
		{
			comsuccess = true;
			eventreceived = false;
			
			// Create root is no effect!
			if (ComConnection.IsRoot(path))
				return;
			
			driver.MakeDirectoryStart(path);
			PleaseWait();

			CheckFatalComError();
			if (!makeDirectorysuccess)
				throw new Exception("Error while creating directory: " + makeDirectoryerror);
				
		}
		
		
		/// <summary>
		/// As in CreateDirectory, a root returns without a request; a false return from
		/// RemoveDirectoryStart throws before waiting.
		/// </summary>
		public override void DeleteDirectory(string path)
		{
			comsuccess = true;
			eventreceived = false;

			// Delete root is no effect!
			if (ComConnection.IsRoot(path))
				return;
			
			if (!driver.RemoveDirectoryStart(path))
				throw new Exception("Error while deleting directory '" + path + "' is beeing started.");

			PleaseWait();

			CheckFatalComError();
			if (!removeDirectorysuccess)
				throw new Exception("Error while deleting directory: " + removeDirectoryerror);
		}
		
		/// <summary>
		/// Root paths return without a request; otherwise the result comes from
		/// OnDeleteFileFinished.
		/// </summary>
		public override void DeleteFile(string path)
		{
			comsuccess = true;
			eventreceived = false;
			
			// Delete root is no effect!
			if (ComConnection.IsRoot(path))
				return;
			
			driver.DeleteFileStart(path);

			PleaseWait();

			CheckFatalComError();
			if (!deleteFilesuccess)
				throw new Exception("Error while deleting file: " + deleteFileerror);
		}


		
		/// <summary>
		/// Maps the driver's attribute bits and Directory flag to System.IO.FileAttributes one bit
		/// at a time. Driver bits not tested here are dropped, and 0 comes back when none match.
		/// </summary>
		private FileAttributes ConvertFileAttributes(FileInformationAttributes attributes, FileInformationFlags flags)
		{
			FileAttributes connectionAttributes = 0; 
			
			// A folder or drive (the Directory bit of the driver flags) maps to Directory; a file
			// keeps only the attributes below.
			if ((flags & FileInformationFlags.Directory) == FileInformationFlags.Directory)
				connectionAttributes |= FileAttributes.Directory;
			
			if ((attributes & FileInformationAttributes.Archive) == FileInformationAttributes.Archive) 
				connectionAttributes |= FileAttributes.Archive;
			
			if ((attributes & FileInformationAttributes.System) == FileInformationAttributes.System) 
				connectionAttributes |= FileAttributes.System;
			
			if ((attributes & FileInformationAttributes.Hidden) == FileInformationAttributes.Hidden) 
				connectionAttributes |= FileAttributes.Hidden;
			
			if ((attributes & FileInformationAttributes.ReadOnly) == FileInformationAttributes.ReadOnly)
				connectionAttributes |= FileAttributes.ReadOnly;

			if ((attributes & FileInformationAttributes.Compressed) == FileInformationAttributes.Compressed) 
				connectionAttributes |= FileAttributes.Compressed;

			if ((attributes & FileInformationAttributes.Device) == FileInformationAttributes.Device) 
				connectionAttributes |= FileAttributes.Device;
			
			if ((attributes & FileInformationAttributes.Normal) == FileInformationAttributes.Normal) 
				connectionAttributes |= FileAttributes.Normal;

			if ((attributes & FileInformationAttributes.Encrypted) == FileInformationAttributes.Encrypted) 
				connectionAttributes |= FileAttributes.Encrypted;

			if ((attributes & FileInformationAttributes.NotContentIndexed) == FileInformationAttributes.NotContentIndexed) 
				connectionAttributes |= FileAttributes.NotContentIndexed;

			if ((attributes & FileInformationAttributes.Offline) == FileInformationAttributes.Offline) 
				connectionAttributes |= FileAttributes.Offline;
			
			return connectionAttributes;
			
		}
		
		/// <summary>
		/// Looks the entry up in its parent listing: "C:\dir\a.txt" lists "C:\dir" with pattern
		/// "a.txt" and returns the first match, or null. Because the name is used as a wildcard
		/// pattern, a name containing * or ? can match several entries. A root that
		/// GetDirectoryName gives no parent for, such as "C:", gets a synthetic existing directory
		/// entry with default times.
		/// </summary>
		public override FileSystemInfo GetFileSystemInfo(string path)
		{
			string dirname = GetDirectoryName(path);
			string filename = GetFileName(path);
			
			if (dirname != null)
			{
				// Get filesystem infos from parent directory
				FileSystemInfo[] result = GetFileSystemInfos(dirname, filename);
				if (result.Length > 0)
					return result[0]; // We have a result
				else
					return null; // No appropriate FileSystemInfo
			}
			else
			{
				// We are asked for the root itself, return a bogus info
				return new FileSystemInfo(path, true, new DateTime(), new DateTime(), new DateTime(), 
                                          System.IO.FileAttributes.Archive | System.IO.FileAttributes.Directory | System.IO.FileAttributes.System,
				                          0,
				                          this,
				                          true);
			}
		}

		/// <summary>
		/// Fetches the whole listing and keeps the entries whose bare file name matches
		/// searchPattern, ignoring case. Each result is marked existing and initialized, so it
		/// needs no later Refresh. Returns an empty array when nothing matches.
		/// </summary>
		public override FileSystemInfo[] GetFileSystemInfos(string path, string searchPattern)
		{
			IDirectoryInformation infos = GetDirectoryInfos(path);
			
			ArrayList result = new ArrayList();
			
			
			for (int i = 0; i < infos.Count; i++)
				{
					IFileInformation item = infos[i];
					
					if (IsMatchFilename(item.FileName, searchPattern))
					{
						FileSystemInfo info = new FileSystemInfo(
							item.FileNameWithDeviceAndDir, 
							true,
                            ConvertVxWorksToWindowsTimeFormat((long) item.TimeCreation),
                            ConvertVxWorksToWindowsTimeFormat((long) item.TimeLastAccess),
                            ConvertVxWorksToWindowsTimeFormat((long) item.TimeLastModitification),
							ConvertFileAttributes(item.FileAttributes, item.Flags),
							(long) item.Size, 
							this,
							
							true);
						result.Add(info);
					}
					
				}
			
			return (FileSystemInfo[]) result.ToArray(typeof(FileSystemInfo));
		}

		
		/// <summary>
		/// The controller counts seconds since 1970-01-01 UTC; the result is in local time.
		/// </summary>
		private DateTime ConvertVxWorksToWindowsTimeFormat(long time)
		{
			// Example: 86400 gives 1970-01-02 00:00 UTC, which is then shifted to the machine's
			// local time zone.
			return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(time).ToLocalTime();
		}

		/// <summary>
		/// The three finished handlers below store the outcome read by CreateDirectory,
		/// DeleteDirectory and DeleteFile respectively.
		/// </summary>
		private void OnMakeDirectoryFinished(object sender,
		                                         bool success, Errors error)
		{
			makeDirectorysuccess = success;
			makeDirectoryerror = error;
			eventreceived = true;
		}
		
		private void OnRemoveDirectoryFinished(object sender,
		                                         bool success, Errors error)
		{
			removeDirectorysuccess = success;
			removeDirectoryerror = error;
			eventreceived = true;
		}
		
		
		private void OnDeleteFileFinished(object sender,
		                                         bool success, Errors error)
		{
			deleteFilesuccess = success;
			deleteFileerror = error;
			eventreceived = true;
		}

		
		
		/// <summary>
		/// CopyFile reads this on the destination connection; DefaultPathPrefix reads it to decide
		/// whether the address is included, and for COM it always is.
		/// </summary>
		public override ConnectionTypes ConnectionType
		{
			get{ return ConnectionTypes.COM;}
		}

	}

}
