using System.IO;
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
	}
}
