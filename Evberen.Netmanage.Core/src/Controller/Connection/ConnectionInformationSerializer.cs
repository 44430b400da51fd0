/*
 * Converts a connection's information to and from a flat object array. Serialize writes a format
 * tag followed by thirteen properties in a fixed order. Deserialize reads them back from the same
 * positions into the wrapped connection object, so both methods must keep the same order and
 * element types.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evberen.Netmanage.Core.Controller.Connection
{
    public class ConnectionInformationSerializer
    {
        #region Fields

        private readonly IConnectionInformation connectionInformation;

        #endregion

         #region Constructors

        public ConnectionInformationSerializer( IConnectionInformation connectionInformation )
        {
            if( connectionInformation == null )
            {
                throw new ArgumentNullException( "connectionInformation", "'connectionInformation' cannot be null." );
            }
            this.connectionInformation = connectionInformation;
        }

        #endregion

        /// <summary>
        /// Each element is cast to its property's type, and a boxed value of any other type throws
        /// InvalidCastException. Element 2 must be an int, elements 3 and 5 bools, element 8 a
        /// List&lt;string&gt;, and elements 11 to 13 longs.
        /// </summary>
        public void Deserialize( object[] data )
        {
            if( data == null )
            {
                throw new ArgumentNullException( "data", "'data' cannot be null." );
            }
            if( data.Length < 10 )
            {
                throw new ArgumentException( "'data.Length' must minimum 10 elements" );
            }
            int i = 0;
            // Element 0 holds the tag written by Serialize. It is read only to move the index
            // forward.
            string dataVersion = (string)data[i++]; // Only for future use.
            this.connectionInformation.CoDeSysAddress = (string)data[i++];
            this.connectionInformation.ConnectionMode = (int)data[i++];
            this.connectionInformation.HasNetmanageInfo = (bool)data[i++];
            this.connectionInformation.IpAddress = (string)data[i++];
            this.connectionInformation.LockedToCache = (bool)data[i++];
            this.connectionInformation.MacAddress = (string)data[i++];
            this.connectionInformation.NodeName = (string)data[i++];
            
            this.connectionInformation.ReceivedInterfaceNames = (List<string>)data[i++];
            this.connectionInformation.RemoteIpAddress = (string)data[i++];
            this.connectionInformation.CoDeSysTypeName = (string)data[i++];
            this.connectionInformation.CoDeSysTargetIdentId = (long)data[i++];
            this.connectionInformation.CoDeSysTargetIdentType = (long)data[i++];
            this.connectionInformation.CoDeSysTargetIdentVersion = (long)data[i++];
        }

        /// <summary>
        /// Produces 14 elements: "1", then CoDeSysAddress, ConnectionMode, HasNetmanageInfo,
        /// IpAddress, LockedToCache, MacAddress, NodeName, ReceivedInterfaceNames, RemoteIpAddress,
        /// CoDeSysTypeName, and the three CoDeSysTargetIdent values.
        /// </summary>
        public object[] Serialize()
        {
            var data = new List<object>();
            data.Add( "1" );
            data.Add( this.connectionInformation.CoDeSysAddress );
            data.Add( this.connectionInformation.ConnectionMode );
            data.Add( this.connectionInformation.HasNetmanageInfo );
            data.Add( this.connectionInformation.IpAddress );
            data.Add( this.connectionInformation.LockedToCache );
            data.Add( this.connectionInformation.MacAddress );
            data.Add( this.connectionInformation.NodeName );

            data.Add( this.connectionInformation.ReceivedInterfaceNames );
            data.Add( this.connectionInformation.RemoteIpAddress );
            data.Add( this.connectionInformation.CoDeSysTypeName );
            data.Add( this.connectionInformation.CoDeSysTargetIdentId );
            data.Add( this.connectionInformation.CoDeSysTargetIdentType );
            data.Add( this.connectionInformation.CoDeSysTargetIdentVersion );

            return data.ToArray();
        }
    }
}
