/*
 * Caches metadata for a path on a connection and loads it lazily. Objects built from a listing
 * arrive initialized; those built from just a path start uninitialized. The first read of Length,
 * Exists, Attributes or a time then calls Refresh, which asks the connection's GetFileSystemInfo
 * and copies the result, or resets to defaults when nothing is found. FullName and Name never
 * trigger a load.
 */
using System;
using System.IO;

namespace Evberen.IO
{
	/// <summary>
	/// FileSystemInfo gibt's auch von Microsoft. Deshalb muessen alle Prgramme im
	/// vorliegenden Namensraum gebuildert werden.
	/// </summary>
	public class FileSystemInfo
	{
		string originalName;
		string fullName;
		string name;
		
		ConnectionBase connection;
		
		// instance variables
		bool exists;
		DateTime creationTime;
		DateTime lastAccessTime;
		DateTime lastWriteTime;
		FileAttributes attributes;
		long length;
		/// <summary>
		/// False means the cached values are not loaded yet; the next Init call refreshes them.
		/// </summary>
		bool isInit;
		
		protected void ResetMembers()
		{
			exists = false;
			
			creationTime = new DateTime();
			lastAccessTime = new DateTime();
			lastWriteTime = new DateTime();
			attributes = 0;
			length = 0;
		}
		
		protected void CopyMembers(FileSystemInfo fileInfo)
		{
			exists = fileInfo.exists;
			
			creationTime = fileInfo.creationTime;
			lastAccessTime = fileInfo.lastAccessTime;
			lastWriteTime = fileInfo.lastWriteTime;
			attributes = fileInfo.attributes;
			length = fileInfo.length;
		}
		
		
		/// <summary>
		/// Path-only object: the fields are defaults and isInit is false, so the first data read
		/// goes to the connection.
		/// </summary>
		internal FileSystemInfo(string path, ConnectionBase connection) : this(path, false, new DateTime(), new DateTime(), new DateTime(), 0, 0, connection, false)
		{
		}
		
		internal FileSystemInfo(string path, bool  exists, DateTime creationTime, DateTime lastAccessTime, DateTime lastWriteTime, FileAttributes attributes, long  length, ConnectionBase connection, bool isDataInitialized)
		{
			originalName = path;
			fullName = ConvertToAbsolutePath(path);
			
			// A root such as "C:" keeps the whole path as its Name; otherwise Name is the part
			// after the last backslash.
			if (ConnectionBase.IsRoot(fullName))
				name = fullName;
			else
				name = ConnectionBase.GetFileName(fullName);

			this.exists = exists;
			this.creationTime = creationTime;
			this.lastAccessTime = lastAccessTime;
			this.lastWriteTime = lastWriteTime;
			this.attributes = attributes;
			this.length = length;
			this.connection = connection;
			this.isInit = isDataInitialized;
		}
		
		
		/// <summary>
		/// Copies the fields of another object for the same path and connection, then sets the init
		/// state explicitly, since the chained constructor leaves it false.
		/// </summary>
		internal FileSystemInfo(FileSystemInfo fileInfo, bool isDataInitialized) : this(fileInfo.fullName, fileInfo.connection)
		{
			CopyMembers(fileInfo);
			isInit = isDataInitialized;
		}
		
		
		/// <summary>
		/// Returns path unchanged, so fullName is exactly the constructor argument.
		/// </summary>
		private string ConvertToAbsolutePath(string path)
		{
			return path;
		}
		
		/// <summary>
		/// Refreshes information about a directory or file
		/// </summary>
		public void Refresh()
		{
			// A null result resets the fields to defaults, so Exists becomes false; either way the
			// object counts as loaded afterwards.
			FileSystemInfo fileInfo = connection.GetFileSystemInfo(this.fullName);
			
			if (fileInfo != null)
				CopyMembers(fileInfo);
			else
				ResetMembers();
			
			isInit = true;
		}
		
		/// <summary>
		/// Refreshes information about a directory or file
		/// </summary>
		private void Init()
		{
			if (!isInit)
			{
				 Refresh();
				 isInit = true;
			}
		}

		public ConnectionBase Connection
		{
			get 
			{
				return connection;
			}
		}
		
		public virtual long Length 
		{
			get
			{
				Init();
				return length;
			}
		}
		
		public virtual bool Exists 
		{
			get 
			{
				Init();
				return exists;
			}
		}

		public virtual System.IO.FileAttributes Attributes 
		{
			get 
			{
				Init();
				return attributes;
			}
			set
			{
				// If the connection throws, the exception is swallowed and the cache is marked
				// stale, so the next read reloads the real attributes. On success the new value is
				// cached without a reload.
				try
				{
					connection.SetFileAttributes(this.fullName, value);
					this.attributes = value;
				}
				catch
				{
					isInit = false;
				}
			}
		}

		public virtual string FullName 
		{
			get 
			{
				return fullName;
			}
		}

		public virtual string Name 
		{
			get 
			{
				return name;
			}
		}

		public virtual DateTime LastAccessTime 
		{
			get 
			{
				Init();
				return lastAccessTime;
			}
		}

		public virtual DateTime CreationTime 
		{
			get 
			{
				Init();
				return creationTime;
			}
		}


		public virtual DateTime LastWriteTime 
		{
			get 
			{
				Init();
				return lastWriteTime;
			}
		}

		
		/// <summary>
		/// Lists the entries under this path as a directory; the overload without arguments uses
		/// "*", which matches every name.
		/// </summary>
		protected virtual FileSystemInfo[] GetFileSystemInfos(string searchPattern)
		{
			return connection.GetFileSystemInfos(fullName, searchPattern);
		}
		
		
		protected virtual FileSystemInfo[] GetFileSystemInfos()
		{
			return GetFileSystemInfos("*");
		}
		
	}
	

	
}
