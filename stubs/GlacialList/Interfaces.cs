// Stand-in for the interfaces of the third-party GlacialComponents.Controls list control.
namespace GlacialComponents.Controls
{
	/// <summary>
	/// Sorts the items of a column in the caller's order.
	/// </summary>
	public interface IGLComparer
	{
		/// <returns>True when item1 comes before item2.</returns>
		bool CompareItems(GLItem item1, GLItem item2, int sortColumn, SortDirections sortDirection, CompareDirection direction);
	}

	/// <summary>
	/// A control that edits a cell of the list.
	/// </summary>
	public interface GLEmbeddedControl
	{
		bool GLLoad(GLItem item, GLSubItem subItem, GlacialList listctrl);

		void GLUnload();

		string GLReturnText();
	}
}
