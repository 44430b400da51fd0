/*
 * Groups the settings for a gateway connection: a type selector, a data size, a password and a
 * nested TCP/IP data object, each with get and set.
 */
namespace Evberen.Com
{
	using System;
	[System.CLSCompliantAttribute(false)]
	public interface IGatewayParameters
	{
		GatewayParameterTypes Type
		{
			get;
			set;
		}
		[System.CLSCompliantAttribute(false)]
		ulong DataSize
		{
			get;
			set;
		}
		string Password
		{
			get;
			set;
		}
		[System.CLSCompliantAttribute(false)]
		IGatewayDataTcpIp GatewayDataTcpIpData
		{
			get;
			set;
		}
	}
}
