using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Evberen.Com;
using Evberen.Tests.Common;
using Xunit;

namespace Evberen.Tests.Com
{
	/// <summary>
	/// The controller link as the program uses it: the PD-ALI driver from ComFactory against the
	/// stand-in controller in a folder written by ControllerFolder. Every test makes and releases
	/// its own driver, so its replies come on the test's thread.
	/// </summary>
	public class PDALIDriverTests : IDisposable
	{
		private readonly string folder = ControllerFolder.Create();
		private readonly IComDriver driver;

		public PDALIDriverTests()
		{
			// A driver left by an earlier test answers on that test's thread.
			driver = NewDriver();
		}

		private static IComDriver NewDriver()
		{
			ControllerFolder.ReleaseDriver();
			return ComFactory.Instance.Create("pdali");
		}

		public void Dispose()
		{
			ControllerFolder.ReleaseDriver();
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// Runs the message loop until the driver has answered.
		/// </summary>
		private static void WaitFor(Func<bool> answered)
		{
			DateTime end = DateTime.Now.AddSeconds(10);
			while (!answered())
			{
				Assert.True(DateTime.Now < end, "no answer from the driver");
				Application.DoEvents();
				Thread.Sleep(2);
			}
		}

		private void Connect()
		{
			bool? connected = null;
			driver.ConnectStartFinishedEvent += (sender, success, error) => connected = success;
			Assert.True(driver.ConnectStart("127.0.0.1"));
			WaitFor(() => connected.HasValue);
			Assert.True(connected.Value);
			Assert.True(driver.IsConnected);
		}

		[Fact]
		public void ConnectsWithTheGatewayParametersOfABase64()
		{
			Assert.True(driver.GetDialogParameters().SetTcpIpConnection("127.0.0.1", ""));
			string base64 = driver.GetCommunicationParametersAsBase64();
			// A new driver has no connection parameters but those of the base64.
			IComDriver gateway = NewDriver();

			Assert.True(gateway.SetCommunicationParametersFromBase64(base64));
			bool? connected = null;
			gateway.ConnectStartFinishedEvent += (sender, success, error) => connected = success;
			Assert.True(gateway.ConnectStart());
			WaitFor(() => connected.HasValue);
			Assert.True(connected.Value);
			Assert.Equal("127.0.0.1", gateway.GetCommunicationParametersInstanceName());
		}

		[Fact]
		public void ConnectAndReadDirectoryWithMask()
		{
			Directory.CreateDirectory(Path.Combine(folder, "ide0", "Data"));
			File.WriteAllText(Path.Combine(folder, "ide0", "Data", "a.txt"), "one");
			File.WriteAllText(Path.Combine(folder, "ide0", "Data", "b.txt"), "three");
			File.WriteAllText(Path.Combine(folder, "ide0", "Data", "c.log"), "skipped by the mask");
			Connect();
			Assert.Equal("C400/VxWorks/5.4/32", driver.GetActiveControllerType());

			IDirectoryInformation listing = null;
			driver.ReadDirectoryInfoFinishedEvent += (sender, success, error, info) => listing = info;
			Assert.True(driver.ReadDirectoryInfoStart("IDE0:\\Data", "*.txt"));
			WaitFor(() => listing != null);

			Assert.Equal(2, listing.Count);
			IFileInformation b = listing[0].FileName == "b.txt" ? listing[0] : listing[1];
			Assert.Equal("ide0:\\Data\\b.txt", b.FileNameWithDeviceAndDir);
			Assert.Equal(5ul, b.Size);
			Assert.Equal(FileInformationFlags.FILE_FILE, b.Flags);
		}

		[Fact]
		public void OlderFirmwareListsTheFolderAndARefusedTransferDoneLeavesTheDriverFree()
		{
			Directory.CreateDirectory(Path.Combine(folder, "ide0", "Data"));
			File.WriteAllText(Path.Combine(folder, "ide0", "Data", "a.txt"), "one");
			File.WriteAllText(Path.Combine(folder, "ide0", "Data", "b.txt"), "three");
			File.WriteAllText(Path.Combine(folder, "controller.ini"), "type=C400/VxWorks/5.4/32\nfirmware=V00.14.00\niec=stopped\n");
			Connect();

			// Firmware from 0.12.89 to 0.16.40 lists names only, for the folder with its own mask.
			IDirectoryInformation listing = null;
			driver.ReadDirectoryInfoFinishedEvent += (sender, success, error, info) => listing = info;
			Assert.True(driver.ReadDirectoryInfoStart("IDE0:\\Data", "*.txt"));
			WaitFor(() => listing != null);
			Assert.Equal(2, listing.Count);

			// Firmware below 0.12.0 has no transfer-done service.
			File.WriteAllText(Path.Combine(folder, "controller.ini"), "type=C400/VxWorks/5.4/32\nfirmware=V00.11.00\niec=stopped\n");
			Assert.False(driver.TransferFileDoneStart("default.prg"));
			Assert.True(driver.ReadDirectoryInfoStart("IDE0:\\Data", "*.txt"));
		}

		[Fact]
		public void TransferFileToPCAndToControllerKeepsTheBytes()
		{
			byte[] content = new byte[40000];
			new Random(4).NextBytes(content);
			File.WriteAllBytes(Path.Combine(folder, "ide0", "Logs", "data.bin"), content);
			string local = Path.Combine(folder, "local.bin");
			Connect();

			byte[] received = null;
			int lastProgress = 0;
			driver.TransferFileToPCProgressEvent += (sender, perMille, max) => lastProgress = perMille;
			driver.TransferFileToPCFinishedEvent += (sender, success, error, filecontent) => received = success ? filecontent : new byte[0];
			Assert.True(driver.TransferFileToPCStart("ide0:\\Logs\\data.bin", local));
			WaitFor(() => received != null);
			Assert.Equal(content, received);
			Assert.Equal(content, File.ReadAllBytes(local));
			Assert.Equal(1000, lastProgress);

			bool? sent = null;
			driver.TransferFileToControllerFinishedEvent += (sender, success, error) => sent = success;
			Assert.True(driver.TransferFileToControllerStart(local, "ide0:\\Logs\\copy.bin"));
			WaitFor(() => sent.HasValue);
			Assert.True(sent.Value);
			Assert.Equal(content, File.ReadAllBytes(Path.Combine(folder, "ide0", "Logs", "copy.bin")));
		}

		[Fact]
		public void ReadParameterListOfTwoValues()
		{
			Connect();
			IPacDriveParameterList list = driver.CreatePacDriveParameterList();
			list.Add(0x00010001, 4);
			list.Add(0x02020048, 0x29);
			IPacDriveParameterList result = null;
			driver.ReadParameterListFinishedEvent += (sender, success, error, parameters) => result = parameters;
			Assert.True(driver.ReadParameterListStart(list));
			WaitFor(() => result != null);

			Assert.True(result.IsDataValid(0));
			Assert.Equal(42, BitConverter.ToInt32(result[0].Data, 0));
			Assert.Equal("ring closed", Encoding.ASCII.GetString(result[1].Data).TrimEnd('\0'));
		}

		[Fact]
		public void ReadMessageLogger()
		{
			Connect();
			string logger = null;
			driver.ReadMessageLoggerFinishedEvent = (sender, success, text) => logger = success ? text : "";
			Assert.True(driver.ReadMessageLoggerStart());
			WaitFor(() => logger != null);
			Assert.Equal(File.ReadAllText(Path.Combine(folder, "messagelogger.txt")), logger);
		}

		[Fact]
		public void ConnectToMissingControllerFails()
		{
			Environment.SetEnvironmentVariable(ControllerFolder.Setting, Path.Combine(folder, "missing"));
			ConnectErrors? error = null;
			bool connected = true;
			driver.ConnectStartFinishedEvent += (sender, success, err) => { connected = success; error = err; };
			Assert.True(driver.ConnectStart("127.0.0.1"));
			WaitFor(() => error.HasValue);
			Assert.False(connected);
			Assert.Equal(ConnectErrors.cantOpenChannel, error.Value);
			Assert.False(driver.IsConnected);
		}

		[Fact]
		public void ConnectByComPortAndReadSercosConfigInfo()
		{
			bool? connected = null;
			driver.ConnectStartFinishedEvent += (sender, success, error) => connected = success;
			Assert.True(driver.ConnectStart(ComPort.ComPort2));
			WaitFor(() => connected.HasValue);
			Assert.True(connected.Value);
			Assert.Equal("V00.24.33", driver.GetActiveFWVersion());

			string sercos = null;
			driver.ReadSercosConfigInfoFinishedEvent += (sender, success, error, info) => sercos = success ? info : "";
			Assert.True(driver.ReadSercosConfigInfoStart());
			WaitFor(() => sercos != null);
			Assert.Equal(File.ReadAllText(Path.Combine(folder, "sercos.xml")), sercos);
		}

		[Fact]
		public void ConnectWithDialogParametersRestoredFromXml()
		{
			IDialogParameters parameters = driver.GetDialogParameters();
			Assert.True(parameters.SetTcpIpConnection("127.0.0.1", "test"));
			XmlDocument saved = parameters.GetXmlDialogParameters();
			Assert.True(parameters.SetSerialConnection(ComPort.ComPort3, "other"));
			Assert.True(parameters.SetXmlDialogParameters(saved));
			Assert.Equal("127.0.0.1", parameters.pddCurrent.GetInstanceName());
			Assert.Equal("127.0.0.1", parameters.pddCurrent.GetParameterById(1001).GetParameter().GetStringValue());
			// A description and a parameter made from the XML wrap the values it holds.
			XmlNode address = saved.SelectSingleNode("//parameterdesc[Id='1001']");
			Assert.Equal("Address", new Evberen.Com.PDALI.ParameterDesc(address, parameters.pddCurrent).GetName());
			XmlElement value = saved.CreateElement("Parameter");
			value.InnerText = "42";
			Assert.Equal(42UL, new Evberen.Com.PDALI.ParameterSimple(value, ParameterType.PT_DINT).dw);

			bool? connected = null;
			driver.ConnectStartFinishedEvent += (sender, success, error) => connected = success;
			Assert.True(driver.ConnectStart());
			WaitFor(() => connected.HasValue);
			Assert.True(connected.Value);
		}

		[Fact]
		public void DisconnectAndReconnectChangeTheConnectState()
		{
			Connect();
			bool? state = null;
			driver.ConnectStateChangedEvent += (sender, connected) => state = connected;
			Assert.True(driver.Disconnect());
			Assert.False(state.Value);
			Assert.False(driver.IsConnected);

			state = null;
			Assert.True(driver.ReConnectStart());
			WaitFor(() => state.HasValue);
			Assert.True(state.Value);
			Assert.True(driver.IsConnected);
		}

		[Fact]
		public void MakeDirectoryTreeReadFileInfoDeleteFileAndRemoveDirectory()
		{
			Connect();
			bool? made = null;
			bool? deleted = null;
			bool? removed = null;
			IFileInformation info = null;
			driver.MakeDirectoryFinishedEvent += (sender, success, error) => made = success;
			driver.ReadFileInfoFinishedEvent += (sender, success, error, fileInfo) => info = fileInfo;
			driver.DeleteFileFinishedEvent += (sender, success, error) => deleted = success;
			driver.RemoveDirectoryFinishedEvent += (sender, success, error) => removed = success;

			Assert.True(driver.MakeDirectoryStart("ide0:\\New\\Sub"));
			WaitFor(() => made.HasValue);
			Assert.True(made.Value);
			Assert.True(Directory.Exists(Path.Combine(folder, "ide0", "New", "Sub")));

			Assert.True(driver.ReadFileInfoStart("ide0:\\logs\\MESSAGES.LOG"));
			WaitFor(() => info != null);
			Assert.Equal("messages.log", info.FileName);
			Assert.Equal(15ul, info.Size);

			Assert.True(driver.DeleteFileStart("ide0:\\Logs\\messages.log"));
			WaitFor(() => deleted.HasValue);
			Assert.True(deleted.Value);
			Assert.False(File.Exists(Path.Combine(folder, "ide0", "Logs", "messages.log")));

			Assert.True(driver.RemoveDirectoryStart("ide0:\\New\\Sub"));
			WaitFor(() => removed.HasValue);
			Assert.True(removed.Value);
			Assert.False(Directory.Exists(Path.Combine(folder, "ide0", "New", "Sub")));
		}

		[Fact]
		public void ReadOneParameterAndOneThatIsNotThere()
		{
			Connect();
			IPacDriveParameter read = null;
			bool valid = false;
			driver.ReadParameterFinishedEvent += (sender, success, error, parameter) => { valid = success; read = parameter; };
			Assert.True(driver.ReadParameterStart(driver.CreatePacDriveParameter(0x02020048, 0x29)));
			WaitFor(() => read != null);
			Assert.True(valid);
			Assert.Equal("ring closed", read.ParameterValue);

			read = null;
			Assert.True(driver.ReadParameterStart(driver.CreatePacDriveParameter(0x7777, 4)));
			WaitFor(() => read != null);
			Assert.False(valid);
			Assert.Equal("not readable", read.ParameterValue);
		}

		[Fact]
		public void IecProgramStartStopAndTheRunningServiceAgree()
		{
			Connect();
			bool? started = null;
			bool? stopped = null;
			byte[] answer = null;
			driver.IECProgramStartFinishedEvent += (sender, success) => started = success;
			driver.IECProgramStopFinishedEvent += (sender, success) => stopped = success;
			driver.AnyServiceFinishedEvent += (sender, success, error, data) => answer = data;

			Assert.True(driver.IECProgramStartStart());
			WaitFor(() => started.HasValue);
			Assert.True(driver.AnyServiceStart(new byte[] { 0xE0, 0x0B }));
			WaitFor(() => answer != null);
			Assert.Equal(1, BitConverter.ToInt16(answer, 2));

			Assert.True(driver.IECProgramStopStart());
			WaitFor(() => stopped.HasValue);
			Assert.Contains("iec=stopped", File.ReadAllText(Path.Combine(folder, "controller.ini")));

			bool? reset = null;
			driver.ResetControllerFinishedEvent += (sender, success) => reset = success;
			Assert.True(driver.ResetControllerStart());
			Assert.True(reset.Value);
			Assert.False(driver.IsConnected);
		}
	}
}
