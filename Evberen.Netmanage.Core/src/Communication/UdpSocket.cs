using System;

namespace Evberen.Netmanage.Core.Communication
{
	/// <summary>
	/// Base of the UDP sockets of the netmanage protocol.
	/// </summary>
	public abstract class UdpSocket : IDisposable
	{
		/// <summary>
		/// The maximum size of an UDP datagram.
		/// </summary>
		public const int UdpMaxSize = 65507;

		protected virtual void Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
