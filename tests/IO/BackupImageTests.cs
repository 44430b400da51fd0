using System;
using System.IO;
using Evberen.Com;
using Evberen.PDBackUp.Core;
using Evberen.Tests.Common;
using Xunit;

namespace Evberen.Tests.IO
{
	public class BackupImageTests
	{
		[Fact]
		public void ImageFromTheControllerIsZippedUnzippedAndWrittenBack()
		{
			string controller = ControllerFolder.Create();
			File.WriteAllText(Path.Combine(controller, "controller.ini"), "type=C200/VxWorks/5.4/32\nfirmware=V00.24.33\niec=running\n");
			File.WriteAllText(Path.Combine(controller, "ide0", "bootC2.sys"), "boot");
			string work = Path.Combine(controller, "pc");
			ImageHandler handler = ImageHandler.Instance;
			handler.TransferSpeed = ImageHandler.TransferSpeeds.Maximum;
			handler.ImageDirectory = Path.Combine(work, "Backup");
			try
			{
				handler.Connect("127.0.0.1");
				handler.ReadImageFromController(null);
				handler.WriteImageToZipFile(handler.ImageDirectory, Path.Combine(work, "backup.bpd"));
				handler.ImageDirectory = Path.Combine(work, "Image");
				handler.ReadImageFromZipFile(Path.Combine(work, "backup.bpd"));

				foreach (string file in new[] { "boot.ini", Path.Combine("Logs", "messages.log") })
					Assert.Equal(File.ReadAllText(Path.Combine(controller, "ide0", file)), File.ReadAllText(Path.Combine(work, "Image", file)));

				Directory.Delete(Path.Combine(controller, "ide0", "Logs"), true);
				Assert.True(handler.IsActiveControllerCompatibleWithImage());
				handler.WriteImageToController(null);
				Assert.Equal("system started\n", File.ReadAllText(Path.Combine(controller, "ide0", "Logs", "messages.log")));
			}
			finally
			{
				handler.Disconnect();
				ControllerFolder.ReleaseDriver();
				Directory.Delete(controller, true);
			}
		}
	}
}
