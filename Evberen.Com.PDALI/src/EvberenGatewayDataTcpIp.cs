/*
 * Wraps a native TCP/IP gateway record of 0x108 (264) bytes. The record holds two 16-bit ports at
 * offsets 0 and 2 and a zero-terminated address buffer of 260 bytes at offset 4, so 2 + 2 + 260 =
 * 264. The wrapper either adopts an existing record or allocates a new one and fills it through
 * its own setters.
 */
using System;
using Evberen.Com.PDALI;


namespace Evberen.Com.PDALI
{
	public class EvberenGatewayDataTcpIp
	{
		public unsafe EvberenGatewayDataTcpIp (GatewayDataTcpIp* pgdtcpip)
		{
			m_pgdtcpip = pgdtcpip;
		}
		public unsafe EvberenGatewayDataTcpIp (string address, ulong messagePort, ulong servicePort)
		{
			m_pgdtcpip = (GatewayDataTcpIp*)Module.@new((uint)Size);
			Address = address;
			MessagePort = messagePort;
			ServicePort = servicePort;
		}
		public unsafe string Address {
			// Copies at most 260 bytes, terminator included, into the fixed buffer at offset 4.
			set { Module.CopyManagedToUnmanagedString( value, (sbyte *)((byte*)m_pgdtcpip + 4), 260 );
			}
			get {
                return Module.CopyUmmanagedToManagedString((sbyte *)((byte*)m_pgdtcpip + 4));
			}
		}
		public unsafe ulong MessagePort {
			// Only the low 16 bits are kept; e.g. 70000 is stored as 70000 - 65536 = 4464, and the
			// getter reads it back unsigned.
			set { *(short *) (m_pgdtcpip + 0) = (short) (uint) value; }
			get {
				return (uint) *(ushort *) (m_pgdtcpip + 0);
			}
		}
		public unsafe ulong ServicePort {
			set { *(short *) ((byte*)m_pgdtcpip + 2) = (short) (uint) value; }
			get {
				return (uint) *(ushort *) ((byte*)m_pgdtcpip + 2);
			}
		}
		public ulong Size {
			get {
				return 0x108;
			}
		}
		public unsafe GatewayDataTcpIp* GetInternalGatewayDataTcpIpData ()
		{
			return m_pgdtcpip;
		}
		public void __dtor()
		{
			GC.SuppressFinalize(this);
		}
		private unsafe GatewayDataTcpIp *m_pgdtcpip;
	}
}
