/*
 * Adapts a device table to IDeviceTable and moves a table to and from XML. Lookups by index, GUID,
 * name, project and instance are forwarded unchanged. Each lookup that returns a description wraps
 * it in a new DeviceDescription, and each call that takes one unwraps it, so only
 * DeviceDescription objects may be passed in. Import empties the table and refills it from
 * devices/device elements, resolving each against a second, full device table. Export writes at
 * most two devices, chosen by fixed GUIDs.
 */
using System.Xml;

namespace Evberen.Com.PDALI 
{
	using Evberen.Com;

	/// <summary>
	/// Wraps one EvberenDeviceTable. Devices are added and removed by index or by description.
	/// </summary>
	[System.CLSCompliant(false)]
	public class DeviceTable : IDeviceTable
	{
		/// <summary>
		/// Set once by either constructor and never replaced afterwards.
		/// </summary>
		private EvberenDeviceTable evberenDeviceTable;

		/// <summary>
		/// Keeps the given reference, so devices added or removed through this wrapper change the
		/// table that every holder of that reference sees.
		/// </summary>
		public DeviceTable( EvberenDeviceTable evberenDeviceTable )
			: base()
		{
			this.evberenDeviceTable = evberenDeviceTable;
		}

		public DeviceTable( System.Xml.XmlNode data, IDeviceTable pdtAllDevices )
		{
			// A fresh, empty table is created first, so on this path the clearing loop at the
			// start of Import has nothing to remove.
			evberenDeviceTable = new EvberenDeviceTable();
			Import( data, pdtAllDevices );
		}

		/// <summary>
		/// Removes devices from the last index down to 0, so no removal shifts an index still to be
		/// visited; with Count 3, indices 2, 1 and 0 are removed in that order. XML devices are
		/// then added in document order, and those whose GUID is missing from pdtAllDevices are
		/// dropped. pdtAllDevices must not be this same table, because it has just been emptied and
		/// every lookup would miss.
		/// </summary>
		public void Import( System.Xml.XmlNode data, IDeviceTable pdtAllDevices )
		{
			// alle löschen
			for ( int i = (int)GetCount()-1; i>=0; --i )
				RemoveDevice( (ulong)i );

			// Only device elements under a devices child are read. The Size and Count elements
			// written by Export are ignored.
			System.Xml.XmlNodeList nodelist = data.SelectNodes( "devices/device" );
			DeviceDescription deviceDescription;
			foreach ( System.Xml.XmlNode node in nodelist ) 
			{
				deviceDescription = new DeviceDescription( node, pdtAllDevices );
				if ( deviceDescription.EvberenDeviceDescription != null )
					AddDevice( deviceDescription );
			}
		}

		/// <summary>
		/// Size and Count describe the whole table, but the device list holds only the device
		/// matching the first GUID and then the one matching the second. Each is written at most
		/// once, and all other devices in the table are left out.
		/// </summary>
		public void Export( System.Xml.XmlNode data )
		{
			data.AppendChild( data.OwnerDocument.CreateElement( "Size" ) ).InnerText = GetSize().ToString();
			data.AppendChild( data.OwnerDocument.CreateElement( "Count" ) ).InnerText = GetCount().ToString();

			XmlNode devicesNode = data.AppendChild( data.OwnerDocument.CreateElement( "devices" ) );
			// c numbers only the devices actually written, not their table positions. When only
			// the second GUID is present, its device gets id 0.
			int c = 0;

			// This GUID is also the one DialogParameters.SetSerialConnection looks up.
			// FindDevice's result goes straight to GetDevice, and a miss shows up only as a null
			// description.
			ulong idxGateway = FindDevice( new System.Guid( "{2f73fe51-c191-11d2-9a96-006008e7de53}" ) ); // PD_RS232
			DeviceDescription ppdGateway = (DeviceDescription)GetDevice( idxGateway );

			if ( ppdGateway != null ) 
			{
				XmlNode deviceNode = devicesNode.AppendChild
				                     ( data.OwnerDocument.CreateElement( "device" ) );
				deviceNode.Attributes.Append( data.OwnerDocument.CreateAttribute( "id" ) ).Value = c.ToString();

				ppdGateway.Export( deviceNode );
				c++;
			}

			// This GUID is also the one DialogParameters.SetTcpIpConnection looks up and places in
			// the user table.
			ulong idxDrive = FindDevice( new System.Guid( "{557de2f1-b3d3-11d2-81d9-006008e7de53}" ) ); // PD_UDP_TCP
			DeviceDescription ppdDrive = (DeviceDescription)GetDevice( idxDrive );

			if ( ppdDrive != null ) 
			{
				XmlNode deviceNode = devicesNode.AppendChild
				                     ( data.OwnerDocument.CreateElement( "device" ) );
				deviceNode.Attributes.Append( data.OwnerDocument.CreateAttribute( "id" ) ).Value = c.ToString();

				ppdDrive.Export( deviceNode );
				c++;
			}
		}


		/// <summary>
		/// Accepts only DeviceDescription instances. Their underlying object is added, and the
		/// underlying table's return value is passed back unchanged.
		/// </summary>
		[System.CLSCompliant(false)]
		public ulong AddDevice( IDeviceDescription pdd )
		{
			DeviceDescription ppdDeviceDescripion = (DeviceDescription)pdd;
			return evberenDeviceTable.AddDevice( ppdDeviceDescripion.EvberenDeviceDescription );
		}

		[System.CLSCompliant(false)]
		public void RemoveDevice( IDeviceDescription pdd )
		{
			DeviceDescription ppdDeviceDescripion = (DeviceDescription)pdd;
			evberenDeviceTable.RemoveDevice( ppdDeviceDescripion.EvberenDeviceDescription );
		}

		[System.CLSCompliant(false)]
		public void RemoveDevice( ulong ul )
		{
			evberenDeviceTable.RemoveDevice( ul );
		}

		[System.CLSCompliant(false)]
		public ulong GetSize()
		{
			return evberenDeviceTable.GetSize();
		}

		[System.CLSCompliant(false)]
		public ulong GetCount()
		{
			return evberenDeviceTable.GetCount();
		}

		[System.CLSCompliant(false)]
		public IDeviceDescription GetDevice( ulong ul )
		{
			// Each GetDevice overload returns null when the underlying table returns null.
			// Otherwise it returns a new DeviceDescription around the found object, so repeated
			// calls give distinct wrappers.
			EvberenDeviceDescription evberenDeviceDescription = evberenDeviceTable.GetDevice( ul );
			if ( evberenDeviceDescription == null )
				return null;
			return new DeviceDescription( evberenDeviceDescription );
		}

		[System.CLSCompliant(false)]
		public IDeviceDescription GetDevice( System.Guid guid, string pszProject )
		{
			EvberenDeviceDescription evberenDeviceDescription = evberenDeviceTable.GetDevice( new EvberenGUID( guid ), pszProject );
			if ( evberenDeviceDescription == null )
				return null;
			return new DeviceDescription( evberenDeviceDescription );
		}

		[System.CLSCompliant(false)]
		public IDeviceDescription GetDevice( System.Guid guid, string pszProject, string pszInstance )
		{
			EvberenDeviceDescription evberenDeviceDescription = evberenDeviceTable.GetDevice( new EvberenGUID( guid ), pszProject, pszInstance );
			if ( evberenDeviceDescription == null )
				return null;
			return new DeviceDescription( evberenDeviceDescription );
		}

		[System.CLSCompliant(false)]
		public IDeviceDescription GetDevice( string pszName )
		{
			EvberenDeviceDescription evberenDeviceDescription = evberenDeviceTable.GetDevice( pszName );
			if ( evberenDeviceDescription == null )
				return null;
			return new DeviceDescription( evberenDeviceDescription );
		}

		[System.CLSCompliant(false)]
		public IDeviceDescription GetDevice( string pszName, string pszProject )
		{
			EvberenDeviceDescription evberenDeviceDescription = evberenDeviceTable.GetDevice( pszName, pszProject );
			if ( evberenDeviceDescription == null )
				return null;
			return new DeviceDescription( evberenDeviceDescription );
		}

		[System.CLSCompliant(false)]
		public IDeviceDescription GetDevice( string pszName, string pszProject, string pszInstance )
		{
			EvberenDeviceDescription evberenDeviceDescription = evberenDeviceTable.GetDevice( pszName, pszProject, pszInstance );
			if ( evberenDeviceDescription == null )
				return null;
			return new DeviceDescription( evberenDeviceDescription );
		}

		[System.CLSCompliant(false)]
		public ulong FindDevice( System.Guid guid )
		{
			// The GUID is converted to the library's GUID type on each call. The result is used
			// elsewhere as the index for GetDevice(ulong).
			return evberenDeviceTable.FindDevice( new EvberenGUID( guid ) );
		}

		[System.CLSCompliant(false)]
		public ulong FindDevice( System.Guid guid, string pszProject )
		{
			return evberenDeviceTable.FindDevice( new EvberenGUID( guid ), pszProject );
		}

		[System.CLSCompliant(false)]
		public ulong FindDevice( System.Guid guid, string pszProject, string pszInstance )
		{
			return evberenDeviceTable.FindDevice( new EvberenGUID( guid ), pszProject, pszInstance );
		}

		[System.CLSCompliant(false)]
		public ulong FindDevice( string pszName )
		{
			return evberenDeviceTable.FindDevice( pszName );
		}

		[System.CLSCompliant(false)]
		public ulong FindDevice( string pszName, string pszProject )
		{
			return evberenDeviceTable.FindDevice( pszName, pszProject );
		}

		[System.CLSCompliant(false)]
		public ulong FindDevice( string pszName, string pszProject, string pszInstance )
		{
			return evberenDeviceTable.FindDevice( pszName, pszProject, pszInstance );
		}

		[System.CLSCompliant(false)]
		public ulong FindDevice( IDeviceDescription pdd )
		{
			DeviceDescription ppd = (DeviceDescription)pdd;
			return evberenDeviceTable.FindDevice( ppd.EvberenDeviceDescription );
		}

		/// <summary>
		/// Forwards to the underlying table's FindDeviceByDescription, a different call from the
		/// FindDevice used by the overload above.
		/// </summary>
		[System.CLSCompliant(false)]
		public ulong FindDeviceByDescription( IDeviceDescription pdd )
		{
			DeviceDescription ppd = (DeviceDescription)pdd;
			return evberenDeviceTable.FindDeviceByDescription( ppd.EvberenDeviceDescription );
		}


		/// <summary>
		/// Lets DialogParameters store this table's underlying object directly through its pdtUser
		/// setter.
		/// </summary>
		public EvberenDeviceTable EvberenDeviceTable
		{
			get 
			{
				return evberenDeviceTable;
			}
		}
	}
}
