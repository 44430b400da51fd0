// Stand-in for layer 3 of the native Win2PD communication library (PD-ALI), the link to one
// controller through the gateway. It is no real controller link: it simulates a controller from
// the folder named by the environment variable EVBEREN_CONTROLLER_DIR, whatever TCP/IP address,
// COM port, modem or gateway it is given:
//   controller.ini      type=C400/VxWorks/5.4/32, firmware=V00.24.33, iec=running|stopped
//                       (ip/mask/gateway are written by the set-communication service 0xE0 00)
//   ide0\...            the controller's ide0:\ file system (any device "xyz:" is the folder xyz)
//   messagelogger.txt   the message logger text
//   sercos.xml          the Sercos configuration info text
//   parameters.txt      "<logical address> = <value>" lines: an integer, a real with a '.', or "text"
//   application\...     the data the running IEC application serves through its marker area
//                       (list.xml, <id>.xml), found by ram0\diag_com.pd
// As the native layer does, it answers every ...Start call with window messages posted to the
// handle it was made for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;

/// <summary>
/// The messages the layer posts: WParam 1 for success (the per mille for progress), LParam the
/// connect error.
/// </summary>
public enum Win2PDMessages
{
	Connect = 0x500,
	FatalError,
	ReadParameter,
	ReadParameterList,
	ReadMessageLogger,
	ReadSercosConfigInfo,
	TransferFileToPC,
	TransferFileToPCProgress,
	TransferFileToController,
	TransferFileToControllerProgress,
	TransferFileDone,
	ReadFileInfo,
	ReadFileDir,
	GetDir,
	GetDirWithFileInformation,
	MakeDirectory,
	RemoveDirectory,
	DeleteFile,
	IECProgramStart,
	IECProgramStop,
	IECProgramReset,
	AnyService
}

public unsafe class CWin2PDLayer3
{
	public const string ControllerFolderSetting = "EVBEREN_CONTROLLER_DIR";
	private const int BlockSize = 16384;
	// Mono's WinForms has no user32; its own PostMessage takes the message as its Msg enum.
	private static readonly Type xplatMsg = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
	private static readonly MethodInfo xplatPost = xplatMsg == null ? null : typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("PostMessage", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(IntPtr), xplatMsg, typeof(IntPtr), typeof(IntPtr) }, null);

	private readonly IntPtr hwnd;
	private CCommunicationParameters* communicationParameters;
	private volatile bool connected;
	private volatile bool connecting;
	private string folder;
	private uint progressFileSize = 1;
	private byte[] anyServiceResult = new byte[0];
	private readonly List<IntPtr> results = new List<IntPtr>();
	private readonly Dictionary<uint, byte> markers = new Dictionary<uint, byte>();
	private int lastCommandId;

	[DllImport("user32.dll")]
	private static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

	public CWin2PDLayer3(HWND__* hwnd)
	{
		this.hwnd = new IntPtr(hwnd);
	}

	public static string GetVersion()
	{
		return "PD-ALI V01.00.00.F0 (stand-in)";
	}

	#region connection
	/// <summary>
	/// Connects with the current device of the communication parameters; the result is posted as
	/// Connect with the error -2 (channel not opened) when no controller folder is there and 3
	/// (internal) when no device is chosen.
	/// </summary>
	public int Connect(int dontinitGateway)
	{
		connecting = true;
		DialogParameters* dp = GetCommunicationParameters(dontinitGateway)->dialog;
		string dir = Environment.GetEnvironmentVariable(ControllerFolderSetting);
		int error = 0;
		if (dp->pddCurrent == 0)
			error = 3;
		else if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
			error = -2;
		folder = dir;
		connected = error == 0;
		connecting = false;
		Post(Win2PDMessages.Connect, connected ? 1 : 0, error);
		return error;
	}

	public int Disconnect()
	{
		if (!connected)
			return -2;
		connected = false;
		return 0;
	}

	public bool IsConnected()
	{
		return connected;
	}

	public bool IsConnecting()
	{
		return connecting;
	}

	public CCommunicationParameters* GetCommunicationParameters(int dontinitGateway)
	{
		if (communicationParameters == null)
			communicationParameters = CCommunicationParameters.Create();
		return communicationParameters;
	}

	// The simulated controller answers at once; there is no gateway wait to limit.
	public void GClientSetTimeout(uint ms)
	{
	}

	public string GetFWVersion()
	{
		return connected ? GetSetting("firmware") : "";
	}

	public string GetControllerType()
	{
		return connected ? GetSetting("type") : "";
	}
	#endregion

	#region services
	public int ReadMessageLoggerStart(void* memFile)
	{
		return ReadTextStart(memFile, "messagelogger.txt", Win2PDMessages.ReadMessageLogger);
	}

	public int ReadSercosConfigInfoStart(void* memFile)
	{
		return ReadTextStart(memFile, "sercos.xml", Win2PDMessages.ReadSercosConfigInfo);
	}

	public int ReadParameterStart(void* parameter)
	{
		if (!Online())
			return -1;
		ReadParameters((PacDriveParameter*)parameter, 1);
		Post(Win2PDMessages.ReadParameter, 1, 0);
		return 0;
	}

	public int ReadParameterListStart(void* parameterArray)
	{
		if (!Online())
			return -1;
		PacDriveParameterArray* pa = (PacDriveParameterArray*)parameterArray;
		ReadParameters(pa->items, pa->count);
		Post(Win2PDMessages.ReadParameterList, 1, 0);
		return 0;
	}

	public int IECProgramStartStart()
	{
		return IECProgramStart("running", Win2PDMessages.IECProgramStart);
	}

	public int IECProgramStopStart()
	{
		return IECProgramStart("stopped", Win2PDMessages.IECProgramStop);
	}

	public int IECProgramResetStart()
	{
		return IECProgramStart("stopped", Win2PDMessages.IECProgramReset);
	}

	/// <summary>
	/// The controller reboots, so the link is gone; no answer comes.
	/// </summary>
	public int ResetControllerStart()
	{
		if (!Online())
			return -1;
		connected = false;
		return 0;
	}

	/// <summary>
	/// The services 0xE0 00 (set IP address, gateway and mask, each small endian), 0xE0 01 and 02
	/// (read and write marker memory: address (4 bytes), length (2), data; a read answers with the
	/// two service bytes and length-2 bytes) and 0xE0 0B (is the IEC program running: a 16-bit 1 or
	/// 0 at offset 2 of the answer).
	/// </summary>
	public int AnyServiceStart(byte* data, uint length)
	{
		if (!Online())
			return -1;
		bool success = length >= 2 && data[0] == 0xE0;
		if (success && data[1] == 0x00 && length >= 15)
		{
			SetSetting("ip", data[6] + "." + data[5] + "." + data[4] + "." + data[3]);
			SetSetting("gateway", data[10] + "." + data[9] + "." + data[8] + "." + data[7]);
			SetSetting("mask", data[14] + "." + data[13] + "." + data[12] + "." + data[11]);
			anyServiceResult = new byte[] { 0xE0, 0x00 };
		}
		else if (success && (data[1] == 0x01 || data[1] == 0x02) && length >= 8)
		{
			uint address = *(uint*)(data + 2);
			int count = *(ushort*)(data + 6);
			anyServiceResult = new byte[data[1] == 0x01 ? Math.Max(count, 2) : 2];
			anyServiceResult[0] = 0xE0;
			anyServiceResult[1] = data[1];
			for (int i = 2; i < anyServiceResult.Length; i++)
				anyServiceResult[i] = (byte)Marker(address + (uint)i - 2, 1);
			for (int i = 0; data[1] == 0x02 && i < count && 8 + i < length; i++)
				markers[address + (uint)i] = data[8 + i];
			if (data[1] == 0x02)
				RunApplication();
		}
		else if (success && data[1] == 0x0B)
			anyServiceResult = new byte[] { 0xE0, 0x0B, (byte)(GetSetting("iec") == "running" ? 1 : 0), 0 };
		else
			success = false;
		Post(Win2PDMessages.AnyService, success ? 1 : 0, 0);
		return 0;
	}

	public uint AnyServiceBufSize()
	{
		return (uint)anyServiceResult.Length;
	}

	public void GetAnyServiceResult(byte* target)
	{
		Marshal.Copy(anyServiceResult, 0, new IntPtr(target), anyServiceResult.Length);
	}
	#endregion

	#region file services
	public void SetTransferFileToPCProgressFileSize(uint size)
	{
		progressFileSize = Math.Max(size, 1);
	}

	/// <summary>
	/// Progress is reported against the size set by SetTransferFileToPCProgressFileSize.
	/// </summary>
	public int TransferFileToPCStart(string pathWithDevice, void* memFile)
	{
		if (!Online())
			return -1;
		string local = Map(pathWithDevice);
		bool success = File.Exists(local);
		if (success)
		{
			byte[] content = File.ReadAllBytes(local);
			for (int done = 0; done < content.Length; )
			{
				int n = Math.Min(BlockSize, content.Length - done);
				((CMemFile*)memFile)->Write(content, done, n);
				done += n;
				Post(Win2PDMessages.TransferFileToPCProgress, (int)Math.Min(1000, done * 1000L / progressFileSize), 0);
			}
		}
		Post(Win2PDMessages.TransferFileToPC, success ? 1 : 0, 0);
		return 0;
	}

	/// <summary>
	/// Fails at once when the local file is not there; the target directory must exist.
	/// </summary>
	public int TransferFileToControllerStart(string localPath, string pathWithDevice)
	{
		if (!File.Exists(localPath) || !Online())
			return -1;
		byte[] content = File.ReadAllBytes(localPath);
		string local = Map(pathWithDevice);
		bool success = Directory.Exists(Path.GetDirectoryName(local)) && !Directory.Exists(local);
		if (success)
			using (FileStream target = new FileStream(local, FileMode.Create, FileAccess.Write))
				for (int done = 0; done < content.Length; )
				{
					int n = Math.Min(BlockSize, content.Length - done);
					target.Write(content, done, n);
					done += n;
					Post(Win2PDMessages.TransferFileToControllerProgress, (int)(done * 1000L / content.Length), 0);
				}
		Post(Win2PDMessages.TransferFileToController, success ? 1 : 0, 0);
		return 0;
	}

	/// <summary>
	/// Executes a transferred command file of the ide0:\ root (DEFAULT.PRG, BOOT.SDB...).
	/// </summary>
	public int TransferFileDoneStart(string fileName)
	{
		return FileServiceStart(Win2PDMessages.TransferFileDone, Online() && File.Exists(Map(fileName)));
	}

	public int ReadFileInfoStart(string pathWithDevice, void* fileInformation)
	{
		if (!Online())
			return -1;
		((CFileInformation*)fileInformation)->Set(pathWithDevice, Map(pathWithDevice));
		Post(Win2PDMessages.ReadFileInfo, 1, 0);
		return 0;
	}

	/// <summary>
	/// Lists a directory ("ide0:\dir\*") as CFileInformation2 records, see GetResult.
	/// </summary>
	public int ReadFileDirStart(string pathWithMask)
	{
		return ListStart(pathWithMask, Win2PDMessages.ReadFileDir);
	}

	public int GetDirStart(string pathWithMask)
	{
		return ListStart(pathWithMask, Win2PDMessages.GetDir);
	}

	/// <summary>
	/// Lists a directory as CFileInformation records, see GetResult.
	/// </summary>
	public int GetDirWithFileInformationStart(string pathWithMask)
	{
		return ListStart(pathWithMask, Win2PDMessages.GetDirWithFileInformation);
	}

	public int GetResultCount()
	{
		return results.Count;
	}

	public void* GetResult(int index)
	{
		return results[index].ToPointer();
	}

	public int MakeDirectoryStart(string pathWithDevice)
	{
		string local = Online() ? Map(pathWithDevice) : null;
		bool success = local != null && !File.Exists(local) && !Directory.Exists(local) && Directory.Exists(Path.GetDirectoryName(local));
		if (success)
			Directory.CreateDirectory(local);
		return FileServiceStart(Win2PDMessages.MakeDirectory, success);
	}

	public int RemoveDirectoryStart(string pathWithDevice)
	{
		string local = Online() ? Map(pathWithDevice) : null;
		bool success = local != null && Directory.Exists(local) && !Directory.EnumerateFileSystemEntries(local).Any();
		if (success)
			Directory.Delete(local);
		return FileServiceStart(Win2PDMessages.RemoveDirectory, success);
	}

	public int DeleteFileStart(string pathWithDevice)
	{
		string local = Online() ? Map(pathWithDevice) : null;
		bool success = local != null && File.Exists(local);
		if (success)
			File.Delete(local);
		return FileServiceStart(Win2PDMessages.DeleteFile, success);
	}
	#endregion

	#region controller
	/// <summary>
	/// True while connected to the folder; a folder that went away is a fatal error of the link.
	/// </summary>
	private bool Online()
	{
		if (!connected)
			return false;
		if (Directory.Exists(folder))
			return true;
		connected = false;
		Post(Win2PDMessages.FatalError, 0, 0);
		return false;
	}

	private int FileServiceStart(Win2PDMessages message, bool success)
	{
		if (!connected)
			return -1;
		Post(message, success ? 1 : 0, 0);
		return 0;
	}

	private int ReadTextStart(void* memFile, string name, Win2PDMessages message)
	{
		if (!Online())
			return -1;
		string path = Path.Combine(folder, name);
		bool success = File.Exists(path);
		if (success)
		{
			byte[] content = File.ReadAllBytes(path);
			((CMemFile*)memFile)->Write(content, 0, content.Length);
		}
		Post(message, success ? 1 : 0, 0);
		return 0;
	}

	private int IECProgramStart(string state, Win2PDMessages message)
	{
		if (!Online())
			return -1;
		SetSetting("iec", state);
		Post(message, 1, 0);
		return 0;
	}

	/// <summary>
	/// The controller's IEC application that serves PD-Info's application data: while it runs, a
	/// new command id in its marker area runs the command (1: list of data elements, 2: the data
	/// element given as argument) into ram0:\dc_data.pd, or writes ram0:\dc_error.pd.
	/// </summary>
	private void RunApplication()
	{
		string diagCom = Map("ram0:\\diag_com.pd");
		if (GetSetting("iec") != "running" || !File.Exists(diagCom))
			return;
		XmlDocument document = new XmlDocument();
		document.Load(diagCom);
		uint start = uint.Parse(document.SelectSingleNode("//marker_area_start_address").InnerText);
		// IN: sign of life, command @4, command id @6; IN_OUT @8: argument @20; OUT @24: sign of
		// life, progress, last done command id @36
		int commandId = Marker(start + 6, 2);
		if (commandId == lastCommandId)
			return;
		lastCommandId = commandId;
		int command = Marker(start + 4, 2);
		string source = Path.Combine(folder, "application", command == 1 ? "list.xml" : Marker(start + 20, 4) + ".xml");
		bool done = (command == 1 || command == 2) && File.Exists(source);
		if (done)
			File.Copy(source, Map("ram0:\\dc_data.pd"), true);
		else
			File.WriteAllText(Map("ram0:\\dc_error.pd"), "<x><error>command " + command + " failed</error></x>");
		SetMarker(start + 20, 0);
		SetMarker(start + 36, done ? commandId : -commandId);
		SetMarker(start + 24, Marker(start + 24, 4) + 1);
	}

	private int Marker(uint address, int size)
	{
		int value = 0;
		byte b;
		for (int i = size - 1; i >= 0; i--)
			value = (value << 8) | (markers.TryGetValue(address + (uint)i, out b) ? b : 0);
		return value;
	}

	private void SetMarker(uint address, int value)
	{
		for (int i = 0; i < 4; i++)
			markers[address + (uint)i] = (byte)(value >> (8 * i));
	}

	private int ListStart(string pathWithMask, Win2PDMessages message)
	{
		if (!Online())
			return -1;
		// Both record kinds keep their name at offset 4.
		foreach (IntPtr result in results)
		{
			((CFileInformation2*)result)->Free();
			Module.delete(result.ToPointer());
		}
		results.Clear();
		int cut = pathWithMask.LastIndexOf('\\') + 1;
		string dir = Map(pathWithMask.Substring(0, cut));
		string mask = pathWithMask.Substring(cut);
		bool success = Directory.Exists(dir);
		if (success)
			foreach (string entry in Directory.GetFileSystemEntries(dir, mask == "*.*" ? "*" : mask))
			{
				string name = pathWithMask.Substring(0, cut) + Path.GetFileName(entry);
				if (message == Win2PDMessages.GetDirWithFileInformation)
				{
					CFileInformation* info = (CFileInformation*)Module.@new((uint)sizeof(CFileInformation));
					info->Set(name, entry);
					results.Add(new IntPtr(info));
				}
				else
				{
					CFileInformation2* info = (CFileInformation2*)Module.@new((uint)sizeof(CFileInformation2));
					info->Set(name, entry);
					results.Add(new IntPtr(info));
				}
			}
		Post(message, success ? 1 : 0, 0);
		return 0;
	}

	/// <summary>
	/// The local path of a controller path such as "ide0:\Logs\a.log"; the controller's names are
	/// not case-sensitive.
	/// </summary>
	private string Map(string pathWithDevice)
	{
		int colon = pathWithDevice.IndexOf(':');
		string local = Path.Combine(folder, colon < 0 ? "ide0" : pathWithDevice.Substring(0, colon).ToLower());
		foreach (string part in pathWithDevice.Substring(colon + 1).Split(new char[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string match = Directory.Exists(local) ? Directory.GetFileSystemEntries(local).FirstOrDefault(e => string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase)) : null;
			local = match ?? Path.Combine(local, part);
		}
		return local;
	}

	/// <summary>
	/// Fills each parameter from parameters.txt; an address not in the file is not valid.
	/// </summary>
	private void ReadParameters(PacDriveParameter* parameters, int count)
	{
		Dictionary<uint, string> values = new Dictionary<uint, string>();
		string path = Path.Combine(folder, "parameters.txt");
		if (File.Exists(path))
			foreach (string line in File.ReadAllLines(path))
			{
				int eq = line.IndexOf('=');
				if (eq > 0 && !line.TrimStart().StartsWith("#"))
					values[(uint)ParseInteger(line.Substring(0, eq))] = line.Substring(eq + 1).Trim();
			}
		for (int i = 0; i < count; i++)
		{
			PacDriveParameter* p = parameters + i;
			string value;
			p->timestamp = (uint)Environment.TickCount;
			p->valid = values.TryGetValue(p->logicalAddress, out value) ? 1 : 0;
			if (p->valid != 0)
			{
				byte[] bytes;
				if (value.StartsWith("\""))
					bytes = Encoding.Default.GetBytes(value.Trim('"'));
				else if (value.Contains(".") && !value.StartsWith("0x"))
					bytes = p->size == 4 ? BitConverter.GetBytes(float.Parse(value, CultureInfo.InvariantCulture)) : BitConverter.GetBytes(double.Parse(value, CultureInfo.InvariantCulture));
				else
					bytes = BitConverter.GetBytes(ParseInteger(value));
				Marshal.Copy(bytes, 0, new IntPtr(p->data), Math.Min(bytes.Length, p->size));
			}
		}
	}

	private static long ParseInteger(string text)
	{
		text = text.Trim();
		return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Convert.ToInt64(text.Substring(2), 16) : long.Parse(text, CultureInfo.InvariantCulture);
	}

	private string GetSetting(string key)
	{
		string path = Path.Combine(folder, "controller.ini");
		string line = File.Exists(path) ? File.ReadAllLines(path).FirstOrDefault(l => l.StartsWith(key + "=")) : null;
		return line != null ? line.Substring(key.Length + 1).Trim() : "";
	}

	private void SetSetting(string key, string value)
	{
		string path = Path.Combine(folder, "controller.ini");
		List<string> lines = File.Exists(path) ? File.ReadAllLines(path).Where(l => !l.StartsWith(key + "=")).ToList() : new List<string>();
		lines.Add(key + "=" + value);
		File.WriteAllLines(path, lines);
	}

	/// <summary>
	/// Posts like the native layer; a handle that is gone takes no more messages.
	/// </summary>
	private void Post(Win2PDMessages message, int wParam, int lParam)
	{
		try
		{
			if (xplatPost != null)
				xplatPost.Invoke(null, new object[] { hwnd, Enum.ToObject(xplatMsg, (int)message), new IntPtr(wParam), new IntPtr(lParam) });
			else
				PostMessage(hwnd, (int)message, new IntPtr(wParam), new IntPtr(lParam));
		}
		catch (Exception)
		{
		}
	}
	#endregion
}
