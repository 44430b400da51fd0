using System.Collections;
using System.Windows.Forms;

namespace Evberen.Controls.Elements.TreeListView
{
	/// <summary>
	/// The child items of a TreeListViewItem, or the top items of a TreeListView.
	/// </summary>
	public class TreeListViewItemCollection : IEnumerable
	{
		private ArrayList items = new ArrayList();
		private TreeListViewItem parent;
		private TreeListView treeListView;

		internal TreeListViewItemCollection(TreeListViewItem parent)
		{
			this.parent = parent;
		}

		internal TreeListViewItemCollection(TreeListView treeListView)
		{
			this.treeListView = treeListView;
		}

		public int Count
		{
			get {return items.Count;}
		}

		public TreeListViewItem this[int index]
		{
			get {return (TreeListViewItem)items[index];}
		}

		/// <summary>
		/// Appends the item, which must be a TreeListViewItem (ListViewItem is accepted for the
		/// clones its Clone returns). It is shown at once if its parent is expanded and shown.
		/// </summary>
		public TreeListViewItem Add(ListViewItem listViewItem)
		{
			TreeListViewItem item = (TreeListViewItem)listViewItem;
			item.SetParent(parent, treeListView);
			items.Add(item);
			TreeListView owner = parent != null ? parent.TreeListView : treeListView;
			if (owner != null && (parent == null || parent.IsExpanded && parent.IsShown))
				owner.InsertRows(item, parent == null ? owner.BaseItems.Count : parent.LastShownRow + 1);
			return item;
		}

		public void Clear()
		{
			TreeListView owner = parent != null ? parent.TreeListView : treeListView;
			foreach (TreeListViewItem item in items)
			{
				if (owner != null)
					owner.RemoveRows(item);
				item.SetParent(null, null);
			}
			items.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}
}
