namespace Evberen.IO
{
	/// <summary>
	/// A directory on a connection.
	/// </summary>
	public class DirectoryInfo : FileSystemInfo
	{
		public DirectoryInfo(string path, ConnectionBase connection) : base(path, connection)
		{
		}
	}
}
