/*
 * Wraps an EvberenGatewayDataTcpIp that holds a gateway address plus message and service ports,
 * forwards each property to it, and converts it to and from XML child elements. Import reads
 * Address, MessagePort and ServicePort and replaces the wrapped object; Export appends those three
 * plus the read-only Size.
 */
using System;
using System.Xml;

namespace Evberen.Com.PDALI
{
	/// <summary>
	/// GatewayData TCP/IP class
	/// </summary>
	[CLSCompliant(false)]
	public class GatewayDataTcpIp : IGatewayDataTcpIp
	{
		#region Fields
		/// <summary>
		/// The second constructor stores the given instance by reference, so the property setters
		/// here change that same object.
		/// </summary>
		private EvberenGatewayDataTcpIp evberenGatewayDataTcpIp;
		#endregion


		#region Constructors 
		public GatewayDataTcpIp( string address, ulong messagePort, ulong servicePort )
		{
			evberenGatewayDataTcpIp = new EvberenGatewayDataTcpIp( address, messagePort, servicePort );
		}

		public GatewayDataTcpIp( EvberenGatewayDataTcpIp evberenGatewayDataTcpIp )
		{
			this.evberenGatewayDataTcpIp=evberenGatewayDataTcpIp;
		}

		public GatewayDataTcpIp( XmlNode data )
		{
			Import(data );
		}
		#endregion


		#region Universal Methods

		public void Import( XmlNode data )
		{
			// Each child element must exist, or InnerText is read from null and throws;
			// ulong.Parse throws on text that is not a non-negative integer.
			string address = data.SelectSingleNode("Address").InnerText;
			ulong messagePort = ulong.Parse(data.SelectSingleNode("MessagePort").InnerText);
			ulong servicePort = ulong.Parse(data.SelectSingleNode("ServicePort").InnerText);

			evberenGatewayDataTcpIp=new EvberenGatewayDataTcpIp( address, messagePort, servicePort);
		}
		
		public void Export( XmlNode data )
		{
			data.AppendChild( data.OwnerDocument.CreateElement("Address")).InnerText = Address;
			data.AppendChild( data.OwnerDocument.CreateElement("MessagePort")).InnerText = MessagePort.ToString();
			data.AppendChild( data.OwnerDocument.CreateElement("ServicePort")).InnerText = ServicePort.ToString();
			// Import ignores this element, because Size comes from the wrapped object and has no
			// setter here.
			data.AppendChild( data.OwnerDocument.CreateElement("Size")).InnerText = Size.ToString();
		}
		#endregion
		#region Property Methods

		public string Address
		{ 
			get{ return evberenGatewayDataTcpIp.Address; }
			set{ evberenGatewayDataTcpIp.Address = value; }		
		}
		
		[CLSCompliant(false)]
		public ulong MessagePort
		{ 
			get{ return evberenGatewayDataTcpIp.MessagePort; }
			set{ evberenGatewayDataTcpIp.MessagePort = value; }		
		}

		[CLSCompliant(false)]
		public ulong ServicePort
		{ 
			get{ return evberenGatewayDataTcpIp.ServicePort; }
			set{ evberenGatewayDataTcpIp.ServicePort = value; }		
		}

		[CLSCompliant(false)]
		public ulong Size
		{ 
			get{ return evberenGatewayDataTcpIp.Size; }		
		}
		#endregion

		#region Internal Property Methods
		public EvberenGatewayDataTcpIp EvberenGatewayDataTcpIp
		{ get{ return evberenGatewayDataTcpIp; }}
		#endregion
	}
}
