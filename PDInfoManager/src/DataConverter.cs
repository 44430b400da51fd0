/*
 * Formats a numeric string as a prefixed hexadecimal or binary literal according to a field type,
 * and returns any other value unchanged.
 */
using System;
using System.Text;

namespace PDInfoManager
{

	public class DataConverter
	{
		public static string ConvertValueByFieldtype(string fieldtype, string sourceValue)
		{
			string retVal = sourceValue;

			if (fieldtype == null)
				return retVal;

			try
			{
				// Field types are compared without regard to case. "255" as HEX gives "16#FF". A
				// value that fails to parse is swallowed, and the original string comes back.
				if (fieldtype.ToUpper() == "HEX")
					retVal = String.Format("16#{0:X1}", Int64.Parse(sourceValue));
				else
					if (fieldtype.ToUpper() == "BIN")
						retVal = LongToBin(Int64.Parse(sourceValue));
			}
			catch {}

			return retVal;
		}

		public static string LongToBin(long val)
		{
			// Each hex digit expands to four bits, then leading zeros are dropped. For 5 that is
			// "0101" and then "2#101"; 0 has no 1 and gives "2#0".
			string hex = String.Format("{0:X1}", val);
			StringBuilder sb = new StringBuilder();
			for (int i=0;i<hex.Length;i++)
			{
				switch (hex[i])
				{
					case '0' : sb.Append("0000"); break;
					case '1' : sb.Append("0001"); break; 
					case '2' : sb.Append("0010"); break;
					case '3' : sb.Append("0011"); break;
					case '4' : sb.Append("0100"); break;
					case '5' : sb.Append("0101"); break;
					case '6' : sb.Append("0110"); break;
					case '7' : sb.Append("0111"); break;
					case '8' : sb.Append("1000"); break;
					case '9' : sb.Append("1001"); break;
					case 'A' : sb.Append("1010"); break;
					case 'B' : sb.Append("1011"); break;
					case 'C' : sb.Append("1100"); break;
					case 'D' : sb.Append("1101"); break;
					case 'E' : sb.Append("1110"); break;
					case 'F' : sb.Append("1111"); break;
				}
			}

			String strRet = sb.ToString();
			int index = strRet.IndexOf("1");

			if (index == -1)
				return "2#0";
			else
				return "2#" + strRet.Substring(index);
		}
	}
}
