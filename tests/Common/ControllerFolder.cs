using System;
using System.IO;

namespace Evberen.Tests.Common
{
	/// <summary>
	/// Writes a sample controller folder for the PD-ALI stand-in (stubs/Win2PDLayer) and points
	/// the stand-in at it through the environment variable EVBEREN_CONTROLLER_DIR.
	/// </summary>
	public static class ControllerFolder
	{
		public const string Setting = "EVBEREN_CONTROLLER_DIR";

		/// <summary>
		/// Releases the controller driver, as the program does at its end, and finalizes the
		/// released factory now: a factory's finalizer releases the driver whenever another
		/// factory is registered, which would end the driver of a later test.
		/// </summary>
		public static void ReleaseDriver()
		{
			Evberen.Com.ComFactory.Instance.DeInit();
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		/// <summary>
		/// Creates the folder in a new temp directory, sets the variable and returns the path.
		/// </summary>
		public static string Create()
		{
			string dir = Path.Combine(Path.GetTempPath(), "evberen-controller-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "ide0", "Logs"));
			File.WriteAllText(Path.Combine(dir, "ide0", "boot.ini"), "[boot]\nkernel=kernelC1\n");
			File.WriteAllText(Path.Combine(dir, "ide0", "Logs", "messages.log"), "system started\n");
			File.WriteAllText(Path.Combine(dir, "controller.ini"), "type=C400/VxWorks/5.4/32\nfirmware=V00.24.33\niec=stopped\n");
			File.WriteAllText(Path.Combine(dir, "messagelogger.txt"),
				"Messagelogger C400\n" +
				"No;Timestamp;Type;Object;Instance;Code;Message1;Message2\n" +
				"1;2026-01-05 10:00:01;Info;System;0;100;Controller started;\n" +
				"2;2026-01-05 10:00:05;Error;Sercos;1;8012;Axis 1 not ready;\n");
			File.WriteAllText(Path.Combine(dir, "sercos.xml"),
				"<SERCOS_CONFIG_INFO_VERSION1><SCI>" +
				"<SCI_ENTRY LogAdr=\"0x02010001\" DeviceType=\"1\" Address=\"1\" PhysicalPosition=\"0\" Name=\"Axis1\" ControllerType=\"MC-4\" MotorType=\"SH071\" />" +
				"<SCI_ENTRY LogAdr=\"0x02010002\" DeviceType=\"1\" Address=\"2\" PhysicalPosition=\"0\" Name=\"Axis2\" ControllerType=\"MC-4\" MotorType=\"SH071\" />" +
				"<SCI_ENTRY LogAdr=\"0x02010003\" DeviceType=\"1\" Address=\"3\" PhysicalPosition=\"0\" Name=\"Axis3\" ControllerType=\"MC-4\" MotorType=\"\" />" +
				"</SCI></SERCOS_CONFIG_INFO_VERSION1>");
			File.WriteAllText(Path.Combine(dir, "parameters.txt"),
				"# logical address = value\n" +
				"# the C400 (02020000): DiagCode, HW_Code, IecState, SerialNumber\n" +
				"0x02020010 = 0\n" +
				"0x02020020 = \"HW 01.02\"\n" +
				"0x02020030 = 1\n" +
				"0x02020034 = 123456\n" +
				"# the RTB (02020040): RingStatusCode, Phase, RingStatus\n" +
				"0x02020040 = 0\n" +
				"0x02020044 = 4\n" +
				"0x02020048 = \"ring closed\"\n" +
				"# the drives (02010001 to 02010003): DiagCode, Temperature\n" +
				"0x02011001 = 0\n" +
				"0x02011101 = 35\n" +
				"0x02011002 = 0\n" +
				"0x02011102 = 37\n" +
				"0x02011003 = 0\n" +
				"0x02011103 = 36\n" +
				"0x00010001 = 42\n" +
				"0x00010002 = 1.5\n");
			Environment.SetEnvironmentVariable(Setting, dir);
			return dir;
		}
	}
}
