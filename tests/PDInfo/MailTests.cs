using System;
using System.IO;
using Evberen.Utility.Settings;
using PD_Info.eMail;
using Xunit;

namespace Evberen.Tests.PDInfo
{
	public class MailTests
	{
		[Fact]
		public void ReportIsSentWithItsAttachmentToTheOutbox()
		{
			string outbox = Path.Combine(Path.GetTempPath(), "EvberenOutbox" + Guid.NewGuid().ToString("N"));
			string name = "EvberenReport" + Guid.NewGuid().ToString("N") + ".pdi";
			// A Windows path, as the home page passes it
			string report = Path.Combine(Path.GetTempPath(), name).Replace('/', '\\');
			File.WriteAllText(report, "report");
			Environment.SetEnvironmentVariable("EVBEREN_MAPI_OUTBOX", outbox);
			SettingsManager.ApplicationName = "PD-Diagnostics";
			SettingsManager.UserFile.Set(SendMail.SETTINGS_COMPONENT, "recipentaddress", "service@example.com");
			SettingsManager.UserFile.Set(SendMail.SETTINGS_COMPONENT, "subject", "Diagnostics");
			try
			{
				Assert.True(new SendMail().Send(report, IntPtr.Zero));

				string mail = Directory.GetDirectories(outbox)[0];
				string message = File.ReadAllText(Path.Combine(mail, "message.txt"));
				Assert.Contains("To: service@example.com <service@example.com>", message);
				Assert.Contains("Subject: Diagnostics", message);
				Assert.Equal("report", File.ReadAllText(Path.Combine(mail, name)));
			}
			finally
			{
				SettingsManager.UserFile.Set(SendMail.SETTINGS_COMPONENT, "recipentaddress", "");
				SettingsManager.UserFile.Set(SendMail.SETTINGS_COMPONENT, "subject", "");
				File.Delete(report);
				if (Directory.Exists(outbox))
					Directory.Delete(outbox, true);
			}
		}
	}
}
