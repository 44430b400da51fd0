/*
 * Picks the merge strategy for a newly received controller from the first interface name it
 * arrived on.
 */
using System.Collections;

namespace Evberen.Netmanage.Core.Controller.Merge
{
    public class ControllerDataMergeFactory
    {
        public const string ETHERNET_INTERFACE_NAME = "Ethernet";
        public const string CODESYS_INTERFACE_NAME = "CoDeSys";

        /// <summary>
        /// Uses an exact, case-sensitive match on element 0. "Ethernet" selects the Ethernet
        /// strategy and "CoDeSys" the CoDeSys strategy; any other name falls back to plain
        /// insert-or-replace by ID.
        /// </summary>
        public static IControllerDataMergeStrategy CreateControllerDataMergeStrategy(ControllerData newControllerData, Hashtable existingControllerData)
        {
            if( newControllerData.ConnectionInformation.ReceivedInterfaceNames[0] == ControllerDataMergeFactory.ETHERNET_INTERFACE_NAME )
            {
                return new ReceivedFromEthernetPluginControllerDataMergeStrategy( newControllerData, existingControllerData );
            }
            if( newControllerData.ConnectionInformation.ReceivedInterfaceNames[0] == ControllerDataMergeFactory.CODESYS_INTERFACE_NAME )
            {
                return new ReceivedFromCoDeSysPluginControllerDataMergeStrategy( newControllerData, existingControllerData );
            }
            return new NoPluginInteractionControllerDataMergeStrategy( newControllerData, existingControllerData );
        }
    }
}
