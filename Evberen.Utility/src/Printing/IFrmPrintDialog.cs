using System.Collections;

namespace Evberen.Utility.Printing
{
	/// <summary>
	/// The dialog in which the user chooses the pages to print.
	/// </summary>
	public interface IFrmPrintDialog
	{
		ArrayList Pages { get; set; }

		ArrayList ToSelectPages { get; set; }

		ArrayList HeaderPages { get; set; }

		string CheckBoxHeaderText { get; set; }

		/// <summary>
		/// The pages chosen by the user
		/// </summary>
		ArrayList ToPrintPages { get; }
	}
}
