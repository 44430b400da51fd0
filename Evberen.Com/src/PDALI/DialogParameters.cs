/*
 * Exposes a set of dialog settings through IDialogParameters and converts it to and from an XML
 * document. Each property reads or writes the wrapped object and builds a new wrapper on every
 * read. GetXmlDialogParameters writes the caption, both gateway parameter sets, the user device
 * table and the current device into a dialogparameters document. SetXmlDialogParameters reads
 * those elements back, resolving devices against the full device table. The connection methods
 * take a gateway driver from the full table, set its parameters, and make it both the only
 * user-table entry and the current device.
 */
namespace Evberen.Com.PDALI 
{
	using Evberen.Com;
	using Evberen.Utility.Logger;
	using Evberen.Utility;
	using System.Xml;


	// Schnittstellenklasse
	[System.CLSCompliant(false)]
	public class DialogParameters : IDialogParameters
	{
		/// <summary>
		/// Holds all of the state. The properties below only translate between its types and the
		/// interface types.
		/// </summary>
		private EvberenDialogParameters evberenDialogParameters;

		public DialogParameters( EvberenDialogParameters evberenDialogParameters )
			: base()
		{
			this.evberenDialogParameters = evberenDialogParameters;
		}

		/// <summary>
		/// Returns a new document, or null after logging any exception. All five child elements are
		/// always created, left empty when their source is null, so the document's shape stays the
		/// same for SetXmlDialogParameters.
		/// </summary>
		public XmlDocument GetXmlDialogParameters()
		{
			try 
			{
				XmlDocument xmlDoc = new XmlDocument();
				// Passing null leaves out the encoding and standalone attributes, so the
				// declaration carries only the version.
				xmlDoc.AppendChild( xmlDoc.CreateXmlDeclaration( "1.0", null, null ) );
				XmlNode dialogParametersNode = xmlDoc.AppendChild( xmlDoc.CreateElement( "dialogparameters" ) );

				XmlNode captionNode  = dialogParametersNode.AppendChild( xmlDoc.CreateElement( "Caption" ) );
				XmlNode pgpInNode    = dialogParametersNode.AppendChild( xmlDoc.CreateElement( "pgpIn" ) );
				XmlNode pgpOutNode   = dialogParametersNode.AppendChild( xmlDoc.CreateElement( "pgpOut" ) );
				XmlNode pdtUserNode  = dialogParametersNode.AppendChild( xmlDoc.CreateElement( "pdtUser" ) );
				XmlNode pddCurrentNode = dialogParametersNode.AppendChild( xmlDoc.CreateElement( "pddCurrent" ) );

				if ( Caption != null )
					captionNode.InnerText = Caption;

				if ( pgpIn != null ) 
				{
					GatewayParameters pgpI = (GatewayParameters)pgpIn;
					pgpI.Export( pgpInNode );
				}

				if ( pgpOut != null ) 
				{
					GatewayParameters pgpO = (GatewayParameters)pgpOut;
					pgpO.Export( pgpOutNode );
				}

				if ( pdtUser != null ) 
				{
					DeviceTable ppd = (DeviceTable)pdtUser;
					ppd.Export( pdtUserNode );
				}

				if ( pddCurrent != null ) 
				{
					DeviceDescription ppd = (DeviceDescription)pddCurrent;
					ppd.Export( pddCurrentNode );
				}

				return xmlDoc;
			} 
			catch ( System.Exception e ) 
			{
				ErrorLog.WriteError( e, "GetXmlDialogParameters" );
				return null;
			}
		}

		/// <summary>
		/// Reads a document shaped like GetXmlDialogParameters' output. A missing child element
		/// leaves its setting untouched. A missing dialogparameters root throws inside the try and
		/// ends as false.
		/// </summary>
		public bool SetXmlDialogParameters( XmlDocument dialogparameters )
		{
			try 
			{
				XmlNode dialogParametersNode = dialogparameters.SelectSingleNode( "dialogparameters" );

				XmlNode captionNode   = dialogParametersNode.SelectSingleNode( "Caption" );
				XmlNode pgpInNode     = dialogParametersNode.SelectSingleNode( "pgpIn" );
				XmlNode pgpOutNode    = dialogParametersNode.SelectSingleNode( "pgpOut" );
				XmlNode pdtUserNode   = dialogParametersNode.SelectSingleNode( "pdtUser" );
				XmlNode pddCurrentNode = dialogParametersNode.SelectSingleNode( "pddCurrent" );

				if ( captionNode != null )
					Caption = captionNode.InnerText;

				if ( pgpInNode != null && pgpIn != null ) 
				{
					GatewayParameters pgpI = (GatewayParameters)pgpIn;
					pgpI.SetXmlGatewayParameters( pgpInNode );
				}

				if ( pgpOutNode != null && pgpOut != null ) 
				{
					GatewayParameters pgpO = (GatewayParameters)pgpOut;
					pgpO.SetXmlGatewayParameters( pgpOutNode );
				}

				// RefreshDeviceTable is called on the output gateway before the user table is
				// rebuilt from pdtAllDevices. If it reports failure, false is returned even though
				// the caption and gateway parameters have already been applied.
				if ( pdtUserNode != null ) 
				{
					GatewayParameters pgpO = (GatewayParameters)pgpOut;
					if ( !pgpO.RefreshDeviceTable() )
						return false;

					// Replaces the stored user table through the pdtUser setter, which keeps the
					// new table's underlying object.
					pdtUser = new DeviceTable( pdtUserNode, pdtAllDevices );
				}

				if ( pddCurrentNode != null )
					pddCurrent = new DeviceDescription( pddCurrentNode, pdtAllDevices );

				return true;
			}
			catch ( System.Exception e ) 
			{
				ErrorLog.WriteError( e, "SetXmlDialogParameters" );
				return false;
			} 
		}

		/// <summary>
		/// Makes the driver with the serial GUID the only device in the user table and the current
		/// device. The description obtained from the full table is edited directly; no copy is made
		/// before it is added.
		/// </summary>
		public bool SetSerialConnection( ComPort comport, string name )
		{
			try 
			{
				IDeviceTable pdtAll = pdtAllDevices;
				ulong idx = pdtAll.FindDevice( new System.Guid( "{2f73fe51-c191-11d2-9a96-006008e7de53}" ) );
				IDeviceDescription pdd = pdtAll.GetDevice( idx );
				if ( pdd == null ) 
				{
					ErrorLog.WriteError( "SetSerialConnection - Gateway-DeviceDriver {2f73fe51-c191-11d2-9a96-006008e7de53} not found" );
					return false;
				}

				// The instance name uses the port's enum value; a comport whose value is 2 gives
				// "Com 2".
				pdd.SetInstanceName( "Com " + ((int)comport).ToString() );
				pdd.SetProjectName( name );

				// Any exception from these parameter writes lands in the catch block and returns
				// false, leaving in place the values written before it.
				IParameterDesc ppd1000 = pdd.GetParameterById( 1000ul, ParameterType.PT_ENUM );
				// Parameter 1000 stores the port value minus one, so the comport value 2 is
				// written as "1".
				ppd1000.GetParameter().SetValue( ( (int)comport - 1 ).ToString() );

				IParameterDesc ppd1001 = pdd.GetParameterById( 1001ul, ParameterType.PT_ENUM );
				ppd1001.GetParameter().SetValue( "38400" );

				IParameterDesc ppd1002 = pdd.GetParameterById( 1002ul, ParameterType.PT_ENUM );
				ppd1002.GetParameter().SetValue( "0" );

				IParameterDesc ppd1003 = pdd.GetParameterById( 1003ul, ParameterType.PT_ENUM );
				ppd1003.GetParameter().SetValue( "0" );

				IParameterDesc ppd100 = pdd.GetParameterById( 100ul, ParameterType.PT_ENUM );
				ppd100.GetParameter().SetValue( "0" );

				// Clears the user table from the last index down to 0 so that afterwards it holds
				// exactly the one driver. With 2 devices, indices 1 and then 0 are removed.
				ulong ul = pdtUser.GetCount();
				for ( int i = (int)ul-1; i>=0; --i )
					pdtUser.RemoveDevice( (ulong)i );

				pdtUser.AddDevice( pdd );

				// pdd comes from DeviceTable.GetDevice, so it is a DeviceDescription, as the
				// pddCurrent setter's cast requires.
				pddCurrent = pdd;

				return true;
			} 
			catch ( System.Exception e ) 
			{
				ErrorLog.WriteError( e, "SetSerialConnection" );
				return false;
			} 
		}


		/// <summary>
		/// Follows the same steps as SetSerialConnection for the driver with the second GUID. A
		/// null or empty address is rejected before any lookup, and a null name becomes an empty
		/// project name.
		/// </summary>
		public bool SetTcpIpConnection( string ipaddress, string name )
		{
			if ( ipaddress == null || ipaddress == "" )
				return false;

			try 
			{
				IDeviceTable pdtAll = pdtAllDevices;
				ulong idx = pdtAll.FindDevice( new System.Guid( "{557de2f1-b3d3-11d2-81d9-006008e7de53}" ) );
				IDeviceDescription pdd = pdtAll.GetDevice( idx );
				if ( pdd == null ) 
				{
					ErrorLog.WriteError( "SetTcpIpConnection - Gateway-DeviceDriver {557de2f1-b3d3-11d2-81d9-006008e7de53} not found" );
					return false;
				}

				pdd.SetInstanceName( ipaddress );
				pdd.SetProjectName(  name == null ? "" : name );

				// Unlike the serial path, parameters are looked up by id alone, without a type.
				// Parameter 1001 gets the address through SetStringValue, while 1000 and 100 are
				// set through SetValue.
				IParameterDesc ppd1001 = pdd.GetParameterById( 1001ul );
				ppd1001.GetParameter().SetStringValue( ipaddress );

				IParameterDesc ppd1000 = pdd.GetParameterById( 1000ul );
				ppd1000.GetParameter().SetValue( "5000" );

				IParameterDesc ppd100 = pdd.GetParameterById( 100ul );
				ppd100.GetParameter().SetValue( "0" );

				ulong ul = pdtUser.GetCount();
				for ( int i = (int)ul-1; i>=0; --i )
					pdtUser.RemoveDevice( (ulong)i );

				pdtUser.AddDevice( pdd );
				pddCurrent = pdd;

				return true;
			} 
			catch ( System.Exception e ) 
			{
				// The log text names both methods because SetModemConnection also ends up here.
				ErrorLog.WriteError( e, "SetTcpIpConnection (or SetModemConnection)" );
				return false;
			} 
		}

		/// <summary>
		/// Reuses SetTcpIpConnection with the address from Defines.Communication.ModemIpAddress. If
		/// that address is null or empty, the result is false.
		/// </summary>
		public bool SetModemConnection( string name )
		{
			string ipaddress = Evberen.Utility.Defines.Communication.ModemIpAddress;
			return SetTcpIpConnection( ipaddress, name );
		}


		public string Caption 
		{
			get { return evberenDialogParameters.Caption; }
			set { evberenDialogParameters.Caption = value; }
		}

		[System.CLSCompliant(false)]
		public IGatewayParameters pgpIn 
		{
			// Returns a new GatewayParameters wrapper on every read. There is no setter, so
			// gateway settings change only through the returned wrapper.
			get { return new GatewayParameters( evberenDialogParameters.pgpIn ); }
		}

		[System.CLSCompliant(false)]
		public IGatewayParameters pgpOut 
		{
			get { return new GatewayParameters( evberenDialogParameters.pgpOut ); }
		}

		[System.CLSCompliant(false)]
		public IDeviceTable pdtUser 
		{
			get 
			{
				// Reads null when the underlying table is unset. The setter accepts only a
				// DeviceTable and stores its underlying object.
				EvberenDeviceTable edt = evberenDialogParameters.pdtUser;
				return edt != null ? new DeviceTable( evberenDialogParameters.pdtUser ) : null;
			}
			set
			{
				DeviceTable ppd = (DeviceTable)value;
				evberenDialogParameters.pdtUser = ppd.EvberenDeviceTable;
			}
		}

		[System.CLSCompliant(false)]
		public IDeviceTable pdtAllDevices 
		{
			// Read-only. This full table is the lookup source for the XML import and for both
			// connection methods.
			get 
			{
				EvberenDeviceTable edt = evberenDialogParameters.pdtAllDevices;
				return edt != null ? new DeviceTable( edt ) : null;
			}
		}

		[System.CLSCompliant(false)]
		public IDeviceDescription pddCurrent 
		{
			get 
			{
				EvberenDeviceDescription edd = evberenDialogParameters.pddCurrent;
				return edd != null ? new DeviceDescription( edd ) : null;
			}
			set
			{
				// Accepts only a DeviceDescription and stores its underlying object, not the
				// wrapper.
				DeviceDescription ppd = (DeviceDescription)value;
				evberenDialogParameters.pddCurrent = ppd.EvberenDeviceDescription;
			}
		}
	}
}
