// Stand-in for the native gateway structs of the PD-ALI layer (see Module.cs). The byte offsets are
// the ones Evberen.Com.PDALI reads and writes directly.
using System;
using System.Runtime.InteropServices;

public struct _GUID
{
	public uint Data1;
	public ushort Data2;
	public ushort Data3;
	public ulong Data4;
}

public struct HWND__
{
	public int unused;
}

/// <summary>
/// Gateway connection types. The values are the ones Evberen.Com.GatewayParameterTypes reads from
/// the same field: COM_SIO is the local gateway.
/// </summary>
public enum ECommunicationType
{
	COM_TCPIP = 1,
	COM_SIO = 4
}

[StructLayout(LayoutKind.Explicit, Size = 16)]
public struct GatewayParameters
{
	[FieldOffset(0)] public int type;
	[FieldOffset(4)] public int dataSize;
	[FieldOffset(8)] public int data;
	[FieldOffset(12)] public int password;
}

[StructLayout(LayoutKind.Explicit, Size = 264)]
public unsafe struct GatewayDataTcpIp
{
	[FieldOffset(0)] public ushort messagePort;
	[FieldOffset(2)] public ushort servicePort;
	[FieldOffset(4)] public fixed sbyte address[260];
}

/// <summary>
/// Gateway parameters in and out, the user's device table, the current device and the caption;
/// the pointers are 32-bit.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 44)]
public struct DialogParameters
{
	[FieldOffset(0)] public GatewayParameters pgpIn;
	[FieldOffset(16)] public GatewayParameters pgpOut;
	[FieldOffset(32)] public int pdtUser;
	[FieldOffset(36)] public int pddCurrent;
	[FieldOffset(40)] public int caption;
}

/// <summary>
/// The communication parameters of one layer: the dialog parameters and the gateway's table of
/// all device drivers.
/// </summary>
public unsafe struct CCommunicationParameters
{
	public DialogParameters* dialog;
	public DeviceTable* allDevices;

	public static CCommunicationParameters* Create()
	{
		CCommunicationParameters* p = (CCommunicationParameters*)Module.@new((uint)sizeof(CCommunicationParameters));
		p->dialog = (DialogParameters*)Module.@new((uint)sizeof(DialogParameters));
		p->dialog->pdtUser = (int)Module.@new((uint)sizeof(DeviceTable));
		p->allDevices = (DeviceTable*)Module.@new((uint)sizeof(DeviceTable));
		return p;
	}
}
