using System;
using System.IO;
using System.Runtime.InteropServices;
using Evberen.Utility.Installer;
using Xunit;

namespace Evberen.Tests.Utility
{
	public class InstallerTests
	{
		[DllImport("libc")]
		private static extern int symlink(string target, string linkPath);

		[Fact]
		public void ProductListHoldsTheInstalledProductsOfTheMaker()
		{
			string products = Path.GetTempFileName();
			File.WriteAllText(products, "[{6F1D4A2C-3B5E-4C7D-9A8B-1E2F3A4B5C6D}]\nProductName=EVBEREN EPAS-4 V20\nVersionString=20.2.1\nPublisher=EVBEREN\n" +
				"[{0A1B2C3D-1111-2222-3333-444455556666}]\nProductName=Other tool\nVersionString=1.0\n");
			Environment.SetEnvironmentVariable("EVBEREN_MSI_PRODUCTS", products);
			try
			{
				EvberenProductList list = new EvberenProductList();
				Assert.True(list.SearchAllEVBERENProducts());
				FinderEntry entry = (FinderEntry)Assert.Single(list.Tools);
				Assert.Equal("{6F1D4A2C-3B5E-4C7D-9A8B-1E2F3A4B5C6D}", entry.GUID);
				Assert.Equal("EVBEREN EPAS-4 V20", entry.ProductName);
				Assert.Equal("20.2.1", entry.Version);
				Assert.Equal("EVBEREN", entry.Publisher);
			}
			finally
			{
				Environment.SetEnvironmentVariable("EVBEREN_MSI_PRODUCTS", null);
				File.Delete(products);
			}
		}

		[Fact]
		public void Epas4FinderFindsAnInstallWithItsVersion()
		{
			// Mono gives "" as the program files folder: the finder looks for Evberen/Epas-4* below the working directory
			string programFiles = Path.Combine(Path.GetTempPath(), "EvberenPrograms" + Guid.NewGuid().ToString("N"));
			string install = Path.Combine(programFiles, "Evberen", "Epas-4 V20");
			Directory.CreateDirectory(Path.Combine(install, "ConfigFiles"));
			File.WriteAllText(Path.Combine(install, "EPAS-4.EXE"), "");
			File.WriteAllText(Path.Combine(install, "ConfigFiles", "TargetVersions.ini"), "[General]\r\nEpas4Version = 20.2.1\r\n");
			// Mono's File.Exists takes the finder's "ConfigFiles\TargetVersions.ini" as one file name
			symlink("ConfigFiles/TargetVersions.ini", Path.Combine(install, "ConfigFiles\\TargetVersions.ini"));
			string current = Environment.CurrentDirectory;
			Environment.CurrentDirectory = programFiles;
			try
			{
				FinderEntry entry = (FinderEntry)Assert.Single(new Epas4Finder().StartSearch());
				Assert.Equal(Path.Combine("Evberen", "Epas-4 V20", "EPAS-4.EXE"), entry.InstallLocationWithExe);
				Assert.Equal("20.2.1", entry.Version);
			}
			finally
			{
				Environment.CurrentDirectory = current;
				Directory.Delete(programFiles, true);
			}
		}
	}
}
