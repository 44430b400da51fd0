/*
 * Fallback strategy that stores the new controller under its ID and replaces any entry already
 * there.
 */
using System.Collections;

namespace Evberen.Netmanage.Core.Controller.Merge
{
    public class NoPluginInteractionControllerDataMergeStrategy : ControllerDataMergeStrategyBase
    {
        public NoPluginInteractionControllerDataMergeStrategy( ControllerData newControllerData, Hashtable existingControllerData )
            : base( newControllerData, existingControllerData )
        {
        }

        public override void Merge()
        {
            string key = this.newControllerData.ID;
            if(this.existingControllerData.ContainsKey(key))
            {
                this.existingControllerData[key] = this.newControllerData;
            }
            else
            {
                this.existingControllerData.Add( key, this.newControllerData );
            }
        }
    }
}
