using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Evberen.Utility.Misc;
using Evberen.Utility.Settings;
using Xunit;

namespace Evberen.Tests.Utility
{
	public class SettingsTests
	{
		[Fact]
		public void UserFileSettingsAreSavedAndReadBack()
		{
			SettingsManager.ApplicationName = "EvberenTestsUtility";
			SettingsManager.UserFile.Set("group", "text", "value");
			SettingsManager.UserFile.Set("group", "number", 42);
			SettingsManager.SaveAll();

			FileSettings settings = new FileSettings(SettingsManager.UserFile.Path);
			settings.Load();
			Assert.Equal("value", settings.Get("group", "text", "default"));
			Assert.Equal(42, settings.Get("group", "number", 0));
			Assert.Equal("default", settings.Get("group", "missing", "default"));
			File.Delete(SettingsManager.UserFile.Path);
		}

		[Fact]
		public void SettingsOfAGivenNameAndVersionAreSavedAndLoadedInTheirFiles()
		{
			SettingsManager.ApplicationName = "EvberenTestsUtility";
			SettingsManager.UserFile.Set("group", "text", "saved");
			SettingsManager.SaveAll("EvberenTestsUtilityOther", "1.0");
			SettingsManager.UserFile.Set("group", "text", "changed");

			SettingsManager.LoadAll("EvberenTestsUtilityOther", "1.0");

			Assert.Equal("saved", SettingsManager.UserFile.Get("group", "text", "default"));
			Directory.Delete(Path.Combine(EvberenPreferences.EvberenUserApplicationDataPath, "EvberenTestsUtilityOther"), true);
			Directory.Delete(Path.Combine(EvberenPreferences.EvberenAllUsersApplicationDataPath, "EvberenTestsUtilityOther"), true);
		}

		[Fact]
		public void ASaveWhileTheFileIsHeldElsewhereFails()
		{
			string path = Path.Combine(Path.GetTempPath(), "EvberenTestsUtilityHeld.xml");
			EvberenXmlDocument doc = new EvberenXmlDocument("settings");
			string name = (string)typeof(EvberenXmlDocument).GetMethod("GetLoadSaveMutexName", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(doc, new object[] { path });
			// Another thread holds the file's mutex past the save's timeout, as another process that saves it.
			using (ManualResetEvent held = new ManualResetEvent(false))
			using (ManualResetEvent done = new ManualResetEvent(false))
			{
				Thread holder = new Thread(() =>
				{
					using (Mutex mutex = new Mutex(false, name))
					{
						mutex.WaitOne();
						held.Set();
						done.WaitOne();
						mutex.ReleaseMutex();
					}
				});
				holder.Start();
				held.WaitOne();
				Assert.Throws<TimeoutException>(() => doc.Save(path));
				done.Set();
				holder.Join();
			}
		}
	}
}
