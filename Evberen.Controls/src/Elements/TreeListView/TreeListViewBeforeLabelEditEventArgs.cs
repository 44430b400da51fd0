namespace Evberen.Controls.Elements.TreeListView
{
	/// <summary>
	/// The start of a cell edit in a TreeListView; Cancel refuses the edit.
	/// </summary>
	public class TreeListViewBeforeLabelEditEventArgs : TreeListViewLabelEditEventArgs
	{
		public TreeListViewBeforeLabelEditEventArgs(TreeListViewItem item, int columnIndex, string label)
			: base(item, columnIndex, label)
		{
		}
	}
}
