using System.ComponentModel;

namespace Evberen.Controls.Elements.TreeListView
{
	/// <summary>
	/// The edit of a cell's text in a TreeListView: the item, the column and the new text (null
	/// when the edit was given up). Cancel keeps the old text.
	/// </summary>
	public class TreeListViewLabelEditEventArgs : CancelEventArgs
	{
		private TreeListViewItem item;
		private int columnIndex;
		private string label;

		public TreeListViewLabelEditEventArgs(TreeListViewItem item, int columnIndex, string label)
		{
			this.item = item;
			this.columnIndex = columnIndex;
			this.label = label;
		}

		public TreeListViewItem Item
		{
			get {return item;}
		}

		public int ColumnIndex
		{
			get {return columnIndex;}
		}

		public string Label
		{
			get {return label;}
		}
	}
}
