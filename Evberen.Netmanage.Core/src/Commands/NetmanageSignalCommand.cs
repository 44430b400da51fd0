/*
 * Carries a request to switch a controller's signal output on or off, and performs it through the
 * server plugin of the controller's interface. The constructor only stores the id, MAC address,
 * mode and accept flag. Execute resolves the controller by id from the shared data archive, takes
 * the first received interface name, fetches the plugin registered under that name and forwards
 * the stored values to its Signal method.
 */
#region USING_DIRECTIVES

using System;

using Evberen.Netmanage.Core.ServerPlugin;
using System.Globalization;
using Evberen.Netmanage.Core.Controller;

#endregion

namespace Evberen.Netmanage.Core.Commands
{
    /// <summary>
    /// Execute the signal output
    /// </summary>
    [Serializable]
    public class NetmanageSignalCommand : INetmanageCommand
    {
        #region MEMBERS

        private readonly string controllerId;
        private readonly string macAddress;

        private readonly int signalMode;
        private readonly bool acceptMode;

        #endregion

        #region CTOR

        /// <summary>
        /// Initializes a new instance of the <see cref="NetmanageSignalCommand"/> class.
        /// </summary>
        /// <param name="signalMode">The signal mode.</param>
        /// <param name="acceptMode">Determines if signal mode should be accepted or not</param>
        /// <param name="macAddress">The mac address.</param>
        /// <param name="controllerId">The controller id</param>
        public NetmanageSignalCommand(string controllerId, string macAddress, int signalMode, bool acceptMode)
        {
            // Only null is rejected here; empty strings pass.
            if (controllerId == null)
            {
                throw new ArgumentNullException("controllerId", "'controllerId' cannot be null.");
            }
            if (macAddress == null)
            {
                throw new ArgumentNullException("macAddress", "'macAddress' cannot be null.");
            }

            this.controllerId = controllerId;
            this.macAddress = macAddress;

            this.signalMode = signalMode;
            this.acceptMode = acceptMode;
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public void Execute()
        {
            // An id that is not in the archive throws an ArgumentException naming that id.
            ControllerData controller = NetmangeCommandSingletons.CoreEntry.ControllersDataArchive.GetControllerData(controllerId);
            if (controller == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentUICulture, "Could not find controller with ID '{0}'", controllerId));
            }

            // Only the first received interface name is used to choose the plugin.
            Execute(controller, controller.ConnectionInformation.ReceivedInterfaceNames[0]);
        }

        private void Execute(ControllerData controller, string interfaceName)
        {

            // The plugin chosen by name receives the controller's connection information together
            // with the stored MAC address, mode and accept flag.
            INetmanageServerPluginConstraints serverPlugin = NetmanageServerPluginManager.Instance.GetPluginByName(interfaceName);
            serverPlugin.Signal(controller.ConnectionInformation, this.macAddress, this.signalMode, this.acceptMode);
        }

        #endregion
    }
}
