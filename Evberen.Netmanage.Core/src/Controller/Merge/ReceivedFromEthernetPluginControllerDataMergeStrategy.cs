/*
 * Merges a controller reported by the Ethernet plugin. It first finds CoDeSys-origin entries that
 * are not locked to the cache, are in mode 2, have no Netmanage information, and match the new
 * node name ignoring case. It removes all of them and, when exactly one matched, takes over its
 * CoDeSys address and type name. It then stores the new item under its ID and keeps the CoDeSys
 * fields of any entry already there.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Evberen.Netmanage.Core.Controller.Merge
{
    public class ReceivedFromEthernetPluginControllerDataMergeStrategy : ControllerDataMergeStrategyBase 
    {
        #region Fields

        /// <summary>
        /// Rebuilt by each Merge. It is filled during the scan and the entries are removed
        /// afterwards, because a Hashtable cannot be changed while its Values are being enumerated.
        /// </summary>
        private List<ControllerData> itemsToRemove;
        #endregion

        public ReceivedFromEthernetPluginControllerDataMergeStrategy( ControllerData newControllerData, Hashtable existingControllerData ) 
            : base( newControllerData, existingControllerData )
        {
        }

        public override void Merge()
        {
            this.itemsToRemove = new List<ControllerData>();
            string key = this.newControllerData.ID;
            foreach( ControllerData existingController in this.existingControllerData.Values )
            {
                bool hasToCheckItem =
                    ( existingController.ConnectionInformation.LockedToCache == false ) &&
                    ( existingController.ConnectionInformation.ReceivedInterfaceNames[0] == "CoDeSys" ) &&
                    ( existingController.ConnectionInformation.HasNetmanageInfo == false ) &&
                    ( existingController.ConnectionInformation.ConnectionMode == 2 ) &&
                    ( existingController.ConnectionInformation.NodeName != null ) &&
                    ( this.newControllerData.ConnectionInformation.NodeName != null ) &&
                    this.newControllerData.ConnectionInformation.NodeName.Equals(
                        existingController.ConnectionInformation.NodeName, StringComparison.OrdinalIgnoreCase );
                if( hasToCheckItem == true )
                {
                    this.itemsToRemove.Add( existingController );
                }
            }

            // With two or more candidates the source is ambiguous, so no fields are copied,
            // although every candidate is still removed.
            if( this.itemsToRemove.Count == 1 )
            {
                ControllerData controllerDataToRemove = this.itemsToRemove[0];
                this.newControllerData.ConnectionInformation.CoDeSysAddress = controllerDataToRemove.ConnectionInformation.CoDeSysAddress;
                this.newControllerData.ConnectionInformation.CoDeSysTypeName = controllerDataToRemove.ConnectionInformation.CoDeSysTypeName;
            }
            foreach( ControllerData itemToRemove in this.itemsToRemove)
            {
                this.existingControllerData.Remove( itemToRemove.ID );
            }

            // When an entry with the same ID exists, its CoDeSys fields overwrite those just taken
            // from a removed candidate, because this copy runs later.
            ControllerData itemExisting = this.existingControllerData[key] as ControllerData;
            if( itemExisting != null )
            {
                this.CopyCoDeSysConnectionInformation( itemExisting, this.newControllerData );
                this.existingControllerData[key] = this.newControllerData;
            }
            else
            {
                this.existingControllerData.Add( key, this.newControllerData );
            }
        }
    }
}
