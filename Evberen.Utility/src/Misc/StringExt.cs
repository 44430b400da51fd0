using System;

namespace Evberen.Utility.Misc
{
	/// <summary>
	/// String helpers.
	/// </summary>
	public class StringExt
	{
		/// <summary>
		/// Compares two strings, runs of digits by their number, so "a9" comes before "a10".
		/// </summary>
		public static int CompareStringWithNumbers(string strA, string strB, bool ignoreCase)
		{
			int a = 0;
			int b = 0;
			while (a < strA.Length && b < strB.Length)
			{
				if (Char.IsDigit(strA[a]) && Char.IsDigit(strB[b]))
				{
					int startA = a;
					int startB = b;
					while (a < strA.Length && Char.IsDigit(strA[a]))
						a++;
					while (b < strB.Length && Char.IsDigit(strB[b]))
						b++;
					string numberA = strA.Substring(startA, a - startA).TrimStart('0');
					string numberB = strB.Substring(startB, b - startB).TrimStart('0');
					int result = numberA.Length != numberB.Length ? numberA.Length.CompareTo(numberB.Length) : String.CompareOrdinal(numberA, numberB);
					if (result != 0)
						return result;
				}
				else
				{
					int result = String.Compare(strA[a].ToString(), strB[b].ToString(), ignoreCase);
					if (result != 0)
						return result;
					a++;
					b++;
				}
			}
			return (strA.Length - a).CompareTo(strB.Length - b);
		}
	}
}
