/*
 * Orders the interface names a controller was received on so that "Ethernet" comes first.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Linq;

using Evberen.Netmanage.Core.Controller;
using Evberen.Netmanage.Core.Controller.Connection;
#endregion

namespace Evberen.Netmanage.Core.Commands
{
    public class PluginRules
    {
        /// <summary>
        /// Names equal to "Ethernet", ignoring case, go to the front, and all other names keep
        /// their order behind them. For example, ["CoDeSys", "ethernet", "Serial"] gives
        /// ["ethernet", "CoDeSys", "Serial"]. Several Ethernet entries end up in reverse order,
        /// because each is inserted at index 0. A controller without connection information gives
        /// an empty array.
        /// </summary>
        public string[] GetPreferedOrderedInterfaceNamesFromController( ControllerData controller )
        {
            if( controller == null )
            {
                throw new ArgumentNullException( "controller", "'controller' cannot be null." );
            }

            IList<string> receivedInterfaceNames = new List<string>();
            if (controller.ConnectionInformation != null)
            {
                foreach (string interfaceName in controller.ConnectionInformation.ReceivedInterfaceNames)
                {
                    if (interfaceName.Equals("Ethernet", StringComparison.OrdinalIgnoreCase))
                    {
                        receivedInterfaceNames.Insert(0, interfaceName);
                    }
                    else
                    {
                        receivedInterfaceNames.Add(interfaceName);
                    }
                }
            }
            return receivedInterfaceNames.ToArray();
        }
    }
}
