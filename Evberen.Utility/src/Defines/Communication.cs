/*
 * Supplies fixed network defaults as static strings: two IP addresses, a subnet mask and a
 * gateway.
 */
namespace Evberen.Utility.Defines
{
	public class Communication
	{
		public static string DefaultIpAddress
		{
			get{ return "203.0.113.100"; }
		}

		public static string ModemIpAddress
		{
			get{ return "203.0.113.200"; }
		}

		public static string DefaultSubnetMask
		{
			get { return "255.255.0.0"; }
		}

		public static string DefaultGateway
		{
			get { return "0.0.0.0"; }
		}
	}
}
