/*
 * Command that renames a controller's node through the CoDeSys server plugin. Execute looks up the
 * stored ID in the shared archive, then passes that controller's connection information and the
 * new name to the plugin registered as "CoDeSys".
 */
using System;

using Evberen.Netmanage.Core.Controller;
using Evberen.Netmanage.Core.ServerPlugin;

using System.Globalization;

namespace Evberen.Netmanage.Core.Commands
{
    [Serializable]
    public class NetmanageSetNodeNameCommand : INetmanageCommand
    {
        #region Fields

        private readonly string controllerId;
        private readonly string newNodeName;

        #endregion

        /// <summary>
        /// Only null is rejected; empty strings are accepted and passed on unchanged.
        /// </summary>
        public NetmanageSetNodeNameCommand( string controllerId, string newNodeName )
        {
            if( controllerId == null )
            {
                throw new ArgumentNullException( "controllerId", "'controllerId' cannot be null." );
            }
            if( newNodeName == null )
            {
                throw new ArgumentNullException( "newNodeName", "'newNodeName' cannot be null." );
            }

            this.controllerId = controllerId;
            this.newNodeName = newNodeName;
        }

        public void Execute()
        {
            ControllerData cachedControllerData = NetmangeCommandSingletons.CoreEntry.ControllersDataArchive.GetControllerData( this.controllerId );
            // An unknown ID fails with ArgumentException, with the message formatted in the
            // current UI culture, before any plugin is contacted.
            if( cachedControllerData == null )
            {
                throw new ArgumentException( string.Format( CultureInfo.CurrentUICulture,
                                                            "Could not find controller with ID '{0}'",
                                                            controllerId ) );
            }
            NetmanageServerPluginManager.Instance.GetPluginByName( "CoDeSys" ).SetNodeName( cachedControllerData.ConnectionInformation, this.newNodeName );
        }
    }
}
