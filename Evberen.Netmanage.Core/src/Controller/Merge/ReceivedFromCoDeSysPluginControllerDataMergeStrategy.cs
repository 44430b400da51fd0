/*
 * Merges a controller reported by the CoDeSys plugin into the table of known controllers. A
 * matching Ethernet-origin entry receives its CoDeSys addressing, and a matching entry that
 * carries Netmanage information gets its life state reset; in either case the new item itself is
 * not stored. Otherwise the item is added or replaces the entry under its ID. When it carries
 * Netmanage information and a node name, the entry under its node-name key is then removed.
 */
using System.Collections.Generic;
using System.Collections;

namespace Evberen.Netmanage.Core.Controller.Merge
{
    public class ReceivedFromCoDeSysPluginControllerDataMergeStrategy : ControllerDataMergeStrategyBase
    {
        #region Constructors

        public ReceivedFromCoDeSysPluginControllerDataMergeStrategy( ControllerData newControllerData, Hashtable existingControllerData )
            : base( newControllerData, existingControllerData )
        {
        }

        #endregion

        public override void Merge()
        {
            string key = this.newControllerData.ID;
            bool isItemMovedIntoAdapter = false;
            bool isItemMovedOutOfAdapter = false;           
            // Only mode 2 reports are matched against Ethernet-origin entries. The first match by
            // ItemEquals takes the CoDeSys fields, and later matches are not touched.
            if( this.newControllerData.ConnectionInformation.ConnectionMode == 2 )
            {
                foreach( ControllerData existingController in this.existingControllerData.Values )
                {
                    if( existingController.ConnectionInformation.ReceivedInterfaceNames[0] == "Ethernet" )
                    {
                        bool areItemsEqual = this.ItemEquals( this.newControllerData, existingController );
                        if( areItemsEqual == true )
                        {
                            this.CopyCoDeSysConnectionInformation( this.newControllerData, existingController );
                            isItemMovedIntoAdapter = true;
                            break;
                        }
                    }
                }
            }
            // A report without Netmanage information is matched against entries that have it. Only
            // the first match has its life-state fields reset to defaults.
            if( this.newControllerData.ConnectionInformation.HasNetmanageInfo == false )
            {
                foreach( ControllerData existingController in this.existingControllerData.Values )
                {
                    if( existingController.ConnectionInformation.HasNetmanageInfo == true )
                    {
                        bool areItemsEqual = this.ItemEquals( this.newControllerData, existingController );
                        if( areItemsEqual == true )
                        {
                            this.ResetLifeState( existingController );
                            isItemMovedOutOfAdapter = true;
                            break;        
                        } 
                    }
                }
            }
            // The Hashtable indexer returns null for a missing key, so the as-cast gives null and
            // the item is added rather than replaced.
            ControllerData itemExisting = this.existingControllerData[key] as ControllerData;
            if( isItemMovedOutOfAdapter == false && isItemMovedIntoAdapter == false )
            {
                if( itemExisting == null )
                {
                    this.existingControllerData.Add( key, this.newControllerData );
                }
                else
                {
                    this.existingControllerData[key] = this.newControllerData;
                }
            }

            if( this.newControllerData.ConnectionInformation.HasNetmanageInfo == true &&
                string.IsNullOrEmpty(this.newControllerData.ConnectionInformation.NodeName) == false )
            {
                // Builds a key from the connection mode text, no MAC, and the node name. Any entry
                // stored under the resulting ID is removed.
                NetmanageKey itemKey = new NetmanageKey(
                    this.newControllerData.ConnectionInformation.ConnectionMode.ToString(),
                    null,
                    this.newControllerData.ConnectionInformation.NodeName );
                string nodeKey = itemKey.ID;
                if( this.existingControllerData.ContainsKey( nodeKey ) == true )
                {
                    this.existingControllerData.Remove( nodeKey );
                }
            }
        }
    }
}
