#region USING_DIRECTIVES

using System;
using Evberen.Netmanage.Core.Converter;

#endregion 

namespace Evberen.Netmanage.Core.Communication.Protocol.ProtocolBuilder
{
    /// <summary>
    /// Realization of edit communication settings packet
    /// </summary>
    public class EditCommunicationBuilder : INetmanageSendBuffer
    {
        #region MEMBERS

        private readonly NetManageSendProtocol netmanageSendProtocol;

        #endregion

        #region CTOR

        /// <summary>
        /// Initializes a new instance of the <see cref="EditCommunicationBuilder"/> class.
        /// </summary>
        /// <param name="protocolVersion">The protocol version.</param>
        /// <param name="macAddress">The mac address.</param>
        /// <param name="user">The username.</param>
        /// <param name="password">The password.</param>
        /// <param name="ipAddress">The ip address.</param>
        /// <param name="ipAddressMode">Determines if ip address should be permanently set or not</param>
        /// <param name="subnetMask">The subnet mask.</param>
        /// <param name="subnetMaskMode">Determines if subnet mask should be permanently set or not</param>
        /// <param name="gateway">The gateway.</param>
        /// <param name="gatewayMode">Determines if gateway should be permanently set or not</param>
        /// <param name="netbios">The netbios name</param>
        /// <param name="netbiosMode">Determines if netbios should be permanently set or not</param>
        /// <param name="bootMode">Activation mode of application auto launch stored in netbootserver.ini of controller</param>
        /// <param name="bootModeMode">Determines if bootMode should be set permanently or through command line</param>
        /// <param name="bootInterfaceName">Name of boot interface</param>
        /// <param name="bootInterfaceNameMode">Determines if bootInterface should be set permanently or through command line</param>
        /// <param name="nodeName">Sercos node name</param>
        /// <param name="nodeNameMode">Determines if node name should be set permanently or through command line</param>
        public EditCommunicationBuilder(int protocolVersion, string macAddress, string user, string password, string ipAddress, int ipAddressMode, string subnetMask, int subnetMaskMode, string gateway, int gatewayMode, string netbios, int netbiosMode, int bootMode, int bootModeMode, string bootInterfaceName, int bootInterfaceNameMode, string nodeName, int nodeNameMode)
        {
            if (macAddress == null)
            {
                throw new ArgumentNullException("macAddress", "'macAddress' cannot be null.");
            }

            if (user == null)
            {
                throw new ArgumentNullException("user", "'user' cannot be null.");
            }

            if (password == null)
            {
                throw new ArgumentNullException("password", "'password' cannot be null.");
            }

            if (ipAddress == null)
            {
                throw new ArgumentNullException("ipAddress", "'ipAddress' cannot be null.");
            }

            if (subnetMask == null)
            {
                throw new ArgumentNullException("subnetMask", "'subnetMask' cannot be null.");
            }

            if (gateway == null)
            {
                throw new ArgumentNullException("gateway", "'gateway' cannot be null.");
            }
            if (netbios == null)
            {
                throw new ArgumentNullException("netbios", "'netbios' cannot be null.");
            }

            if (bootInterfaceName == null)
            {
                throw new ArgumentNullException("bootInterfaceName", "'bootInterfaceName' cannot be null.");
            }

            if (nodeName == null)
            {
                throw new ArgumentNullException("nodeName", "'nodeName' cannot be null.");
            }
            

            // Packet type 1002 is the edit request; signal uses 1001 and refresh uses 1000.
            this.netmanageSendProtocol = new NetManageSendProtocol(macAddress, 1002, protocolVersion);

            // The element order is the wire layout the controller reads, so reordering or
            // inserting an element breaks parsing on the far side. Each value is followed by its
            // mode.
            this.netmanageSendProtocol.AddElement(user);
            this.netmanageSendProtocol.AddElement(password);
            this.netmanageSendProtocol.AddElement(ipAddress);
            // A fixed converting culture keeps the number text independent of the machine's
            // locale.
            this.netmanageSendProtocol.AddElement(ipAddressMode.ToString(NetmanageConvertingCultureInfo.Instance));
            this.netmanageSendProtocol.AddElement(subnetMask);
            this.netmanageSendProtocol.AddElement(subnetMaskMode.ToString(NetmanageConvertingCultureInfo.Instance));
            this.netmanageSendProtocol.AddElement(gateway);
            this.netmanageSendProtocol.AddElement(gatewayMode.ToString(NetmanageConvertingCultureInfo.Instance));
            this.netmanageSendProtocol.AddElement(netbios);
            this.netmanageSendProtocol.AddElement(netbiosMode.ToString(NetmanageConvertingCultureInfo.Instance));
            this.netmanageSendProtocol.AddElement(bootMode.ToString(NetmanageConvertingCultureInfo.Instance));
            this.netmanageSendProtocol.AddElement(bootModeMode.ToString(NetmanageConvertingCultureInfo.Instance));
            this.netmanageSendProtocol.AddElement(bootInterfaceName);
            this.netmanageSendProtocol.AddElement(bootInterfaceNameMode.ToString(NetmanageConvertingCultureInfo.Instance));
            this.netmanageSendProtocol.AddElement(nodeName);
            this.netmanageSendProtocol.AddElement(nodeNameMode.ToString(NetmanageConvertingCultureInfo.Instance));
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
