using System;
using System.IO;
using Evberen.Utility.Mail;
using Xunit;

namespace Evberen.Tests.Utility
{
	public class MailTests
	{
		[Fact]
		public void MailWithAttachmentReachesTheOutbox()
		{
			string outbox = Path.Combine(Path.GetTempPath(), "EvberenOutbox" + Guid.NewGuid().ToString("N"));
			// A Windows path, as the program passes it
			string attachment = Path.Combine(Path.GetTempPath(), "EvberenReport" + Guid.NewGuid().ToString("N") + ".pdi").Replace('/', '\\');
			File.WriteAllText(attachment, "report");
			Environment.SetEnvironmentVariable("EVBEREN_MAPI_OUTBOX", outbox);
			try
			{
				Mapi mapi = new Mapi();
				Assert.True(mapi.Logon(IntPtr.Zero));
				mapi.AddRecip("Service", "service@example.com", false);
				mapi.Attach(attachment, "report.pdi");
				Assert.True(mapi.ShowSendForm("Diagnostics", "see attachment"));

				string mail = Directory.GetDirectories(outbox)[0];
				string message = File.ReadAllText(Path.Combine(mail, "message.txt"));
				Assert.Contains("To: Service <service@example.com>", message);
				Assert.Contains("Subject: Diagnostics", message);
				Assert.Equal("report", File.ReadAllText(Path.Combine(mail, "report.pdi")));
			}
			finally
			{
				File.Delete(attachment);
				if (Directory.Exists(outbox))
					Directory.Delete(outbox, true);
			}
		}
	}
}
