#region USING_DIRECTIVES

using System;
using Evberen.Netmanage.Core.Communication.Protocol;
using Evberen.Netmanage.Core.Converter;

#endregion

namespace Evberen.Netmanage.Core.Communication.Protocol.ProtocolBuilder
{
    /// <summary>
    /// Realization of signal packet
    /// </summary>
    public class SignalBuilder : INetmanageSendBuffer
    {
        #region MEMBERS

        private readonly NetManageSendProtocol netmanageSendProtocol;

        #endregion

        #region CTOR

        /// <summary>
        /// Initializes a new instance of the <see cref="SignalBuilder"/> class.
        /// </summary>
        /// <param name="protocolVersion">The protocol version.</param>
        /// <param name="macAddress">The mac address.</param>
        /// <param name="mode">The mode.</param>
        /// <param name="acceptMode">Determines if given mode variable should be take over</param>
        /// <param name="signalTimeout">The signal timeout.</param>
        public SignalBuilder(int protocolVersion, string macAddress, int mode, bool acceptMode, int signalTimeout)
        {
            // Only the MAC address needs checking; the other arguments are value types.
            if (macAddress == null)
            {
                throw new ArgumentNullException("macAddress", "'macAddress' cannot be null.");
            }

            this.netmanageSendProtocol = new NetManageSendProtocol(macAddress, 1001, protocolVersion);

            var converter = NetmanageConvertingCultureInfo.Instance;

            // When acceptMode is false, "0" is sent whatever mode holds, so the signal-off command
            // does not depend on the mode value it passes.
            this.netmanageSendProtocol.AddElement(acceptMode ? mode.ToString(converter) : "0");
            // The timeout is sent as the second element, after the mode, in the same
            // culture-independent form.
            this.netmanageSendProtocol.AddElement(signalTimeout.ToString(converter));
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
