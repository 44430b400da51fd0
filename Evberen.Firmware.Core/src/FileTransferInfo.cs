/*
 * Carries one copy job: source and destination paths, whether an existing destination may be
 * overwritten, and the attributes for the copy, which default to Normal. Firmware.Copy applies
 * those attributes, while FileTransfer only copies.
 */
using System.IO;

namespace Evberen.Firmware.Core
{
	/// <summary>
	/// Desribes one file of the set for transmit
	/// </summary>
	public class FileTransferInfo
	{
		public FileTransferInfo()
		{
		}
		private string sourcePath;
		private string destinationPath;
		private bool overwrite;
		private FileAttributes fileAttributes = FileAttributes.Normal;
		public string SourcePath
		{
			get {return sourcePath;}
			set {sourcePath = value;}
		}
		public string DestinationPath
		{
			get {return destinationPath;}
			set {destinationPath = value;}
		}
		public bool Overwrite
		{
			get {return overwrite;}
			set {overwrite = value;}
		}
		public FileAttributes FileAttributes
		{
			get {return fileAttributes;}
			set {fileAttributes = value;}
		}
	}
}
