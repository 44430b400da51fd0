#region USING_DIRECTIVES

using Evberen.Netmanage.Core.Communication.Protocol;

#endregion

namespace Evberen.Netmanage.Core.Communication.Protocol.ProtocolBuilder
{
    /// <summary>
    /// Realization of refresh communication packet (broadcast)
    /// </summary>
	public class RefreshCommunicationBuilder : INetmanageSendBuffer
	{
		#region MEMBERS

        private readonly NetManageSendProtocol netmanageSendProtocol;

		#endregion
        
        #region CTOR

        /// <summary>
        /// Initializes a new instance of the <see cref="RefreshCommunicationBuilder"/> class.
        /// </summary>
        /// <param name="protocolVersion">The protocol version.</param>
        public RefreshCommunicationBuilder(int protocolVersion)
		{
			// The all-ones MAC address addresses every controller, so one refresh request reaches
			// every device on the segment.
			this.netmanageSendProtocol = new NetManageSendProtocol("FF:FF:FF:FF:FF:FF", 1000, protocolVersion);
		}

		#endregion

        #region METHODS
		
        /// <summary>
        /// Creates the send buffer.
        /// </summary>
        /// <returns>Returns the buffer to send</returns>
        public byte[] CreateSendBuffer()
		{
			return netmanageSendProtocol.CreateSendBuffer();
		}

        #endregion
	}
}
