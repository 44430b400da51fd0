using System;
using System.Text;

namespace Evberen.Utility.Misc
{
	/// <summary>
	/// Little-endian numbers and one-byte characters in byte buffers.
	/// </summary>
	public class BitConverterExt
	{
		private static Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");

		public static void Int32ToTwoBytes(int value, byte[] data, int start)
		{
			data[start] = (byte)value;
			data[start + 1] = (byte)(value >> 8);
		}

		public static void Int32ToFourBytes(int value, byte[] data, int start)
		{
			Int32ToTwoBytes(value, data, start);
			Int32ToTwoBytes(value >> 16, data, start + 2);
		}

		/// <summary>
		/// Writes the first length characters of text, one byte each.
		/// </summary>
		public static void StringToBytes(string text, byte[] data, int start, int length)
		{
			Latin1.GetBytes(text, 0, length, data, start);
		}

		public static string BytesToString(byte[] data)
		{
			return BytesToString(data, 0, data.Length);
		}

		public static string BytesToString(byte[] data, int start, int length)
		{
			return Latin1.GetString(data, start, length);
		}
	}
}
