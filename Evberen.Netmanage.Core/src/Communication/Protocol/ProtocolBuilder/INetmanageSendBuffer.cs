namespace Evberen.Netmanage.Core.Communication.Protocol.ProtocolBuilder
{
	/// <summary>
	/// Implementers produce the raw bytes to transmit.
	/// </summary>
	public interface INetmanageSendBuffer
	{
		/// <summary>
		/// Creates the send buffer.
		/// </summary>
		/// <returns>The created send buffer.</returns>
		byte[] CreateSendBuffer();
	}
}
