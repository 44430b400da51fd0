/*
 * Maps a CoDeSys V3 target type and numeric target ID to a controller type ID. The constructor
 * indexes each controller type from ControllerInfo that has CoDeSys V3 data under a lower-case
 * "type:id" key. GetControllerType builds the same key from numbers and looks it up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Evberen.Netmanage.Core.Controller.Defines.CoDeSysV3
{
    public class CoDeSysV3ControllerTypeResolver
    {
        private readonly ControllerInfo controllerInfo;
        /// <summary>
        /// Maps each key to its controller type ID, stored as a boxed int.
        /// </summary>
        private readonly Hashtable controllerTypes;

        public CoDeSysV3ControllerTypeResolver( ControllerInfo controllerInfo )
        {
            if( controllerInfo == null )
            {
                throw new ArgumentNullException( "controllerInfo", "'controllerInfo' cannot be null." );
            }
            this.controllerInfo = controllerInfo;
            this.controllerTypes = new Hashtable();
            this.Initialize();
        }

        /// <summary>
        /// Keys found during the scan are only collected here and removed afterwards. A key shared
        /// by more than one controller type is dropped entirely, so an ambiguous target resolves to
        /// -1 instead of to whichever type came first.
        /// </summary>
        private void Initialize()
        {
            List<string> keysToRemove = new List<string>();
            foreach( int controllerTypeId in this.controllerInfo.ControllerTypeIDs )
            {
                ControllerInfoCoDeSysV3 controllerInfoCoDeSysV3 = this.controllerInfo.GetControllerInfoCoDeSysV3( controllerTypeId );
                if( controllerInfoCoDeSysV3 != null )
                {
                    string key = CreateKey( controllerInfoCoDeSysV3.Type, controllerInfoCoDeSysV3.ID );
                    if(this.controllerTypes.ContainsKey(key))
                    {
                        keysToRemove.Add(key);
                        continue;
                    }
                    this.controllerTypes.Add( key, controllerTypeId );
                }
            }

            foreach(string keyToRemove in keysToRemove)
            {
                if(this.controllerTypes.ContainsKey(keyToRemove))
                {
                    this.controllerTypes.Remove(keyToRemove);
                }
            }
        }

        private static string CreateKey( long targetType, string targetId )
        {
            // Lower-casing makes the lookup ignore the case of the ID text.
            return string.Format( CultureInfo.InvariantCulture, "{0}:{1}", new object[] { targetType, targetId } ).ToLowerInvariant();
        }

        /// <summary>
        /// Splits the ID into its high and low 16 bits as four-digit hex. For example, type 4096
        /// with ID 0x0010ABCD gives "4096:0010 abcd". A stored ID matches only if it is written in
        /// this "hhhh hhhh" form.
        /// </summary>
        private string CreateKey( long targetType, long targetId )
        {
            string deviceId = string.Format( CultureInfo.InvariantCulture, "{0:X04} {1:X04}", new object[] { ( targetId >> 16 ) & 0xffff, targetId & 0xffff } );
            return CreateKey( targetType, deviceId );
        }

        /// <summary>
        /// Returns -1 when no single controller type is registered under this key.
        /// </summary>
        public int GetControllerType( long targetType, long targetId )
        {
            string key = this.CreateKey( targetType, targetId );
            if( this.controllerTypes.ContainsKey( key ) )
            {
                return (int)this.controllerTypes[ key ];
            }
            return -1;
        }
    }
}
