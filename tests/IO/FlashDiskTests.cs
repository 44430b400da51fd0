using System;
using System.IO;
using System.Text;
using Evberen.IO.Drive;
using Evberen.PDBackUp.Core;
using Xunit;
using static Evberen.Utility.Defines.Hardware;

namespace Evberen.Tests.IO
{
	/// <summary>
	/// The flash disk is an image file served by the kernel32 stand-in (stubs/kernel32) as drive F.
	/// </summary>
	public class FlashDiskTests
	{
		[Fact]
		public void WritesAFatFileSystemFromAnFdiOntoTheFlashDisk()
		{
			string dir = Path.Combine(Path.GetTempPath(), "evberen-flash-" + Guid.NewGuid().ToString("N"));
			string image = Path.Combine(dir, "flashdisk.img");
			Directory.CreateDirectory(dir);
			File.WriteAllBytes(image, new byte[32 << 20]);
			Environment.SetEnvironmentVariable("EVBEREN_FLASHDISK", image);
			Environment.SetEnvironmentVariable("EVBEREN_FLASHDISK_LETTER", "F");
			new BootSectorVxWin().Write(Path.Combine(dir, "C200Boot.ldr"));
			try
			{
				ImageHandler.Instance.CreateFdiFile(ControllerTargetTypes.C200, dir, 'F');
				Assert.True(File.Exists(Path.Combine(dir, "C200_65_16_63_512.fdi")));
				// Garbage over the system area: only the new file system can clear it
				using (FileStream disk = new FileStream(image, FileMode.Open))
					disk.Write(Filled(0xEE, 512 * 400), 0, 512 * 400);

				FlashDiskFilesystemCreatorSet flashDisk = ControllerFlashdiskManager.FindFlashDisk(dir, ControllerTargetTypes.C200, 'F');
				new ControllerFlashdiskManager().CreateFilesystem(flashDisk, true, true);

				byte[] data = File.ReadAllBytes(image);
				Assert.Equal(0xAA55, BitConverter.ToUInt16(data, 510));
				Assert.Equal(0x80, data[446]);
				int boot = (int)BitConverter.ToUInt32(data, 454) * 512;
				Assert.Equal(0xAA55, BitConverter.ToUInt16(data, boot + 510));
				Assert.Equal(512, BitConverter.ToUInt16(data, boot + 11));
				Assert.Equal("C200       ", Encoding.ASCII.GetString(data, boot + 43, 11));
				int reserved = BitConverter.ToUInt16(data, boot + 14);
				int sectorsPerFat = BitConverter.ToUInt16(data, boot + 22);
				for (int i = 0; i < data[boot + 16]; i++)
				{
					int fat = boot + (reserved + i * sectorsPerFat) * 512;
					Assert.Equal(new byte[] { data[boot + 21], 0xFF, 0xFF, 0xFF, 0, 0 }, Sub(data, fat, 6));
				}
				int root = boot + (reserved + data[boot + 16] * sectorsPerFat) * 512;
				Assert.Equal(new byte[BitConverter.ToUInt16(data, boot + 17) * 32], Sub(data, root, BitConverter.ToUInt16(data, boot + 17) * 32));
			}
			finally
			{
				Environment.SetEnvironmentVariable("EVBEREN_FLASHDISK", null);
				Directory.Delete(dir, true);
			}
		}

		static byte[] Filled(byte value, int length)
		{
			byte[] data = new byte[length];
			for (int i = 0; i < length; i++)
				data[i] = value;
			return data;
		}

		static byte[] Sub(byte[] data, int start, int length)
		{
			byte[] part = new byte[length];
			Array.Copy(data, start, part, 0, length);
			return part;
		}
	}
}
