/*
 * Holds one file-system entry's name, full path, kind flags, size, three raw timestamps and
 * attribute bits as plain settable properties, and renders them as a multi-line text block.
 * ToString prints each enum as hex and follows it with a readable list of names. Two private
 * helpers build those lists: flags are matched by exact value, attributes bit by bit, and both
 * helpers trim the trailing separator before returning.
 */
using System;

namespace Evberen.Com.PDALI
{
	/// <summary>
	/// File information class
	/// </summary>
	[CLSCompliant(false)]
	public class FileInformation : IFileInformation
	{
		#region Fields
		private string fileName;
		private string fileNameWithDeviceAndDir;
		/// <summary>
		/// Defaults to FILE_NONE, so a freshly built object reports that name until a caller sets
		/// Flags.
		/// </summary>
		private FileInformationFlags flags = FileInformationFlags.FILE_NONE;
		private ulong size;
		/// <summary>
		/// The three time fields are stored and printed as raw ulong numbers; nothing in this class
		/// converts them to a date.
		/// </summary>
		private ulong timeCreation;
		private ulong timeLastAccess;
		private ulong timeLastModitification;
		/// <summary>
		/// Defaults to FILE_ATTRIBUTE_NONE, the one attribute that GetFileAttributesAsString
		/// matches by exact comparison rather than by a bit test.
		/// </summary>
		private FileInformationAttributes fileAttributes = FileInformationAttributes.FILE_ATTRIBUTE_NONE;
		#endregion

		#region Constructor 
		/// <summary>
		/// Default-Contructor
		/// </summary>
		public FileInformation()
		{
		}
		#endregion

		#region Properties
		public string FileName 
		{
			get{ return fileName;} 
			set{ fileName = value;}
		}

		public string FileNameWithDeviceAndDir 
		{
			get{ return fileNameWithDeviceAndDir;} 
			set{ fileNameWithDeviceAndDir = value;}
		}

		public FileInformationFlags Flags 
		{
			get{ return flags;} 
			set{ flags = value;}
		}
		
		[CLSCompliant(false)]
		public ulong Size 
		{
			get{ return size;} 
			set{ size = value;}
		}

		[CLSCompliant(false)]
		public ulong TimeCreation 
		{
			get{ return timeCreation;} 
			set{ timeCreation = value;}
		}
		
		[CLSCompliant(false)]
		public ulong TimeLastAccess 
		{
			get{ return timeLastAccess;} 
			set{ timeLastAccess = value;}
		}

		[CLSCompliant(false)]
		public ulong TimeLastModitification 
		{
			get{ return timeLastModitification;} 
			set{ timeLastModitification = value;}
		}
		
		public FileInformationAttributes FileAttributes 
		{
			get{ return fileAttributes;} 
			set{ fileAttributes = value;}
		}
		#endregion

		#region ToString 
		/// <summary>
		/// This method overrides the default ToString()
		/// </summary>
		/// <returns>
		/// <see cref="System.String"/>
		/// with the object informations 
		/// </returns>
		public override string ToString()
		{
			// Each enum appears twice: ToString("X") gives its hex value and the helper gives its
			// names in parentheses. A null fileName or fileNameWithDeviceAndDir concatenates as
			// empty text.
			return "FileInformation:\n" +
				"Filename                 : " + fileName + "\n" +
				"FilenameWithDeviceAndDir : " + fileNameWithDeviceAndDir + "\n" +
				"Flags                    : 0x" + flags.ToString("X") + " (" + GetFlagsAsString() + ")\n" +
				"Size                     : " + size + "\n" +
				"TimeCreation             : " + timeCreation + "\n" +
				"TimeLastAccess           : " + timeLastAccess + "\n" +
				"TimeLastModitification   : " + timeLastModitification + "\n" +
				"FileAttributes           : 0x" + fileAttributes.ToString("X") + " (" + GetFileAttributesAsString() + ")\n";
		}

		/// <summary>
		/// Compares flags with == against each name, so at most one name can match; a value that
		/// combines several flags, or any value not listed, yields an empty string.
		/// </summary>
		private string GetFlagsAsString()
		{
			string s = "";
			if (flags == FileInformationFlags.FILE_NONE)
				s += "FILE_NONE, ";
			if (flags == FileInformationFlags.FILE_FILE)
				s += "FILE_FILE, ";
			if (flags == FileInformationFlags.FILE_DIRECTORY)
				s += "FILE_DIRECTORY, ";
			if (flags == FileInformationFlags.FILE_DRIVE)
				s += "FILE_DRIVE, ";

			// Strips the final ", " left by the last match; when nothing matched, s is empty and
			// is returned unchanged.
			return s.Length >= 2 ? s.Substring(0, s.Length-2) : s;
		}

		/// <summary>
		/// Tests each attribute with a mask, so every set bit adds its name in the order of the
		/// checks. For example, READONLY and HIDDEN both set give "FILE_ATTRIBUTE_READONLY,
		/// FILE_ATTRIBUTE_HIDDEN".
		/// </summary>
		private string GetFileAttributesAsString()
		{
			string s = "";
			// FILE_ATTRIBUTE_NONE is listed only when the whole value equals it, not through a bit
			// test.
			if (fileAttributes == FileInformationAttributes.FILE_ATTRIBUTE_NONE)
				s += "FILE_ATTRIBUTE_NONE, ";
			if ((fileAttributes & FileInformationAttributes.FILE_ATTRIBUTE_READONLY) == FileInformationAttributes.FILE_ATTRIBUTE_READONLY)
				s += "FILE_ATTRIBUTE_READONLY, ";
			if ((fileAttributes & FileInformationAttributes.FILE_ATTRIBUTE_HIDDEN) == FileInformationAttributes.FILE_ATTRIBUTE_HIDDEN)
				s += "FILE_ATTRIBUTE_HIDDEN, ";
			if ((fileAttributes & FileInformationAttributes.FILE_ATTRIBUTE_SYSTEM) == FileInformationAttributes.FILE_ATTRIBUTE_SYSTEM)
				s += "FILE_ATTRIBUTE_SYSTEM, ";
			if ((fileAttributes & FileInformationAttributes.FILE_ATTRIBUTE_DIRECTORY) == FileInformationAttributes.FILE_ATTRIBUTE_DIRECTORY)
				s += "FILE_ATTRIBUTE_DIRECTORY, ";
			if ((fileAttributes & FileInformationAttributes.FILE_ATTRIBUTE_ARCHIVE) == FileInformationAttributes.FILE_ATTRIBUTE_ARCHIVE)
				s += "FILE_ATTRIBUTE_ARCHIVE, ";
			if ((fileAttributes & FileInformationAttributes.FILE_ATTRIBUTE_DEVICE) == FileInformationAttributes.FILE_ATTRIBUTE_DEVICE)
				s += "FILE_ATTRIBUTE_DEVICE, ";
			if ((fileAttributes & FileInformationAttributes.FILE_ATTRIBUTE_NORMAL) == FileInformationAttributes.FILE_ATTRIBUTE_NORMAL)
				s += "FILE_ATTRIBUTE_NORMAL, ";
			if ((fileAttributes & FileInformationAttributes.FILE_ATTRIBUTE_TEMPORARY) == FileInformationAttributes.FILE_ATTRIBUTE_TEMPORARY)
				s += "FILE_ATTRIBUTE_TEMPORARY, ";
			if ((fileAttributes & FileInformationAttributes.FILE_ATTRIBUTE_SPARSE_FILE) == FileInformationAttributes.FILE_ATTRIBUTE_SPARSE_FILE)
				s += "FILE_ATTRIBUTE_SPARSE_FILE, ";
			if ((fileAttributes & FileInformationAttributes.FILE_ATTRIBUTE_REPARSE_POINT) == FileInformationAttributes.FILE_ATTRIBUTE_REPARSE_POINT)
				s += "FILE_ATTRIBUTE_REPARSE_POINT, ";
			if ((fileAttributes & FileInformationAttributes.FILE_ATTRIBUTE_COMPRESSED) == FileInformationAttributes.FILE_ATTRIBUTE_COMPRESSED)
				s += "FILE_ATTRIBUTE_COMPRESSED, ";
			if ((fileAttributes & FileInformationAttributes.FILE_ATTRIBUTE_OFFLINE) == FileInformationAttributes.FILE_ATTRIBUTE_OFFLINE)
				s += "FILE_ATTRIBUTE_OFFLINE, ";
			if ((fileAttributes & FileInformationAttributes.FILE_ATTRIBUTE_NOT_CONTENT_INDEXED) == FileInformationAttributes.FILE_ATTRIBUTE_NOT_CONTENT_INDEXED)
				s += "FILE_ATTRIBUTE_NOT_CONTENT_INDEXED, ";
			if ((fileAttributes & FileInformationAttributes.FILE_ATTRIBUTE_ENCRYPTED) == FileInformationAttributes.FILE_ATTRIBUTE_ENCRYPTED)
				s += "FILE_ATTRIBUTE_ENCRYPTED, ";

			return s.Length >= 2 ? s.Substring(0, s.Length-2) : s;
		}
		#endregion
	}
}
