namespace Evberen.Utility.Printing
{
	/// <summary>
	/// A page that the PrintManager prints as HTML.
	/// </summary>
	public interface IPrintPage
	{
		/// <summary>
		/// Fills info with the title and HTML of the page; false leaves the page out.
		/// </summary>
		bool PreparePrint(PrintInfo info);

		string PrintPageName { get; }

		/// <summary>
		/// Header pages are offered apart from the other pages.
		/// </summary>
		bool IsHeaderPage { get; }

		/// <summary>
		/// Pages are printed in ascending rank.
		/// </summary>
		int PrintRank { get; }
	}
}
