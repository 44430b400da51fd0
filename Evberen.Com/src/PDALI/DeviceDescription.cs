/*
 * Adapts a device-description object to the IDeviceDescription interface and moves its data to and
 * from XML. Every getter and setter forwards to the one wrapped object, and the wrapper keeps no
 * state besides that reference. Import looks the device up by GUID in a full device table and
 * adopts the object it gets from there. It then overwrites that object's names, flags, address and
 * parameter data from the XML. Export writes the same elements plus Size, Count and a braced GUID,
 * so Import can read its output back. Parameter descriptions go through ParameterDesc in both
 * directions.
 */
using System.Xml;

namespace Evberen.Com.PDALI 
{
	using Evberen.Com;

	/// <summary>
	/// Wraps one EvberenDeviceDescription and forwards every call to it; the wrapped object is
	/// shared, not copied, so changes made here are seen by every other holder of it.
	/// </summary>
	public class DeviceDescription : IDeviceDescription
	{
		/// <summary>
		/// The only wrapped object. It is null when null is passed to the first constructor, or
		/// when the XML constructor's lookup finds no device; every forwarding method then throws
		/// NullReferenceException.
		/// </summary>
		private EvberenDeviceDescription evberenDeviceDescription;

		/// <summary>
		/// Stores the given object without checking it for null. DeviceTable.GetDevice and
		/// DialogParameters.pddCurrent create a new wrapper this way on every call, so two wrappers
		/// of the same device are distinct objects.
		/// </summary>
		public DeviceDescription( EvberenDeviceDescription evberenDeviceDescription )
			: base()
		{
			this.evberenDeviceDescription = evberenDeviceDescription;
		}

		[System.CLSCompliant(false)]
		public DeviceDescription( System.Xml.XmlNode data, IDeviceTable pdtAllDevices )
		{
			Import( data, pdtAllDevices );
		}

		/// <summary>
		/// Calling Import again on an existing wrapper rebinds it to the device found for the new
		/// GUID. If no device is found, the old binding is kept.
		/// </summary>
		[System.CLSCompliant(false)]
		public void Import( System.Xml.XmlNode data, IDeviceTable pdtAllDevices )
		{
			// The GUID text may be braced or bare, since System.Guid accepts both; the braced form
			// written by Export parses here. A missing GUID element makes SelectSingleNode return
			// null, and reading InnerText then throws.
			System.Guid guid = new System.Guid( data.SelectSingleNode( "GUID" ).InnerText );
			// The index is not checked for a miss. A miss is detected only when GetDevice below
			// returns null.
			ulong nIndex = pdtAllDevices.FindDevice( guid );
			IDeviceDescription pdd = pdtAllDevices.GetDevice( nIndex );
			// When the GUID is not in the full device table, the method returns before assigning
			// the wrapped object, which stays null for the constructor that takes XML; callers
			// check EvberenDeviceDescription for null to skip such devices.
			if ( pdd == null )
				return;
			// The cast requires pdtAllDevices to return DeviceDescription objects, as
			// DeviceTable.GetDevice does; any other IDeviceDescription implementation throws
			// InvalidCastException. The setters below write into the object obtained from the full
			// table, not into a fresh one.
			evberenDeviceDescription = ((DeviceDescription)pdd).EvberenDeviceDescription;

			// Each of these elements must be present. The three numeric ones must hold unsigned
			// decimal text: ulong.Parse throws on a minus sign, on letters, or on a value above
			// ulong.MaxValue.
			SetProjectName( data.SelectSingleNode( "ProjectName" ).InnerText );
			SetInstanceName( data.SelectSingleNode( "InstanceName" ).InnerText );
			SetName( data.SelectSingleNode( "Name" ).InnerText );
			SetInfoText( data.SelectSingleNode( "InfoText" ).InnerText );
			SetFlags( ulong.Parse( data.SelectSingleNode( "Flags" ).InnerText ) );
			SetAddress( ulong.Parse( data.SelectSingleNode( "Address" ).InnerText ) );
			SetNumOfDWords( ulong.Parse( data.SelectSingleNode( "NumOfDWords" ).InnerText ) );
			// Parameters are imported after the device fields, and each one is applied through
			// this wrapper. A missing or empty parameterdescs list simply gives no iterations.
			System.Xml.XmlNodeList nodelist = data.SelectNodes( "parameterdescs/parameterdesc" );

			foreach ( System.Xml.XmlNode node in nodelist )
				ParameterDesc.Import( node, this );
		}

		/// <summary>
		/// Appends child elements to data and removes none, so exporting twice into one node
		/// duplicates them. data must belong to a document, because every element is created
		/// through its OwnerDocument.
		/// </summary>
		public void Export( System.Xml.XmlNode data )
		{
			data.AppendChild( data.OwnerDocument.CreateElement( "Size" ) ).InnerText = GetSize().ToString();
			data.AppendChild( data.OwnerDocument.CreateElement( "Count" ) ).InnerText = GetCount().ToString();
			data.AppendChild( data.OwnerDocument.CreateElement( "ProjectName" ) ).InnerText = GetProjectName();
			data.AppendChild( data.OwnerDocument.CreateElement( "InstanceName" ) ).InnerText = GetInstanceName();
			data.AppendChild( data.OwnerDocument.CreateElement( "Name" ) ).InnerText = GetName();
			data.AppendChild( data.OwnerDocument.CreateElement( "InfoText" ) ).InnerText = GetInfoText();
			data.AppendChild( data.OwnerDocument.CreateElement( "Flags" ) ).InnerText = GetFlags().ToString();
			data.AppendChild( data.OwnerDocument.CreateElement( "Address" ) ).InnerText = GetAddress().ToString();
			data.AppendChild( data.OwnerDocument.CreateElement( "NumOfDWords" ) ).InnerText = GetNumOfDWords().ToString();
			// Guid.ToString() gives the bare hyphenated form, so the braces are added here by
			// hand.
			data.AppendChild( data.OwnerDocument.CreateElement( "GUID" ) ).InnerText = "{" + GetGUID().ToString() + "}";

			XmlNode parameterdescsNode = data.AppendChild( data.OwnerDocument.CreateElement( "parameterdescs" ) );

			// i walks positions 0 to Count-1 and becomes each element's id attribute. A device
			// with Count 3 yields parameterdesc elements with ids 0, 1 and 2, in that order.
			long sz = (long)GetCount(), i = 0, c = 0;
			for ( ; i<sz; ++i )
			{
				// GetParameter always returns a new ParameterDesc, so this cast matches.
				ParameterDesc ppd = (ParameterDesc)GetParameter( (ulong)i );
				if ( ppd != null )
				{
					XmlNode parameterdescNode = parameterdescsNode.AppendChild
					            ( data.OwnerDocument.CreateElement( "parameterdesc" ) );
					parameterdescNode.Attributes.Append
					                 ( data.OwnerDocument.CreateAttribute( "id" ) ).Value = i.ToString();

					ppd.Export( parameterdescNode );
					c++;
				}
			}
		}


		public void SetGUID( System.Guid guid )
		{
			// Converts between System.Guid and the library's GUID type at this boundary. GetGUID
			// converts back through the Guid property.
			evberenDeviceDescription.SetGUID( new EvberenGUID( guid ) );
		}

		public System.Guid GetGUID()
		{
			return evberenDeviceDescription.GetGUID().Guid;
		}

		public bool HasGUID()
		{
			return evberenDeviceDescription.HasGUID();
		}

		public void Clear()
		{
			evberenDeviceDescription.Clear();
		}

		[System.CLSCompliant(false)]
		public ulong AddParameter( IParameterDesc ppd )
		{
			// Only ParameterDesc instances are accepted. Their underlying object, not the wrapper,
			// is what gets added.
			ParameterDesc pdd = (ParameterDesc)ppd;
			return evberenDeviceDescription.AddParameter( pdd.EvberenParameterDesc );
		}

		[System.CLSCompliant(false)]
		public ulong GetSize()
		{
			return evberenDeviceDescription.GetSize();
		}

		[System.CLSCompliant(false)]
		public ulong GetCount()
		{
			return evberenDeviceDescription.GetCount();
		}

		public string GetName()
		{
			return evberenDeviceDescription.GetName();
		}

		public string GetProjectName()
		{
			return evberenDeviceDescription.GetProjectName();
		}

		public string GetInstanceName()
		{
			return evberenDeviceDescription.GetInstanceName();
		}

		public string GetInfoText()
		{
			return evberenDeviceDescription.GetInfoText();
		}

		public void SetName( string psz )
		{
			evberenDeviceDescription.SetName( psz );
		}

		public void SetProjectName( string psz )
		{
			evberenDeviceDescription.SetProjectName( psz );
		}

		public void SetInstanceName( string psz )
		{
			evberenDeviceDescription.SetInstanceName( psz );
		}

		public void SetInfoText( string psz )
		{
			evberenDeviceDescription.SetInfoText( psz );
		}

		[System.CLSCompliant(false)]
		public IParameterDesc GetParameter( ulong ul )
		{
			// Each parameter getter wraps its result in a new ParameterDesc. Repeated calls for
			// the same parameter therefore return different wrapper objects, and reference
			// equality between two results says nothing about whether they describe the same
			// parameter.
			return new ParameterDesc( evberenDeviceDescription.GetParameter( ul ) );
		}

		[System.CLSCompliant(false)]
		public IParameterDesc GetParameterById( ulong lId )
		{
			return new ParameterDesc( evberenDeviceDescription.GetParameterById( lId ) );
		}

		[System.CLSCompliant(false)]
		public IParameterDesc GetParameterById( ulong lId, ParameterType pt )
		{
			// The enum is passed by its integer value, so ParameterType has to keep the same
			// numbering as EvberenParameterType.
			return new ParameterDesc( evberenDeviceDescription.GetParameterById( lId, new EvberenParameterType( (int)pt ) ) );
		}

		[System.CLSCompliant(false)]
		public IParameterDesc GetParameterByName( string pszName )
		{
			return new ParameterDesc( evberenDeviceDescription.GetParameterByName( pszName ) );
		}

		[System.CLSCompliant(false)]
		public IParameterDesc GetParameterByName( string pszName, ParameterType pt )
		{
			return new ParameterDesc( evberenDeviceDescription.GetParameterByName( pszName, new EvberenParameterType( (int)pt ) ) );
		}

		[System.CLSCompliant(false)]
		public IParameterDesc GetParameterByType( ParameterType pt )
		{
			return new ParameterDesc( evberenDeviceDescription.GetParameterByType( new EvberenParameterType( (int)pt ) ) );
		}

		[System.CLSCompliant(false)]
		public IParameterDesc GetParameterByType( ParameterType pt, int nPos )
		{
			return new ParameterDesc( evberenDeviceDescription.GetParameterByType( new EvberenParameterType( (int)pt ), nPos ) );
		}

		[System.CLSCompliant(false)]
		public void SetFlags( ulong dwFlags )
		{
			evberenDeviceDescription.SetFlags( dwFlags );
		}

		[System.CLSCompliant(false)]
		public void SetFlags( ulong dwFlags, bool bSet )
		{
			evberenDeviceDescription.SetFlags( dwFlags, bSet );
		}

		[System.CLSCompliant(false)]
		public ulong GetFlags()
		{
			return evberenDeviceDescription.GetFlags();
		}

		[System.CLSCompliant(false)]
		public bool GetFlags( ulong dwFlags )
		{
			return evberenDeviceDescription.GetFlags( dwFlags );
		}

		[System.CLSCompliant(false)]
		public void SetAddress( ulong dwAddress )
		{
			evberenDeviceDescription.SetAddress( dwAddress );
		}

		[System.CLSCompliant(false)]
		public ulong GetAddress()
		{
			return evberenDeviceDescription.GetAddress();
		}

		[System.CLSCompliant(false)]
		public void SetNumOfDWords( ulong ulDWords )
		{
			evberenDeviceDescription.SetNumOfDWords( ulDWords );
		}

		[System.CLSCompliant(false)]
		public ulong GetNumOfDWords()
		{
			return evberenDeviceDescription.GetNumOfDWords();
		}


		/// <summary>
		/// Lets DeviceTable and DialogParameters unwrap a DeviceDescription before handing it to
		/// the underlying objects. It reads null after the XML constructor found no device.
		/// </summary>
		public EvberenDeviceDescription EvberenDeviceDescription
		{
			get 
			{
				return evberenDeviceDescription;
			}
		}
	}
}
