using System;
using System.Xml;

namespace Evberen.Com.PDALI
{
	/// <summary>
	/// Summary description for GatewayParameters.
	/// </summary>
	[CLSCompliant(false)]
	public class GatewayParameters : IGatewayParameters
	{
		#region Fields
		private EvberenGatewayParameters evberenGatewayParameters;
		#endregion

		#region Constructors 
		public GatewayParameters( EvberenGatewayParameters evberenGatewayParameters )
		{
			this.evberenGatewayParameters = evberenGatewayParameters;
		}
		#endregion

		#region Methods
		/// <summary>
		/// This method is replaced by the new method veriosn Import
		/// </summary>
		/// <param name="data">The XML node to read from</param>
		public void SetXmlGatewayParameters(XmlNode data )
		{
			Import( data );
		}
		#endregion

		#region Universal Methods

		/// <summary>
		/// An unknown Type string matches no case and leaves the current Type unchanged.
		/// </summary>
		public void Import( XmlNode data )
		{
			string strType = data.SelectSingleNode("Type").InnerText;
			switch (strType)
			{
				case "GC_VOID":
					Type = GatewayParameterTypes.GC_VOID;
					break;
				case "GC_TCPIP":
					Type = GatewayParameterTypes.GC_TCPIP;
					break;
				case "GC_PIPE":
					Type = GatewayParameterTypes.GC_PIPE;
					break;
				case "GC_COM_DCOM":
					Type = GatewayParameterTypes.GC_COM_DCOM;
					break;
				case "GC_SHAREDMEM":
					Type = GatewayParameterTypes.GC_SHAREDMEM;
					break;
			}
			// DataSize is reset first so that it stays 0 when there is no TCP/IP data. When there
			// is, it is set to that data's Size.
			DataSize = 0;

			string password = data.SelectSingleNode("Password").InnerText;
			// "{NULL}" is the marker Export writes for a null password. It keeps a null password
			// apart from an empty one, since both would otherwise be empty text.
			Password = (password == "{NULL}")?null:password;

			// An empty GatewayDataTcpIpData node is what Export writes when there is no TCP/IP
			// data. In that case the current TCP/IP data is left as it is.
			if (data.SelectSingleNode("GatewayDataTcpIpData").InnerText != "")
			{
				GatewayDataTcpIpData = new GatewayDataTcpIp( data.SelectSingleNode("GatewayDataTcpIpData") );
				DataSize = GatewayDataTcpIpData.Size;
			}
		}
		
		public void Export( XmlNode data )
		{
			// Type is written by enum name, which is the form the switch in Import expects.
			data.AppendChild( data.OwnerDocument.CreateElement("Type")).InnerText = Type.ToString();
			data.AppendChild( data.OwnerDocument.CreateElement("DataSize")).InnerText = DataSize.ToString();
			string password = Password;
			data.AppendChild( data.OwnerDocument.CreateElement("Password")).InnerText = (password!=null)?password:"{NULL}";
			// The element is always written, even when empty, because Import reads its text
			// without a null check.
			XmlNode xmlNode = data.AppendChild( data.OwnerDocument.CreateElement("GatewayDataTcpIpData"));
			if ( GatewayDataTcpIpData != null)
			{
				((GatewayDataTcpIp)GatewayDataTcpIpData).Export(xmlNode);
			}
		}		

		/// <summary>
		/// This method sets the local gateway as the default gateway
		/// </summary>
		/// <returns>
		/// bool
		/// TRUE for success, FALSE for failure
		/// </returns>
		public bool SetLocalGatewayAsDefault()
		{
			// All fields are set before the refresh, so the driver reads the new settings and not
			// the previous ones.
			Type = GatewayParameterTypes.GC_SHAREDMEM;
			Password = null;
			DataSize = 0;
			GatewayDataTcpIpData = null;

			// This invokes the refresh of the device table, so that inside the driver the modifications will be used
			return RefreshDeviceTable();
		}

		/// <summary>
		/// This method sets a remove TCP/IP gateway as the default gateway
		/// </summary>
		/// <param name="ipAddress">The Address of the remote gateway</param>
		/// <returns>
		/// bool
		/// TRUE for success, FALSE for failure
		/// </returns>
		public bool SetRemoteGatewayAsDefault(string ipAddress)
		{
			Type = GatewayParameterTypes.GC_TCPIP;
			// The two ports are fixed here. The password is set to an empty string, not null, so
			// Export writes it as empty text rather than "{NULL}".
			GatewayDataTcpIpData = new GatewayDataTcpIp( ipAddress, 1210, 1211 );
			Password = "";
			DataSize = GatewayDataTcpIpData.Size;

			// This invokes the refresh of the device table, so that inside the driver the modifications will be used
			return RefreshDeviceTable();
		}
		#endregion
		#region Property Methods
		/// <summary>
		/// The raw value is stored as a ulong. Any value that is not one of the five listed types
		/// reads back as GC_SHAREDMEM.
		/// </summary>
		public GatewayParameterTypes Type 
		{ 
			get
			{
				switch (evberenGatewayParameters.Type)
				{
					case (ulong)GatewayParameterTypes.GC_VOID:
						return GatewayParameterTypes.GC_VOID;
					case (ulong)GatewayParameterTypes.GC_TCPIP:
						return GatewayParameterTypes.GC_TCPIP;
					case (ulong)GatewayParameterTypes.GC_PIPE:
						return GatewayParameterTypes.GC_PIPE;
					case (ulong)GatewayParameterTypes.GC_COM_DCOM:
						return GatewayParameterTypes.GC_COM_DCOM;
					case (ulong)GatewayParameterTypes.GC_SHAREDMEM:
						return GatewayParameterTypes.GC_SHAREDMEM;
				}
				return GatewayParameterTypes.GC_SHAREDMEM;
			}
			set{ evberenGatewayParameters.Type = (ulong)value; }		
		}

		[CLSCompliant(false)]
		public ulong DataSize
		{ 
			get{ return evberenGatewayParameters.DataSize; }
			set{ evberenGatewayParameters.DataSize = value; }
		}
		
		public string Password
		{ 
			get{ return evberenGatewayParameters.Password; } 
			set{ evberenGatewayParameters.Password = value; } 
		}

		[CLSCompliant(false)]
		public IGatewayDataTcpIp GatewayDataTcpIpData
		{ 
			// Each read returns a new wrapper around the same inner object. Changing the returned
			// wrapper's Address or ports therefore changes these parameters.
			get
			{ 
				if (evberenGatewayParameters.GatewayDataTcpIpData != null)
					return new GatewayDataTcpIp( evberenGatewayParameters.GatewayDataTcpIpData );
				return null;
			}
			set
			{ 
				if (value == null)
					evberenGatewayParameters.GatewayDataTcpIpData = null;
				else
				{
					// Only the concrete GatewayDataTcpIp is accepted. Any other implementation of
					// the interface throws InvalidCastException at this cast.
					GatewayDataTcpIp t=(GatewayDataTcpIp) value;
					evberenGatewayParameters.GatewayDataTcpIpData=t.EvberenGatewayDataTcpIp;
				}
			}
		}
		#endregion

		#region Internal Methods
		internal bool RefreshDeviceTable()
		{
			return evberenGatewayParameters.RefreshDeviceTable();
		}
		#endregion
	}
}
