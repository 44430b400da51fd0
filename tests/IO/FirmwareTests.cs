using System;
using System.IO;
using Evberen.Firmware.Core;
using Xunit;
using static Evberen.Utility.Defines.Hardware;

namespace Evberen.Tests.IO
{
	public class FirmwareTests
	{
		[Fact]
		public void CatalogueListsTheVersionFoldersOfAController()
		{
			string root = Path.Combine(Path.GetTempPath(), "evberen-firmware-" + Guid.NewGuid().ToString("N"));
			string c200 = Path.Combine(root, "Firmware PacDriveController", "C200");
			Directory.CreateDirectory(Path.Combine(c200, "V01_15_03_C200_Release"));
			Directory.CreateDirectory(Path.Combine(c200, "V01_16_00_C200"));
			File.WriteAllText(Path.Combine(c200, "V01_16_00_C200", "kernelC2"), "kernel");
			try
			{
				CoreEntry catalogue = new CoreEntry(root);

				var versions = catalogue.GetFirmwareCollection(HardwareTypes.Controller);
				Array.Sort(versions, (a, b) => a.VersionToInt - b.VersionToInt);

				Assert.Equal(new[] { 1503, 1600 }, Array.ConvertAll(versions, f => f.VersionToInt));
				Assert.All(versions, f => Assert.Equal(ControllerTargetTypes.C200, f.ControllerTargetType));
				Assert.Equal("Release", versions[0].Info);
				var firmware = catalogue.GetFirmware(HardwareTypes.Controller, ControllerTargetTypes.C200, 1600);
				Assert.Equal("kernel", File.ReadAllText(Assert.Single(firmware.GetFiles())));
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}
	}
}
