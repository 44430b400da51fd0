using System.IO;
using System.Xml;
using Evberen.Utility.Misc;
using Evberen.Utility.Settings;
using Xunit;
using static Evberen.Utility.Defines.Hardware;

namespace Evberen.Tests.Utility
{
	public class FilenameCreatorTests
	{
		[Fact]
		public void TemplateIsFilledAndCounterSkipsExistingFiles()
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml("<userinfo><username>a/b</username><machinename>m1</machinename></userinfo>");
			FilenameCreator creator = new FilenameCreator("<username>_<machinename>_<controllertype>_<firmwareversion>_<counter>.pdi",
				document.DocumentElement, ControllerTargetTypes.C200, new VersionReader(3, 7, 0));
			string folder = Path.Combine(Path.GetTempPath(), "EvberenFilenameTest" + System.Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			try
			{
				string first = creator.GetNextName(folder);
				File.WriteAllText(Path.Combine(folder, first), "");
				string second = creator.GetNextName(folder);

				Assert.Equal("axb_m1_C200_" + new VersionReader(3, 7, 0).VersionToInt + "_1.pdi", first);
				Assert.Equal("axb_m1_C200_" + new VersionReader(3, 7, 0).VersionToInt + "_2.pdi", second);
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}
	}
}
