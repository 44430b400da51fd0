/*
 * Property bag listing a controller's signal modes and Ethernet adapter boot modes, and whether
 * its node name can be set.
 */
using System.Collections.Generic;

namespace Evberen.Netmanage.Core.Controller.Defines
{
    public class SupportedControllerFeatures
    {
        #region Properties

        public IList<string> SignalModes { get; set; }

        public IList<string> EthernetAdapterBootModes { get; set; }

        public bool SetNodeName { get; set; }

        #endregion
    }
}
