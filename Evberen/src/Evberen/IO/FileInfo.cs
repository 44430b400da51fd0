/*
 * Represents one file on a connection and forwards create, delete and copy to that connection
 * using FullName. The path-only constructor defaults to a new WinConnection, as does CopyTo
 * without a connection argument.
 */
using System;

namespace Evberen.IO
{
	public class FileInfo : FileSystemInfo
	{
		public FileInfo(string path) : this(path, new WinConnection())
		{
		}

		public FileInfo(string path, ConnectionBase connection) : base(path, connection)
		{
		}

		internal FileInfo(FileSystemInfo fileInfo, bool isDataInitialized) : base(fileInfo, isDataInitialized)
		{
		}

		public virtual void Create()
		{
			Connection.CreateFile(FullName);
		}

		public virtual void Delete()
		{
			Connection.DeleteFile(FullName);
		}

		public virtual void CopyTo(string destFileName)
		{
			Connection.CopyFile(this.FullName, destFileName, new WinConnection());
		}

		public virtual void CopyTo(string destFileName, ConnectionBase connection)
		{
			Connection.CopyFile(this.FullName, destFileName, connection);
		}
		
		/// <summary>
		/// Null when the file has no parent directory part, as with a root or a bare name without a
		/// backslash.
		/// </summary>
		public virtual DirectoryInfo Directory
		{
			get
			{
				string directoryName = ConnectionBase.GetDirectoryName(this.FullName);
				if (directoryName != null  && directoryName != string.Empty)
					return new DirectoryInfo(directoryName, this.Connection);
				else
					return null;
			}
		}

		/// <summary>
		/// Takes everything from the last dot in FullName, dot included: "a.txt" gives ".txt", and
		/// no dot gives an empty string.
		/// </summary>
		public string Extension
		{
			get
			{
				int i = FullName.LastIndexOf(".");
				if (i != -1)
					return FullName.Substring(i);
				else
					return "";
			}
		}
	}
	
}
