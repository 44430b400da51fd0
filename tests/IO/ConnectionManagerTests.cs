using System;
using System.IO;
using Evberen.Com;
using Evberen.IO;
using Evberen.Tests.Common;
using Xunit;

namespace Evberen.Tests.IO
{
	public class ConnectionManagerTests
	{
		[Fact]
		public void CopiesAFileFromTheControllerToALocalFolder()
		{
			string controller = ControllerFolder.Create();
			string target = Path.Combine(controller, "local");
			Directory.CreateDirectory(target);
			try
			{
				string path = null;
				ConnectionBase connection = ConnectionManager.Instance.ConnectOrReconnectConnection("com://\\\\127.0.0.1\\ide0:\\Logs\\messages.log", ref path);

				new Evberen.IO.FileInfo(path, connection).CopyTo(Path.Combine(target, "messages.log"));

				Assert.Equal("ide0:\\Logs\\messages.log", path);
				Assert.Equal("system started\n", File.ReadAllText(Path.Combine(target, "messages.log")));
			}
			finally
			{
				ConnectionManager.Instance.ClearConnections();
				ControllerFolder.ReleaseDriver();
				Directory.Delete(controller, true);
			}
		}

		[Fact]
		public void ListsTheControllerFolderWithFilesFoldersAndTheirDates()
		{
			string controller = ControllerFolder.Create();
			try
			{
				string path = null;
				ConnectionBase connection = ConnectionManager.Instance.ConnectOrReconnectConnection("com://\\\\127.0.0.1\\ide0:\\boot.ini", ref path);

				Evberen.IO.FileSystemInfo[] entries = connection.GetFileSystemInfos("ide0:\\", "*");

				Evberen.IO.FileSystemInfo logs = Array.Find(entries, entry => entry.Name == "Logs");
				Evberen.IO.FileSystemInfo boot = Array.Find(entries, entry => entry.Name == "boot.ini");
				Assert.Equal(FileAttributes.Directory, logs.Attributes & (FileAttributes.Directory | FileAttributes.Device));
				Assert.Equal((FileAttributes)0, boot.Attributes & (FileAttributes.Directory | FileAttributes.Device));
				Assert.True(Math.Abs((File.GetLastWriteTime(Path.Combine(controller, "ide0", "boot.ini")) - boot.LastWriteTime).TotalSeconds) < 1);
			}
			finally
			{
				ConnectionManager.Instance.ClearConnections();
				ControllerFolder.ReleaseDriver();
				Directory.Delete(controller, true);
			}
		}
	}
}
