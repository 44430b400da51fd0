/*
 * Implements ConnectionBase for local Windows paths using System.IO. The connection always reports
 * itself connected and uses the prefix "file". Copies in either direction go through
 * CopyFileInternal, which uses File.Copy when NotifyTransfer is off and otherwise streams the file
 * in chunks, raising byte-progress events and checking cancelCopyNow. Listing methods wrap
 * System.IO entries in the library's own FileSystemInfo, filtered by
 * ConnectionBase.IsMatchFilename. CopyFile hands the work to the destination connection, so the
 * receiving side decides how the file arrives.
 */
using System;
using System.IO;
using System.Collections;

namespace Evberen.IO
{
	public class WinConnection : ConnectionBase
	{
		#region WinConnection Constructors
		public WinConnection()
		{
		}
		#endregion WinConnection Constructors

		#region Overridden ConnectionBase Methods
		#region SetFileAttributes
		public override void SetFileAttributes( string path, FileAttributes attributes )
		{
			File.SetAttributes(path, attributes);
		}
		#endregion SetFileAttributes
		#region ConnectionPrefix
		public override string ConnectionPrefix
		{
			get	{ return "file";	}
		}
		#endregion ConnectionPrefix
		#region IsConnected
		public override bool IsConnected
		{
			// Returns true unconditionally; there is no session to open or lose for local paths.
			get	{ return true;	}
		}
		#endregion IsConnected
		#region CopyFileFromWindows
		/// <summary>
		/// Both directions map to the same local copy, since source and destination are plain local
		/// paths here.
		/// </summary>
		public override void CopyFileFromWindows( string sourcePath, string destinationPath )
		{
			CopyFileInternal(sourcePath, destinationPath);
		}
		#endregion CopyFileFromWindows
		#region CopyFileToWindows
		public override void CopyFileToWindows( string sourcePath, string destinationPath )
		{
			CopyFileInternal(sourcePath, destinationPath);
		}
		#endregion CopyFileToWindows
		#region CreateFile
		public override void CreateFile( string path )
		{
			throw new NotImplementedException();
		}
		#endregion CreateFile
		#region DeleteDirectory
		public override void DeleteDirectory( string path )
		{
			System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo( path );
			// Delete(true) removes the directory recursively, including all of its files and
			// subdirectories.
			directoryInfo.Delete( true );
		}
		#endregion DeleteDirectory
		#region DeleteFile
		public override void DeleteFile( string path )
		{
			File.Delete( path );
		}
		#endregion DeleteFile
		#region GetFileSystemInfo
		public override FileSystemInfo GetFileSystemInfo( string path )
		{
			// Splits the path into parent and name, then lists the parent using the name as the
			// search pattern.
			string parent  = ConnectionBase.GetDirectoryName(path);
			string filename = ConnectionBase.GetFileName(path);
			if (parent != null)
			{
				FileSystemInfo[] fileSystemInfos = GetFileSystemInfos(parent, filename);
				// Returns the first matching entry, or null when the listing is empty.
				if (fileSystemInfos.Length > 0)
					return fileSystemInfos[0];
				else
					return null;
			}
			else
			{
				// With no parent the path is treated as a root: a synthetic directory entry with
				// DateTime.MinValue times, length 0 and Directory, Archive and System attributes.
				return new FileSystemInfo(path, true, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, FileAttributes.Directory|FileAttributes.Archive|FileAttributes.System, 0, this, true );
			}
		}
		#endregion GetFileSystemInfo
		#region GetFileSystemInfos
		public override FileSystemInfo[] GetFileSystemInfos( string path, string searchPattern )
		{
			// A bare drive such as "C:" becomes "C:\"; without the backslash "C:" means the
			// current directory on that drive, not its root.
			if (path.Length == 2 && path.EndsWith(":") == true)
				path += @"\";



			string directoryName = path;
			// A missing directory yields an empty array rather than an exception.
			if (System.IO.Directory.Exists( directoryName ) == false)
			{
				return new FileSystemInfo[0];
			}

			System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo( directoryName );
			// All entries are fetched unfiltered; the search pattern is applied per name by
			// IsMatchFilename below.
			System.IO.FileSystemInfo [] fileSystemInfos = directoryInfo.GetFileSystemInfos(  );
			ArrayList coll = new ArrayList();
			for(int i=0; i<fileSystemInfos.Length; ++i)
			{
				System.IO.FileSystemInfo tfileSystemInfo = fileSystemInfos[i];
				if (ConnectionBase.IsMatchFilename(tfileSystemInfo.Name, searchPattern))
					coll.Add( CreateFileSystemInfo( tfileSystemInfo ) );
			}

			// Passing the element type makes ToArray return a typed FileSystemInfo[] instead of
			// object[].
			FileSystemInfo[] fileSystemInfoArray = (FileSystemInfo[])coll.ToArray( typeof(FileSystemInfo) );
			return fileSystemInfoArray;
		}
		#endregion GetFileSystemInfos
		#endregion Overridden ConnectionBase Methods
		#region CreateFileSystemInfo
		private FileSystemInfo CreateFileSystemInfo( System.IO.FileSystemInfo fileSystemInfo )
		{
			// Directories get a fixed length of 512; files are looked up again as FileInfo to read
			// their byte length.
			long length = ((int)fileSystemInfo.Attributes & (int)FileAttributes.Directory) == (int)FileAttributes.Directory ? 
				512L : (new System.IO.FileInfo(fileSystemInfo.FullName)).Length;

			FileSystemInfo evberenInfo =   new FileSystemInfo(  
				  fileSystemInfo.FullName
				, fileSystemInfo.Exists
				, fileSystemInfo.CreationTime
				, fileSystemInfo.LastAccessTime
				, fileSystemInfo.LastWriteTime
				, fileSystemInfo.Attributes
				, length
				, this
				, true
				);
			return evberenInfo;
		}
		#endregion CreateFileSystemInfo

		#region CopyFile
		public override void CopyFile( string sourcePath, string destinationPath, ConnectionBase destinationConnection )
		{
			// Delegates to the destination, which receives the file as coming from Windows and
			// decides how to write it.
			destinationConnection.CopyFileFromWindows( sourcePath, destinationPath );
		}
		#endregion CopyFile
		#region CopyFileInternal
		void CopyFileInternal(string Source, string Destination)
		{
			// fast implementation
			//
			if(NotifyTransfer == false)
			{
				// File.Copy without an overwrite flag throws if the destination exists, whereas
				// the streaming path below opens it with FileMode.Create and overwrites it.
				File.Copy(Source, Destination);
				return;
			}
			Stream sourceStream = null;
			Stream destinationStream = null;
			BufferedStream bufferedReader = null;
			BinaryWriter binaryWriter = null;

			try
			{
				// Checked once before any file is opened and again after each chunk; an early
				// return leaves the bytes written so far, and the finally block still closes the
				// streams.
				if(cancelCopyNow) 
					return;

				//Create read stream from source file
				//
				sourceStream= new FileStream(Source, FileMode.Open, FileAccess.Read );

				bufferedReader = new BufferedStream(sourceStream);

				//Create write stream for destination file
				//
				destinationStream = new FileStream(Destination,
													  FileMode.Create,
													  FileAccess.Write);

				binaryWriter = new BinaryWriter(destinationStream);

				// With full reads, a 10,000-byte file is copied as 4096, 4096 and 1808 bytes,
				// reporting totals of 4096, 8192 and 10000.
				byte[] bin = new byte[4096];
				long totalBytesRead = 0;
				int readed;
				while((readed = bufferedReader.Read(bin, 0, bin.Length)) > 0)
				{
					if(cancelCopyNow) 
						return;

					binaryWriter.Write(bin, 0, readed);
					totalBytesRead += readed;
					// Each event carries the running total for this file, not the size of the
					// chunk just written.
					OnItemBytesTransfered(new ItemTransferedBytesEventArgs( totalBytesRead));
				}

			}
			finally
			{
				//Close all streams
				try {if (bufferedReader != null)  bufferedReader.Close();}
				catch {} 
				// Each close has its own try so a failure closing one stream does not stop the
				// rest; closing the writer also closes destinationStream, and the later close is
				// harmless.
				try {if (binaryWriter != null)  binaryWriter.Close();}
				catch {} 
				try {if (sourceStream != null)	sourceStream.Close();}
				catch {} 
				try {if (destinationStream != null)		destinationStream.Close();}
				catch {} 
			} 
		}
		#endregion CopyFileInternal
		
		#region CreateDirectory
		public override void CreateDirectory( string path )
		{
			// DirectoryInfo.Create also creates missing parent directories and does nothing if the
			// directory already exists.
			new System.IO.DirectoryInfo(path).Create();
		}
		#endregion CreateDirectory
		#region ConnectionType
		public override ConnectionTypes ConnectionType
		{
			get { return ConnectionTypes.Windows; }
		}
		#endregion ConnectionType
	}
}
