/*
 * Decides whether a controller's CoDeSys V3 description matches a given type, ID and version. The
 * type must be equal and the ID equal ignoring case. Both versions are packed into integers and
 * compared only in the bits that the controller's VersionMask keeps.
 */
using System;
using System.Collections.Generic;
using Evberen.Netmanage.Core.Converter;
using Evberen.Netmanage.Core.Controller;
using Evberen.Netmanage.Core.Controller.Defines;

namespace Evberen.Netmanage.Core.Comparer
{
    public class CoDeSysV3ControllerComparer
    {
        #region Fields

        private readonly Controller.Controller controller;

        #endregion

        #region Constructors

        public CoDeSysV3ControllerComparer( Controller.Controller controller )
        {
            if( controller == null )
            {
                throw new ArgumentNullException( "controller", "'controller' cannot be null." );
            }
            this.controller = controller;
        }

        #endregion

        public bool Equals( int type, string id, string version )
        {
            // A controller without CoDeSys V3 information never matches.
            if( this.controller.ControllerInfoCoDeSysV3 == null )
            {
                return false;
            }
            if( this.controller.ControllerInfoCoDeSysV3.Type != type )
            {
                return false;
            }
            if( this.controller.ControllerInfoCoDeSysV3.ID.Equals( id,StringComparison.OrdinalIgnoreCase ) == false )
            {
                return false;
            }
            // Both versions missing counts as a match. A single missing version, or a version
            // TrialConverter cannot parse, does not.
            if( version == null && this.controller.ControllerInfoCoDeSysV3.Version == null )
            {
                return true;
            }
            if( version == null || this.controller.ControllerInfoCoDeSysV3.Version == null )
            {
                return false;
            }
            
            Version comparisonTargetDescriptionVersion;
            Version controllerInfoVersion;
            if( TrialConverter.TryParseVersion( version, out comparisonTargetDescriptionVersion ) == false || TrialConverter.TryParseVersion( this.controller.ControllerInfoCoDeSysV3.Version, out controllerInfoVersion ) == false )
            {
                return false;
            }
            int comparisonTargetDescriptionVersionNumber = ( comparisonTargetDescriptionVersion.Major << 24 ) | ( comparisonTargetDescriptionVersion.Minor << 16 ) | ( comparisonTargetDescriptionVersion.Build << 8 ) | ( comparisonTargetDescriptionVersion.Revision );
            int controllerInfoVersionNumber = ( controllerInfoVersion.Major << 24 ) | ( controllerInfoVersion.Minor << 16 ) | ( controllerInfoVersion.Build << 8 ) | ( controllerInfoVersion.Revision );
            return ( ( comparisonTargetDescriptionVersionNumber & this.controller.ControllerInfoCoDeSysV3.VersionMask ) == ( controllerInfoVersionNumber & this.controller.ControllerInfoCoDeSysV3.VersionMask ) );
        }
    }
}
