using System;
using Evberen.Utility.Misc;

namespace Evberen.Netmanage.Core.Helper
{
	/// <summary>
	/// Converts between hex strings and binary values.
	/// </summary>
	public sealed class DatatypeConverter
	{
		private DatatypeConverter()
		{
		}
			
		/// <summary>
		/// Converts part of a byte array into a printable string. 
		/// </summary>
		/// <param name="bytes">Byte array.</param>
		/// <param name="offset">Index to extract from.</param>
		/// <param name="length">Number of bytes to extract.</param>
		/// <returns>A string in hex representation.</returns>
		public static string ToHexString(byte[] bytes, int offset, int length)
		{
			char[] chars1 = { 
								'0', 
								'1', 
								'2', 
								'3', 
								'4', 
								'5', 
								'6', 
								'7', 
								'8', 
								'9', 
								'A', 
								'B', 
								'C', 
								'D', 
								'E', 
								'F' };
			
			char[] chars2 = new char[length * 2];
			
			int k = 0;
			for(int i = 0; i < length; i++) 
			{
				int j = bytes[offset + i];
				chars2[k++] = chars1[j >> 4];
				chars2[k++] = chars1[j & 0xF];
			}
			
			return new string(chars2);
		}

		/// <summary>
		/// Decode a string representation of a hexadecimal number.
		/// </summary>
		/// <param name="hexValue">Hex string.</param>
		/// <returns>Byte array.</returns>
		public static byte[] FromHex(string hexValue)
		{
			// Null input gives an empty array.
			if (hexValue == null)
				return new byte[0];

			// The length must be even. With an odd length the last Substring throws.
			byte[] res = new byte[hexValue.Length/2];

			for(int i=0; i<hexValue.Length; i+=2)
				res[i/2] = byte.Parse(hexValue.Substring(i,2), System.Globalization.NumberStyles.HexNumber, NetmanageConvertingCultureInfo.Instance);

			return res;
		}

		/// <summary>
		/// Decodes a string in hex representaion to a byte array.
		/// </summary>
		/// <param name="value">Hex string</param>
		/// <returns>Byte array.</returns>
		public static byte[] ToBytes(string value)
		{
			return DatatypeConverter.FromHex(value);
		}

		/// <summary>
		/// Represent value as texte string.
		/// </summary>
		/// <param name="value">Hex string.</param>
		/// <returns>Text string.</returns>
		public static string ToAscii(string value)
		{
			byte[] res = DatatypeConverter.ToBytes(value);

			int length = res.Length;

			char[] ascii = new char[length];

			// The byte order is reversed, so "4142" gives "BA".
			for(int i = 0; i < length; i++)
				ascii[length-i-1] = (char)res[i];

			string stringResult = new string(ascii);

			return stringResult;
		}

		/// <summary>
		/// Construct a long from specified hex value.
		/// </summary>
		/// <param name="value">Hex strin.</param>
		/// <returns>Long.</returns>
		public static long ToLong(string value)
		{
			byte[] res = DatatypeConverter.ToBytes(value);

			// BitConverter uses machine byte order. On a little-endian machine the first hex pair
			// is the low byte: "0100" gives 1. Only the first 8 bytes are read.
			if(res.Length >= 8)
				return BitConverter.ToInt64(res, 0);
			else
			{
				// Shorter input is zero-filled in the high bytes, e.g. "FF" gives 255.
				byte[] fixedRes = new byte[8];
				for(int i=0; i<res.Length; i++)
					fixedRes[i] = res[i];

				return BitConverter.ToInt64(fixedRes, 0);
			}
		}
	}
}
