using System;
using System.Text;

namespace Evberen.Com.PDALI
{
	/// <summary>
	/// Summary description for PacDriveParameter.
	/// </summary>
	[CLSCompliant(false)]
	public class PacDriveParameter : IPacDriveParameter
	{
		#region Fields
		/// <summary>
		/// data and parametervalue mirror each other: setting either property rebuilds the other,
		/// with one char per byte.
		/// </summary>
		private uint logicalAddress;
		private uint size;
		private bool valid;
		private string parametervalue;
		private long timestamp;
		private byte[] data;
		#endregion


		/// <summary>
		/// The given size is only stored. Data is not allocated here, so data and parametervalue
		/// stay null until one of them is set.
		/// </summary>
		public PacDriveParameter(uint logicalAddress, uint size)
		{
			this.logicalAddress = logicalAddress;
			this.size = size;
		}

		#region Properties
		public string ParameterValue 
		{ 
			get{ return parametervalue; }
			set
			{
				parametervalue = value;
				// Each char is cast to a byte and keeps only its low 8 bits. The round trip
				// through Data is therefore exact only for chars up to 255. For example, 'A'
				// becomes 0x41.
				data = new byte[parametervalue.Length];
				for (int i=0; i<parametervalue.Length; i++)
				{
					data[i] = (byte)parametervalue[i];
				}
			}
		}
		public byte[] Data 
		{ 
			get{ return data; }
			set
			{
				data = value;
				parametervalue = ByteArrayToString(data);
			}
		}
		[CLSCompliant(false)]
		public uint LogicalAddress 
		{ 
			get{ return logicalAddress; }
			set{ logicalAddress = value;}
		}
		public uint Size 
		{ 
			get{ return size; }
			set{ size = value;}
		}
		public bool Valid 
		{ 
			get{ return valid; }
			set{ valid = value;}
		}
		public long Timestamp 
		{ 
			get{ return timestamp; }
			set{ timestamp = value;}
		}
		#endregion

		#region Methods
		/// <summary>
		/// This method returns the valid flag. This method is obsolte use the property Valid instead
		/// </summary>
		/// <returns>The valid flag</returns>
		public bool IsDataValid()
		{
			return Valid;
		}
		/// <summary>
		/// This method returns the timestamp. This method is obsolte use the property Timestamp instead
		/// </summary>
		/// <returns>The timestamp</returns>
		public long GetTimestamp()
		{
			return Timestamp;
		}

		/// <summary>
		/// This method returns the parameter as a <see cref="System.String"/>
		/// </summary>
		/// <returns><see cref="System.String"/></returns>
		public string GetAsSTRING()
		{
			// The text is cut at the first NUL byte, so padded buffers return only the part before
			// it. For example, the bytes 41 42 00 00 give "AB".
			string psz = ByteArrayToString(data);
			int size = psz.IndexOf( '\0' );
			if ( size != -1 ) return psz.Substring( 0, size );
			return psz;
		}

		/// <summary>
		/// This method returns the parameter as a <see cref="System.Boolean"/>
		/// </summary>
		/// <returns><see cref="System.Boolean"/></returns>
		public bool GetAsBOOL()                                  
		{
			// Each GetAs method returns 0 or false when data holds fewer bytes than the type
			// needs, and otherwise reads from offset 0. Extra bytes are ignored.
			if (data.Length<1)
				return false;
			return BitConverter.ToBoolean(data, 0);
		}

		/// <summary>
		/// This method returns the parameter as a <see cref="System.UInt16"/>
		/// </summary>
		/// <returns><see cref="System.UInt16"/></returns>
		[CLSCompliant(false)]
		public  ushort GetAsWORD()                               
		{
			if (data.Length<2)
				return 0;
			// BitConverter uses the machine's byte order. On little-endian hardware the bytes 34
			// 12 give 0x1234.
			return BitConverter.ToUInt16(data, 0);
		}

		/// <summary>
		/// This method returns the parameter as a <see cref="System.UInt32"/>
		/// </summary>
		/// <returns><see cref="System.UInt32"/></returns>
		[CLSCompliant(false)]
		public  uint GetAsDWORD()                                
		{			
			if (data.Length<4)
				return 0;
			return BitConverter.ToUInt32(data, 0);
		}

		/// <summary>
		/// This method returns the parameter as a <see cref="System.Byte"/>
		/// </summary>
		/// <returns><see cref="System.Byte"/></returns>
		[CLSCompliant(false)]
		public  byte GetAsUSINT()                                
		{			
			if (data.Length<1)
				return 0;
			return data[0];
		}

		/// <summary>
		/// This method returns the parameter as a <see cref="System.UInt16"/>
		/// </summary>
		/// <returns><see cref="System.UInt16"/></returns>
		[CLSCompliant(false)]
		public  ushort GetAsUINT()                               
		{			
			if (data.Length<2)
				return 0;
			return BitConverter.ToUInt16(data, 0);
		}

		/// <summary>
		/// This method returns the parameter as a <see cref="System.UInt32"/>
		/// </summary>
		/// <returns><see cref="System.UInt32"/></returns>
		[CLSCompliant(false)]
		public  uint GetAsUDINT()                                
		{			
			if (data.Length<4)
				return 0;
			return BitConverter.ToUInt32(data, 0);
		}

		/// <summary>
		/// This method returns the parameter as a <see cref="System.Byte"/>
		/// </summary>
		/// <returns><see cref="System.Byte"/></returns>
		public  byte GetAsSINT()                                
		{			
			// The first byte is returned unchanged as a byte, so 0xFF reads as 255.
			if (data.Length<1)
				return 0;
			return data[0];
		}

		/// <summary>
		/// This method returns the parameter as a <see cref="System.Int16"/>
		/// </summary>
		/// <returns><see cref="System.Int16"/></returns>
		public  short GetAsINT()                                 
		{			
			if (data.Length<2)
				return 0;
			return BitConverter.ToInt16(data, 0);
		}

		/// <summary>
		/// This method returns the parameter as a <see cref="System.Int32"/>
		/// </summary>
		/// <returns><see cref="System.Int32"/></returns>
		public  int GetAsDINT()                                  
		{			
			if (data.Length<4)
				return 0;
			return BitConverter.ToInt32(data, 0);
		}

		/// <summary>
		/// This method returns the parameter as a <see cref="System.Single"/>
		/// </summary>
		/// <returns><see cref="System.Single"/></returns>
		public  float GetAsREAL()                                
		{			
			if (data.Length<4)
				return 0;
			return BitConverter.ToSingle(data, 0);
		}

		/// <summary>
		/// This method returns the parameter as a <see cref="System.Double"/>
		/// </summary>
		/// <returns><see cref="System.Double"/></returns>
		public  double GetAsLREAL()                              
		{			
			if (data.Length<8)
				return 0;
			return BitConverter.ToDouble(data, 0);
		}

		/// <summary>
		/// This method returns the parameter as a <see cref="System.UInt32"/>
		/// </summary>
		/// <returns><see cref="System.UInt32"/></returns>
		[CLSCompliant(false)]
		public  uint GetAsDT()                                  
		{	
			if (data.Length<4)
				return 0;
			return BitConverter.ToUInt32(data, 0);
		}

		/// <summary>
		/// parametervalue must have been set, either directly or through Data, before this is
		/// called.
		/// </summary>
		public override string ToString()
		{
			string psz = "";
			string hex = "hex: ";
			string dec = "dec: ";
			for (int i=0; i<parametervalue.Length; i++)
			{
				// Each char is shown as its byte value, in hex without padding and in decimal. For
				// example, 0x0A prints as "A" and "10".
				hex += ((byte)parametervalue[i]).ToString("X") + " ";
				dec += ((byte)parametervalue[i]).ToString("d") + " ";
			}
			psz  = "GetLogicalAddress: " + logicalAddress.ToString("X");
			psz += "\nGetSize: " + size.ToString("d");
			psz += "\nTimestamp: " + timestamp.ToString("d");
			psz += "\nIsDataValid: " + (valid? "TRUE" : "FALSE");
			psz += "\nGetAsString: " + GetAsSTRING();
			psz += "\n" + hex;
			psz += "\n" + dec;
			psz += "\nGetAsBOOL: " + (GetAsBOOL()? "true" : "false");
			psz += "\nGetAsWORD: " + GetAsWORD().ToString("X");
			psz += "\nGetAsDWORD: " + GetAsDWORD().ToString("X");
			psz += "\nGetAsUSINT: " + GetAsUSINT().ToString();
			psz += "\nGetAsUINT: " + GetAsUINT().ToString();
			psz += "\nGetAsUDINT: " + GetAsUDINT().ToString();
			psz += "\nGetAsSINT: " + GetAsSINT().ToString("d");
			psz += "\nGetAsINT: " + GetAsINT().ToString("d");
			psz += "\nGetAsDINT: " + GetAsDINT().ToString("d");
			psz += "\nGetAsREAL: " + GetAsREAL().ToString("f");
			psz += "\nGetAsLREAL: " + GetAsLREAL().ToString("f");
			psz += "\nGetAsDT: " + GetAsDT().ToString("d");
			return psz;
		}
		#endregion


		/// <summary>
		/// Each byte becomes the char with the same code (0 to 255), with no text encoding applied.
		/// </summary>
		private string ByteArrayToString(byte[] content)
		{
			StringBuilder output = new StringBuilder(content.Length);

			foreach( byte c in content )
			{
				output.Append( (char)c );
			}

			return output.ToString();
		}
	}
}
