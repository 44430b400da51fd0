using System;
using System.Globalization;

namespace Evberen.Netmanage.Core.Converter
{
	/// <summary>
	/// This class implements the conversion routines for the primitive types as defined in the XML schema specification part 2 (http://www.w3.org/TR/xmlschema-2).
	/// </summary>
	public sealed class DatatypeConverter
	{
		private DatatypeConverter()
		{
		}
		
		/// <summary>
		/// Converts a byte array into a hex string.
		/// </summary>
		/// <param name="bytes">The bytes to convert.</param>
		/// <param name="offset">The offset to convert from.</param>
		/// <param name="length">The number of bytes to convert.</param>
		/// <returns>The converted hex string.</returns>
		public static string ToHexString(byte[] bytes, int offset, int length)
		{
			char[] _hexDigitals = {
			                      	'0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'
			                      };
		
			// Two characters per byte in upper case; for example, bytes {0x3A, 0x0F} give "3A0F".
			// offset + length must lie inside bytes, or indexing throws.
			char[] chars = new char[length * 2];
			for (int i = 0; i < length; i++)
			{
				// A byte widens to 0..255, so b >> 4 and b & 0xF always index 0..15.
				int b = bytes[offset + i];
				chars[i * 2] = _hexDigitals[b >> 4];
				chars[i * 2 + 1] = _hexDigitals[b & 0xF];
			}
			return new String(chars);
		}
		
		/// <summary>
		/// Converts a hex string to a byte array.
		/// </summary>
		/// <param name="hexValue">The hex string to convert.</param>
		/// <returns>The converted byte array.</returns>
		public static byte[] FromHex(string hexValue)
		{
			if (hexValue == null)
			{
				// Null gives an empty array rather than an exception. An empty string also gives
				// an empty array, because the loop never runs.
				return new byte[0];			
			}
			
			// The input must have an even length: a trailing odd character makes Substring throw.
			// A non-hex pair makes byte.Parse throw FormatException.
			byte[] ret = new byte[hexValue.Length / 2];
			for (int i = 0; i < hexValue.Length; i += 2)
			{
				ret[i / 2] = byte.Parse(hexValue.Substring(i, 2), NumberStyles.AllowHexSpecifier, Converter.NetmanageConvertingCultureInfo.Instance);
			}
			return ret;
		}
	
		/// <summary>
		/// Converts a string to a byte array.
		/// </summary>
		/// <param name="value">The string to convert.</param>
		/// <returns>The converted byte array.</returns>
		public static byte[] ToBytes(string value)
		{
			return FromHex(value);
		}
	
		/// <summary>
		/// Converts a string to an Ascii string.
		/// </summary>
		/// <param name="value">The string to convert.</param>
		/// <returns>The converted Ascii string.</returns>
		public static string ToAscii(string value)
		{
			byte[] data = ToBytes(value);
			int length = data.Length;
			char[] chars = new char[length];
			int i;
			for (i = 0 ; i < length; i++)
			{
				// The byte order is reversed while each byte is widened to a char; for example,
				// "4142" gives "BA", not "AB".
				chars[length - i -1] = (char)data[i];
			}
			string retval = new string(chars);
			return retval;
		}
		
		/// <summary>
		/// Converts a string to a Long value.
		/// </summary>
		/// <param name="value">The string to convert.</param>
		/// <returns>The converted Long value.</returns>
		public static long ToLong(string value)
		{
			byte[] data = ToBytes(value);
			// BitConverter reads in the machine's byte order. Bytes past the eighth are ignored.
			if (data.Length >= 8)
			{
				return BitConverter.ToInt64(data, 0);
			}
			// Shorter input fills the low-index bytes and the rest stay zero. On a little-endian
			// machine, "0100" yields 1.
			byte[] tempData = new byte[8];
			for (int i = 0 ; i < data.Length; i++)
			{
				tempData[i] = data[i];
			}
			return BitConverter.ToInt64(tempData, 0);
		}
	}
}
