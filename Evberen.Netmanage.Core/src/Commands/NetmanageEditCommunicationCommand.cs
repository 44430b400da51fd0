#region USING_DIRECTIVES

using System;

using Evberen.Netmanage.Core.ServerPlugin;
using System.Globalization;
using Evberen.Netmanage.Core.Controller;

#endregion

namespace Evberen.Netmanage.Core.Commands
{
    /// <summary>
    /// Execute the edit of the communication configuration settings
    /// </summary>
    [Serializable]
    public class NetmanageEditCommunicationCommand : INetmanageCommand
    {
        #region MEMBERS

        /// <summary>
        /// The key under which the command looks its controller up in the archive when it runs; it
        /// must match the key the archive used when the controller was stored.
        /// </summary>
        private readonly string controllerId;

        private readonly string macAddress;
        private readonly string user;
        private readonly string password;
        private readonly string ipAddress;
        private readonly int ipAddressMode;
        private readonly string subnetMask;
        private readonly int subnetMaskMode;
        private readonly string gateway;
        private readonly int gatewayMode;
        private readonly string netbios;
        private readonly int netbiosMode;
        private readonly int bootMode;
        private readonly int bootModeMode;
        private readonly string bootInterfaceName;
        private readonly int bootInterfaceNameMode;
        private readonly string nodeName;
        private readonly int nodeNameMode;

        #endregion

        #region CTOR

        /// <summary>
        /// Initializes a new instance of the <see cref="NetmanageEditCommunicationCommand"/> class.
        /// </summary>
        /// <param name="macAddress">Mac address</param>
        /// <param name="user">Username</param>
        /// <param name="ipAddress">IP address</param>
        /// <param name="ipAddressMode">Determines if ip address should be set permanently or not</param>
        /// <param name="subnetMask">Subnetmask</param>
        /// <param name="subnetMaskMode">Determines if subnet mask should be set permanently or not</param>
        /// <param name="gateway">Gateway</param>
        /// <param name="gatewayMode">Determines if gateway should be set permanently or not</param>
        /// <param name="netbios">NETBIOS name</param>
        /// <param name="netbiosMode">Determines if netbios should be set permanently or not</param>
        /// <param name="bootMode">Activation mode of application auto launch stored in netbootserver.ini of controller</param>
        /// <param name="bootModeMode">Determines if bootMode should be set permanently or through command line</param>
        /// <param name="bootInterfaceName">Name of boot interface</param>
        /// <param name="bootInterfaceNameMode">Determines if bootInterface should be set permanently or through command line</param>
        /// <param name="nodeName">Sercos node name</param>
        /// <param name="nodeNameMode">Determines if node name should be set permanently or through command line</param>
        /// <param name="password">Password</param>
        /// <param name="controllerId">The controller id</param>
        public NetmanageEditCommunicationCommand(string controllerId, string macAddress, string user, string password, string ipAddress, int ipAddressMode, string subnetMask, int subnetMaskMode, string gateway, int gatewayMode, string netbios, int netbiosMode, int bootMode, int bootModeMode, string bootInterfaceName, int bootInterfaceNameMode, string nodeName, int nodeNameMode)
        {
            // User and password are refused when empty, but netbios and bootInterfaceName only
            // when null, so an empty string there is passed on to the plugin.
            if (string.IsNullOrEmpty(user))
            {
                throw new ArgumentNullException("user", "'user' cannot be null or empty.");
            }
            if (string.IsNullOrEmpty(password))
            {
                throw new ArgumentNullException("password", "'password' cannot be null or empty.");
            }
            
            if (string.IsNullOrEmpty(controllerId))
            {
                throw new ArgumentNullException("controllerId", "'controllerId' cannot be null or empty.");
            }
            // These checks throw ArgumentException without a parameter name, unlike the checks
            // above, so callers that catch ArgumentNullException will not see them.
            if (string.IsNullOrEmpty(macAddress))
            {
                throw new ArgumentException("'macAddress' may not be 'null' or empty.");
            }
            if (string.IsNullOrEmpty(ipAddress))
            {
                throw new ArgumentException("'ipAddress' may not be 'null' or empty.");
            }
            if (string.IsNullOrEmpty(subnetMask))
            {
                throw new ArgumentException("'subnetMask' may not be 'null' or empty.");
            }
            if (string.IsNullOrEmpty(gateway))
            {
                throw new ArgumentException("'gateway' may not be 'null' or empty.");
            }
            // nodeName is not checked here; the packet builder rejects null, so a null node name
            // fails only once the command executes.
            if (netbios == null)
            {
                throw new ArgumentNullException("netbios", "'netbios' cannot be null.");
            }
            if (bootInterfaceName == null)
            {
                throw new ArgumentNullException("bootInterfaceName", "'bootInterfaceName' cannot be null.");
            }

            

            // Every value is stored as given and passed on in Execute without further checks; each
            // mode number travels alongside its value.
            this.controllerId = controllerId;
            this.macAddress = macAddress;
            this.user = user;
            this.password = password;
            this.ipAddress = ipAddress;
            this.ipAddressMode = ipAddressMode;
            this.subnetMask = subnetMask;
            this.subnetMaskMode = subnetMaskMode;
            this.gateway = gateway;
            this.gatewayMode = gatewayMode;
            this.netbios = netbios;
            this.netbiosMode = netbiosMode;
            this.bootMode = bootMode;
            this.bootModeMode = bootModeMode;
            this.bootInterfaceName = bootInterfaceName;
            this.bootInterfaceNameMode = bootInterfaceNameMode;
            this.nodeName = nodeName;
            this.nodeNameMode = nodeNameMode;
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public void Execute()
        {
            // The lookup happens at execution time, not at construction, so the controller must
            // already be in the archive when Execute runs.
            ControllerData controller = NetmangeCommandSingletons.CoreEntry.ControllersDataArchive.GetControllerData(controllerId);
            if (controller == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentUICulture, "Could not find controller with ID '{0}'", controllerId));
            }

            // Only the first interface the controller was received on is used; an empty
            // ReceivedInterfaceNames list throws here, not as the ArgumentException above.
            Execute(controller, controller.ConnectionInformation.ReceivedInterfaceNames[0]);
        }

        private void Execute(ControllerData controller, string interfaceName)
        {
            // The plugin is looked up by interface name; the call that follows uses the result
            // without a null check.
            INetmanageServerPluginConstraints serverPlugin = NetmanageServerPluginManager.Instance.GetPluginByName(interfaceName);
            // The argument order must match the plugin's EditCommunication signature, because
            // several neighbouring parameters share a type and a swap would still compile.
            serverPlugin.EditCommunication(controller.ConnectionInformation, this.macAddress, this.user, this.password, this.ipAddress, this.ipAddressMode, this.subnetMask, this.subnetMaskMode, this.gateway, this.gatewayMode, this.netbios, this.netbiosMode, this.bootMode, this.bootModeMode, this.bootInterfaceName, this.bootInterfaceNameMode, this.nodeName, this.nodeNameMode);
        }

        #endregion
    }
}
