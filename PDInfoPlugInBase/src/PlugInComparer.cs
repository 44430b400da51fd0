using System.Collections;

namespace PDInfoPlugInBase
{
	/// <summary>
	/// Orders PlugInEntryDescription items by rank, lowest first.
	/// </summary>
	public class PlugInComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			return ((PlugInEntryDescription) x).rank.CompareTo(((PlugInEntryDescription) y).rank);
		}
	}
}
