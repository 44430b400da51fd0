using System.Collections;
using System.Windows.Forms;

namespace Evberen.Controls.Elements.TreeListView
{
	/// <summary>
	/// Row of a TreeListView with child rows (Items), shown below it while it is expanded and
	/// indented one step per level.
	/// </summary>
	public class TreeListViewItem : ListViewItem
	{
		private TreeListViewItemCollection items;
		private TreeListViewItem parent;
		private TreeListView ownerTreeListView;
		private bool isExpanded = false;

		public TreeListViewItem(string text) : base(text)
		{
			items = new TreeListViewItemCollection(this);
		}

		public TreeListViewItem(string text, int imageIndex) : base(text, imageIndex)
		{
			items = new TreeListViewItemCollection(this);
		}

		public TreeListViewItemCollection Items
		{
			get {return items;}
		}

		/// <summary>
		/// The item this one is a child of; null for a top item.
		/// </summary>
		public TreeListViewItem Parent
		{
			get {return parent;}
		}

		/// <summary>
		/// The tree the item belongs to, through its top item; null before it is added to one.
		/// </summary>
		public TreeListView TreeListView
		{
			get
			{
				TreeListViewItem top = this;
				while (top.parent != null)
					top = top.parent;
				return top.ownerTreeListView;
			}
		}

		public bool IsExpanded
		{
			get {return isExpanded;}
		}

		public int Level
		{
			get {return parent == null ? 0 : parent.Level + 1;}
		}

		/// <summary>
		/// The texts from the top item down to this one, joined by backslashes, e.g. "All\Logger 1".
		/// </summary>
		public string FullPath
		{
			get {return parent == null ? Text : parent.FullPath + "\\" + Text;}
		}

		/// <summary>
		/// The items above this one, the top item first.
		/// </summary>
		public TreeListViewItem[] ParentsInHierarch
		{
			get
			{
				ArrayList parents = new ArrayList();
				for (TreeListViewItem item = parent; item != null; item = item.parent)
				{
					parents.Insert(0, item);
				}
				return (TreeListViewItem[])parents.ToArray(typeof(TreeListViewItem));
			}
		}

		public void Expand()
		{
			if (isExpanded)
				return;
			isExpanded = true;
			if (IsShown)
			{
				int row = Index + 1;
				foreach (TreeListViewItem child in items)
				{
					row = TreeListView.InsertRows(child, row);
				}
			}
		}

		public void Collapse()
		{
			if (!isExpanded)
				return;
			if (IsShown)
			{
				foreach (TreeListViewItem child in items)
				{
					TreeListView.RemoveRows(child);
				}
			}
			isExpanded = false;
		}

		/// <summary>
		/// Expands the items above this one and scrolls the list to it.
		/// </summary>
		public new void EnsureVisible()
		{
			foreach (TreeListViewItem item in ParentsInHierarch)
			{
				item.Expand();
			}
			if (IsShown)
				base.EnsureVisible();
		}

		/// <summary>
		/// Copy of the row (texts, colours, image, tag, check) without its children.
		/// </summary>
		public override object Clone()
		{
			TreeListViewItem clone = new TreeListViewItem(Text, ImageIndex);
			for (int i = 1; i < SubItems.Count; i++)
			{
				clone.SubItems.Add(SubItems[i].Text);
			}
			clone.UseItemStyleForSubItems = UseItemStyleForSubItems;
			clone.BackColor = BackColor;
			clone.ForeColor = ForeColor;
			clone.Font = Font;
			clone.Tag = Tag;
			clone.Checked = Checked;
			return clone;
		}

		/// <summary>
		/// True while the row is in the list, i.e. all items above it are expanded.
		/// </summary>
		internal bool IsShown
		{
			get {return ListView != null;}
		}

		/// <summary>
		/// The list row of the last shown row of this item and its descendants.
		/// </summary>
		internal int LastShownRow
		{
			get
			{
				TreeListViewItem last = this;
				while (last.isExpanded)
				{
					TreeListViewItem shownChild = null;
					for (int i = last.items.Count - 1; i >= 0 && shownChild == null; i--)
					{
						if (last.items[i].IsShown)
							shownChild = last.items[i];
					}
					if (shownChild == null)
						break;
					last = shownChild;
				}
				return last.Index;
			}
		}

		internal void SetParent(TreeListViewItem parent, TreeListView ownerTreeListView)
		{
			this.parent = parent;
			this.ownerTreeListView = ownerTreeListView;
		}

		internal void SetExpandedAll(bool expanded)
		{
			isExpanded = expanded && items.Count > 0;
			foreach (TreeListViewItem child in items)
			{
				child.SetExpandedAll(expanded);
			}
		}
	}
}
