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
				ComFactory.Instance.DeInit();
				Directory.Delete(controller, true);
			}
		}
	}
}
