using System;

namespace Evberen.Netmanage.Core.Communication
{
	/// <summary>
	/// Checks whether a controller answers ICMP echo requests.
	/// </summary>
	public sealed class Ping
	{
		private const int Timeout = 1000;

		private Ping()
		{
		}

		/// <summary>
		/// Pings the address up to count times.
		/// </summary>
		/// <returns>True as soon as one echo request is answered.</returns>
		public static bool PingTest(string ipAddress, int count)
		{
			using (System.Net.NetworkInformation.Ping ping = new System.Net.NetworkInformation.Ping())
			{
				for (int i = 0; i < count; i++)
				{
					try
					{
						if (ping.Send(ipAddress, Timeout).Status == System.Net.NetworkInformation.IPStatus.Success)
						{
							return true;
						}
					}
					catch (Exception)
					{
						return false;
					}
				}
			}
			return false;
		}
	}
}
