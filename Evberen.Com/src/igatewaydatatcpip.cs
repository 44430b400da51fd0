/*
 * Describes TCP/IP gateway settings: a settable address string, two settable ulong ports and a
 * read-only Size.
 */
namespace Evberen.Com
{
	using System;
	[System.CLSCompliantAttribute(false)]
	public interface IGatewayDataTcpIp
	{
		string Address
		{
			get;
			set;
		}
		[System.CLSCompliantAttribute(false)]
		ulong MessagePort
		{
			get;
			set;
		}
		[System.CLSCompliantAttribute(false)]
		ulong ServicePort
		{
			get;
			set;
		}
		/// <summary>
		/// Size has only a getter, so callers cannot assign it through this interface.
		/// </summary>
		[System.CLSCompliantAttribute(false)]
		ulong Size
		{
			get;
		}
	}
}
