using System.Collections;

namespace Evberen.Controls.Elements.TreeListView
{
	/// <summary>
	/// The selected rows of a TreeListView, top to bottom.
	/// </summary>
	public class SelectedTreeListViewItemCollection : IEnumerable
	{
		private TreeListView treeListView;

		internal SelectedTreeListViewItemCollection(TreeListView treeListView)
		{
			this.treeListView = treeListView;
		}

		public int Count
		{
			get {return treeListView.BaseSelectedItems.Count;}
		}

		public TreeListViewItem this[int index]
		{
			get {return (TreeListViewItem)treeListView.BaseSelectedItems[index];}
		}

		public IEnumerator GetEnumerator()
		{
			return treeListView.BaseSelectedItems.GetEnumerator();
		}
	}
}
