namespace Evberen.Controls.Elements.ListView
{
	public partial class ListViewPanel
	{
		/// <summary>
		/// Excel-like column label of the 0-based column index: 0 is "A", 25 "Z", 26 "AA", 701
		/// "ZZ", 702 "AAA". sign holds the letters, lowest first, so labels have at most MAX_SIGN
		/// letters.
		/// </summary>
		private string GetColMark(int index)
		{
			int count = 0;
			int rest = index;
			do
			{
				sign[count++] = rest % (lenAlphabet + 1);
				rest = rest / (lenAlphabet + 1) - 1;
			}
			while (rest >= 0 && count < MAX_SIGN);

			string mark = "";
			for (int i = count - 1; i >= 0; i--)
			{
				mark += (char)('A' + sign[i]);
			}
			return mark;
		}
	}
}
