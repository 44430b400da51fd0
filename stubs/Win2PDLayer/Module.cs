// Stand-in for the native side of the PD-ALI layer (Win2PD layer 3, gateway client, C runtime) that
// Evberen.Com.PDALI calls directly. It simulates the gateway and one controller from a folder: see
// CWin2PDLayer3.cs. Global namespace, as the native types of the mixed-mode original.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

/// <summary>
/// The native module: heap, C string helpers, the gateway client and the flat entry points of the
/// native structs. The heap lies below 2 GB, as in the 32-bit layer, because Evberen.Com.PDALI keeps
/// native pointers in 32-bit fields.
/// </summary>
public static unsafe class Module
{
	public static readonly Guid SerialDevice = new Guid("{2f73fe51-c191-11d2-9a96-006008e7de53}");
	public static readonly Guid TcpIpDevice = new Guid("{557de2f1-b3d3-11d2-81d9-006008e7de53}");

	private const int HeapSize = 64 << 20;
	private static byte* heapTop;
	private static byte* heapEnd;
	private static readonly Dictionary<uint, Stack<IntPtr>> freeBlocks = new Dictionary<uint, Stack<IntPtr>>();

	[DllImport("libc")]
	private static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

	#region heap and C runtime
	public static int __crt_dll_initialize()
	{
		return 1;
	}

	public static int __crt_dll_terminate()
	{
		return 1;
	}

	/// <summary>
	/// Zeroed blocks of 16-byte steps; a freed block is reused for the next block of its size.
	/// </summary>
	public static void* @new(uint size)
	{
		uint rounded = (size + 15) & ~15u;
		byte* p;
		lock (freeBlocks)
		{
			Stack<IntPtr> blocks;
			if (freeBlocks.TryGetValue(rounded, out blocks) && blocks.Count > 0)
				p = (byte*)blocks.Pop();
			else
			{
				if (heapTop == null)
				{
					// PROT_READ|PROT_WRITE, MAP_PRIVATE|MAP_ANONYMOUS|MAP_32BIT|MAP_NORESERVE
					heapTop = (byte*)mmap(IntPtr.Zero, (UIntPtr)HeapSize, 3, 0x4062, -1, IntPtr.Zero);
					if ((long)heapTop == -1)
						throw new OutOfMemoryException("native heap");
					heapEnd = heapTop + HeapSize;
				}
				if (heapTop + rounded + 16 > heapEnd)
					throw new OutOfMemoryException("native heap");
				*(uint*)heapTop = rounded;
				p = heapTop + 16;
				heapTop += rounded + 16;
			}
		}
		for (uint i = 0; i < rounded; i++)
			p[i] = 0;
		return p;
	}

	public static void delete(void* p)
	{
		if (p == null)
			return;
		uint size = *(uint*)((byte*)p - 16);
		lock (freeBlocks)
		{
			if (!freeBlocks.ContainsKey(size))
				freeBlocks[size] = new Stack<IntPtr>();
			freeBlocks[size].Push((IntPtr)p);
		}
	}

	public static void* New(int size)
	{
		return @new((uint)size);
	}

	public static void Delete(void* p)
	{
		delete(p);
	}

	/// <summary>
	/// Copies at most size-1 characters and always terminates.
	/// </summary>
	public static void CopyManagedToUnmanagedString(string s, sbyte* target, int size)
	{
		int n = Math.Min(s.Length, size - 1);
		for (int i = 0; i < n; i++)
			target[i] = (sbyte)s[i];
		target[n] = 0;
	}

	public static string CopyUmmanagedToManagedString(sbyte* s)
	{
		return s == null ? null : new string(s);
	}

	public static sbyte* NewString(string s)
	{
		if (s == null)
			return null;
		sbyte* p = (sbyte*)@new((uint)s.Length + 1);
		CopyManagedToUnmanagedString(s, p, s.Length + 1);
		return p;
	}

	public static double CSharp_atof(sbyte* s)
	{
		double d;
		double.TryParse(new string(s).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
		return d;
	}

	public static int CSharp_atoi(sbyte* s)
	{
		return (int)(long)CSharp_atof(s);
	}

	public static int CSharp_atol(sbyte* s)
	{
		return CSharp_atoi(s);
	}
	#endregion

	#region parameters
	public static int Parameter_GetInternalDataType(Parameter* p)
	{
		return p->type;
	}

	public static sbyte* Parameter_GetStringValue(Parameter* p)
	{
		return p->type == EvbeRenParameterTypes.EvberenPT_STRING ? ((ParameterSimple*)p)->psz : null;
	}

	public static void Parameter_SetStringValue(Parameter* p, sbyte* s)
	{
		ParameterSimple* ps = (ParameterSimple*)p;
		delete(ps->psz);
		ps->psz = NewString(CopyUmmanagedToManagedString(s));
	}
	#endregion

	#region gateway client
	/// <summary>
	/// The local gateway and a remote one with its TCP/IP data are always reached.
	/// </summary>
	public static int GClientConnectGatewayEx(GatewayParameters* pgp)
	{
		bool remote = pgp->type == (int)ECommunicationType.COM_TCPIP && pgp->data != 0;
		return remote || pgp->type == (int)ECommunicationType.COM_SIO ? 1 : 0;
	}

	public static int GClientDisconnectGateway()
	{
		return 1;
	}

	/// <summary>
	/// Fills the table with the gateway's two device drivers, serial (RS232) and TCP/IP.
	/// </summary>
	public static int GClientGetDeviceTable(DeviceTable* pdt)
	{
		DeviceDescription* serial = DeviceDescription.Create(SerialDevice, "Serial (RS232)");
		serial->AddParameter(ParameterDesc.Create(1000, "Port", ParameterEnum.Create(0, "COM1", "COM2", "COM3", "COM4", "COM5", "COM6", "COM7", "COM8")));
		ParameterEnum* baudrate = ParameterEnum.Create(38400);
		foreach (int rate in new int[] { 4800, 9600, 19200, 38400, 57600, 115200 })
			baudrate->Add(rate, rate.ToString());
		serial->AddParameter(ParameterDesc.Create(1001, "Baudrate", (Parameter*)baudrate));
		serial->AddParameter(ParameterDesc.Create(1002, "Parity", ParameterEnum.Create(0, "No", "Even", "Odd")));
		serial->AddParameter(ParameterDesc.Create(1003, "Stop bits", ParameterEnum.Create(0, "1", "1.5", "2")));
		serial->AddParameter(ParameterDesc.Create(100, "Motorola byteorder", ParameterEnum.Create(0, "No", "Yes")));
		pdt->Add(serial);

		DeviceDescription* tcpip = DeviceDescription.Create(TcpIpDevice, "Tcp/Ip");
		ParameterSimple* address = ParameterSimple.Create(EvbeRenParameterTypes.EvberenPT_STRING);
		address->psz = NewString("localhost");
		tcpip->AddParameter(ParameterDesc.Create(1001, "Address", (Parameter*)address));
		ParameterSimple* port = ParameterSimple.Create(EvbeRenParameterTypes.EvberenPT_UDINT);
		port->usdw = 1200;
		tcpip->AddParameter(ParameterDesc.Create(1000, "Port", (Parameter*)port));
		tcpip->AddParameter(ParameterDesc.Create(100, "Motorola byteorder", ParameterEnum.Create(0, "No", "Yes")));
		pdt->Add(tcpip);
		return 1;
	}
	#endregion

	#region device table entry points
	public static uint xg(DeviceTable* pdt, DeviceDescription* pdd)
	{
		return pdt->Add(pdd);
	}

	public static void xh(DeviceTable* pdt, uint index)
	{
		pdt->RemoveAt(index);
	}

	public static void xh(DeviceTable* pdt, DeviceDescription* pdd)
	{
		pdt->RemoveAt(pdt->IndexOf(pdd));
	}

	public static uint xi(DeviceTable* pdt)
	{
		return DeviceTable.Capacity;
	}

	public static uint xj(DeviceTable* pdt)
	{
		return (uint)pdt->count;
	}

	public static DeviceDescription* xk(DeviceTable* pdt, sbyte* name, sbyte* project, sbyte* instance)
	{
		return pdt->Get(pdt->Find(null, name, project, instance));
	}

	public static DeviceDescription* xk(DeviceTable* pdt, _GUID* guid, sbyte* project, sbyte* instance)
	{
		return pdt->Get(pdt->Find(guid, null, project, instance));
	}

	public static DeviceDescription* xk(DeviceTable* pdt, uint index)
	{
		return pdt->Get(index);
	}

	public static uint xl(DeviceTable* pdt, DeviceDescription* pdd)
	{
		return pdt->IndexOf(pdd);
	}

	public static uint xl(DeviceTable* pdt, sbyte* name, sbyte* project, sbyte* instance)
	{
		return pdt->Find(null, name, project, instance);
	}

	public static uint xl(DeviceTable* pdt, _GUID* guid, sbyte* project, sbyte* instance)
	{
		return pdt->Find(guid, null, project, instance);
	}

	public static uint xm(DeviceTable* pdt, DeviceDescription* pdd)
	{
		return pdt->Find(pdd->HasGUID() ? pdd->GetGUID() : null, pdd->name, pdd->projectName, pdd->instanceName);
	}
	#endregion

	#region parameter entry points (PacDriveParameter)
	public static int xs(PacDriveParameter* p)
	{
		return p->size;
	}

	public static void xt(PacDriveParameter* p, int size)
	{
		p->Init(p->logicalAddress, size);
	}

	public static int xu(PacDriveParameter* p)
	{
		return (int)p->logicalAddress;
	}

	public static void xv(PacDriveParameter* target, PacDriveParameter* source)
	{
		target->valid = source->valid;
		target->timestamp = source->timestamp;
		Buffer.MemoryCopy(source->data, target->data, target->size, target->size);
	}

	public static void xw(PacDriveParameter* p)
	{
		p->Init(p->logicalAddress, p->size);
	}

	public static bool xx(PacDriveParameter* p)
	{
		return p->valid != 0;
	}

	public static uint xy(PacDriveParameter* p)
	{
		return p->timestamp;
	}

	public static bool xz(PacDriveParameter* p)
	{
		return p->data[0] != 0;
	}

	public static ushort ya(PacDriveParameter* p)
	{
		return *(ushort*)p->data;
	}

	public static uint yb(PacDriveParameter* p)
	{
		return *(uint*)p->data;
	}

	public static ushort yc(PacDriveParameter* p)
	{
		return p->data[0];
	}

	public static ushort yd(PacDriveParameter* p)
	{
		return *(ushort*)p->data;
	}

	public static uint ye(PacDriveParameter* p)
	{
		return *(uint*)p->data;
	}

	public static sbyte yf(PacDriveParameter* p)
	{
		return *(sbyte*)p->data;
	}

	public static short yg(PacDriveParameter* p)
	{
		return *(short*)p->data;
	}

	public static int yh(PacDriveParameter* p)
	{
		return *(int*)p->data;
	}

	public static float yi(PacDriveParameter* p)
	{
		return *(float*)p->data;
	}

	public static double yj(PacDriveParameter* p)
	{
		return *(double*)p->data;
	}

	public static int yk(PacDriveParameter* p)
	{
		return *(int*)p->data;
	}

	/// <summary>
	/// The data length of all parameters of the array.
	/// </summary>
	public static uint zr(PacDriveParameterArray* pa)
	{
		uint length = 0;
		for (int i = 0; i < pa->count; i++)
			length += (uint)pa->items[i].size;
		return length;
	}
	#endregion

	#region file information and communication parameters entry points
	public static void ym(CFileInformation* target, CFileInformation* source)
	{
		target->CopyFrom(source);
	}

	public static void yo(CFileInformation2* target, CFileInformation2* source)
	{
		target->CopyFrom(source);
	}

	public static DeviceTable* yq(CCommunicationParameters* pcp)
	{
		return pcp->allDevices;
	}

	public static DialogParameters* yr(CCommunicationParameters* pcp)
	{
		return pcp->dialog;
	}

	/// <summary>
	/// The gateway's communication parameters dialog; 0 when the user confirmed it.
	/// </summary>
	public static long ys(CCommunicationParameters* pcp, HWND__* parent)
	{
		return GatewayDialog.Show(pcp, new IntPtr(parent)) ? 0 : 1;
	}
	#endregion
}
