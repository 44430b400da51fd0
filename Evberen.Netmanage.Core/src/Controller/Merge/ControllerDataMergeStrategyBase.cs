/*
 * Shared base for the strategies that fold a newly received controller into the table of known
 * controllers keyed by ID. It holds the new item and the table. Subclasses combine its helpers in
 * Merge: resetting life-state fields to the values of a default ControllerData, deciding whether
 * two items describe the same device, and copying CoDeSys addressing fields from one item to
 * another.
 */
using System;
using System.Collections;

namespace Evberen.Netmanage.Core.Controller.Merge
{
    public abstract class ControllerDataMergeStrategyBase : IControllerDataMergeStrategy
    {
        #region Fields

        protected readonly ControllerData newControllerData;
        /// <summary>
        /// Table owned by the caller; Merge changes it in place.
        /// </summary>
        protected readonly Hashtable existingControllerData;

        /// <summary>
        /// Source of the default life-state values, built with argument 0.
        /// </summary>
        protected readonly ControllerData DEFAULT_CONTROLLER_DATA = new ControllerData(0);
        #endregion

        public ControllerDataMergeStrategyBase(ControllerData newControllerData, Hashtable existingControllerData)
        {
            if( newControllerData == null )
            {
                throw new ArgumentNullException( "newControllerData", "'newControllerData' cannot be null." );
            }
            if( existingControllerData == null )
            {
                throw new ArgumentNullException( "existingControllerData", "'existingControllerData' cannot be null." );
            }

            this.newControllerData = newControllerData;
            this.existingControllerData = existingControllerData;       
        }

        public abstract void Merge();

        /// <summary>
        /// Copies four fields from the default instance: ControllerLifeState, DeleteTime,
        /// MarkDeletableTime and CheckLifeState. All other fields stay as they are.
        /// </summary>
        protected void ResetLifeState( ControllerData controller )
        {
            if( controller == null )
            {
                throw new ArgumentNullException( "controller", "'controller' cannot be null." );
            }

            controller.ControllerLifeState = DEFAULT_CONTROLLER_DATA.ControllerLifeState;
            controller.DeleteTime = DEFAULT_CONTROLLER_DATA.DeleteTime;
            controller.MarkDeletableTime = DEFAULT_CONTROLLER_DATA.MarkDeletableTime;
            controller.CheckLifeState = DEFAULT_CONTROLLER_DATA.CheckLifeState;
        }

        /// <summary>
        /// The MAC address is checked first: both non-null and equal ignoring case means the same
        /// device. Different MACs do not rule out a match, because node names are then compared
        /// case-sensitively, and only when the new name is non-empty and the existing one is
        /// non-null. For example, if either MAC is null, "PLC1" matches "PLC1" but not "plc1".
        /// </summary>
        protected bool ItemEquals(ControllerData newControllerData, ControllerData existingControllerData)
        {
            bool compareMacAddress =
                ( existingControllerData.ConnectionInformation.MacAddress != null )
                && ( newControllerData.ConnectionInformation.MacAddress != null )
                && existingControllerData.ConnectionInformation.MacAddress.Equals(newControllerData.ConnectionInformation.MacAddress, StringComparison.OrdinalIgnoreCase );
            if( compareMacAddress == true )
            {
                return true;
            }

            bool compareNodeNames =
                ( string.IsNullOrEmpty(newControllerData.ConnectionInformation.NodeName) == false )
                && ( existingControllerData.ConnectionInformation.NodeName != null )
                && newControllerData.ConnectionInformation.NodeName.Equals( existingControllerData.ConnectionInformation.NodeName );
            if( compareNodeNames == true )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies only CoDeSysAddress, CoDeSysTypeName and the three CoDeSysTargetIdent values. The
        /// destination's MAC address, IP address, node name and flags stay as they were. Both items
        /// and their connection information must be non-null.
        /// </summary>
        protected void CopyCoDeSysConnectionInformation( ControllerData sourceControllerData, ControllerData destinationControllerData )
        {
            if( sourceControllerData == null )
            {
                throw new ArgumentNullException( "sourceControllerData", "'sourceControllerData' cannot be null." );
            }
            if( destinationControllerData == null )
            {
                throw new ArgumentNullException( "destinationControllerData", "'destinationControllerData' cannot be null." );
            }
            if( sourceControllerData.ConnectionInformation == null )
            {
                throw new ArgumentNullException( "sourceControllerData.ConnectionInformation", "'sourceControllerData.ConnectionInformation' cannot be null." );
            }
            if( destinationControllerData.ConnectionInformation == null )
            {
                throw new ArgumentNullException( "destinationControllerData.ConnectionInformation", "'destinationControllerData.ConnectionInformation' cannot be null." );
            }

            destinationControllerData.ConnectionInformation.CoDeSysAddress = sourceControllerData.ConnectionInformation.CoDeSysAddress;
            destinationControllerData.ConnectionInformation.CoDeSysTypeName = sourceControllerData.ConnectionInformation.CoDeSysTypeName;

            destinationControllerData.ConnectionInformation.CoDeSysTargetIdentId = sourceControllerData.ConnectionInformation.CoDeSysTargetIdentId;
            destinationControllerData.ConnectionInformation.CoDeSysTargetIdentType = sourceControllerData.ConnectionInformation.CoDeSysTargetIdentType;
            destinationControllerData.ConnectionInformation.CoDeSysTargetIdentVersion = sourceControllerData.ConnectionInformation.CoDeSysTargetIdentVersion;
        }
    }
}
