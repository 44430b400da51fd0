using System;
using System.Drawing;
using System.Windows.Forms;

namespace Evberen.Controls.Elements.TreeListView
{
	/// <summary>
	/// ListView whose rows form a tree: Items holds the top items, each TreeListViewItem its
	/// children. The list shows a row for every item whose parents are all expanded; the first
	/// column is indented by level and shows a +/- box for items with children. A click on the
	/// box, a double click or the Right/Left (+/-) keys expand and collapse a row.
	/// </summary>
	public class TreeListView : System.Windows.Forms.ListView
	{
		private const int INDENT = 16;

		private TreeListViewItemCollection items;
		private SelectedTreeListViewItemCollection selectedItems;

		public new event TreeListViewBeforeLabelEditEventHandler BeforeLabelEdit;

		public new event TreeListViewLabelEditEventHandler AfterLabelEdit;

		public TreeListView()
		{
			items = new TreeListViewItemCollection(this);
			selectedItems = new SelectedTreeListViewItemCollection(this);
			View = View.Details;
			OwnerDraw = true;
			// Rows whose first column is empty can be clicked anywhere: Mono's ListView otherwise
			// hit-tests only the first column's text.
			FullRowSelect = true;
		}

		/// <summary>
		/// The top items.
		/// </summary>
		public new TreeListViewItemCollection Items
		{
			get {return items;}
		}

		public new SelectedTreeListViewItemCollection SelectedItems
		{
			get {return selectedItems;}
		}

		/// <summary>
		/// Number of items on all levels.
		/// </summary>
		public int ItemsCount
		{
			get {return CountItems(items);}
		}

		internal ListViewItemCollection BaseItems
		{
			get {return base.Items;}
		}

		internal SelectedListViewItemCollection BaseSelectedItems
		{
			get {return base.SelectedItems;}
		}

		public void ExpandAll()
		{
			SetExpandedAll(true);
		}

		public void CollapseAll()
		{
			SetExpandedAll(false);
		}

		/// <summary>
		/// The row and column at a point of the client area: item is null outside the rows, the
		/// column is counted from the column widths.
		/// </summary>
		public int GetSubItemAt(int x, int y, out TreeListViewItem item)
		{
			item = GetItemAt(x, y) as TreeListViewItem;
			int right = 0;
			for (int i = 0; i < Columns.Count; i++)
			{
				right += Columns[i].Width;
				if (x < right)
					return i;
			}
			return 0;
		}

		/// <summary>
		/// Shows the item and its expanded descendants from the given list row on; returns the row
		/// after them.
		/// </summary>
		internal int InsertRows(TreeListViewItem item, int row)
		{
			item.IndentCount = item.Level;
			base.Items.Insert(row++, item);
			if (item.IsExpanded)
			{
				foreach (TreeListViewItem child in item.Items)
				{
					row = InsertRows(child, row);
				}
			}
			return row;
		}

		internal void RemoveRows(TreeListViewItem item)
		{
			foreach (TreeListViewItem child in item.Items)
			{
				if (child.IsShown)
					RemoveRows(child);
			}
			if (item.IsShown)
				base.Items.Remove(item);
		}

		private void SetExpandedAll(bool expanded)
		{
			BeginUpdate();
			base.Items.Clear();
			int row = 0;
			foreach (TreeListViewItem item in items)
			{
				item.SetExpandedAll(expanded);
				row = InsertRows(item, row);
			}
			EndUpdate();
		}

		private static int CountItems(TreeListViewItemCollection items)
		{
			int count = items.Count;
			foreach (TreeListViewItem item in items)
			{
				count += CountItems(item.Items);
			}
			return count;
		}

		protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
		{
			e.DrawDefault = true;
			base.OnDrawColumnHeader(e);
		}

		/// <summary>
		/// The first column of a tree row: indent, +/- box, image and text; the others as usual.
		/// </summary>
		protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
		{
			TreeListViewItem item = e.Item as TreeListViewItem;
			if (e.ColumnIndex != 0 || item == null)
			{
				e.DrawDefault = true;
				base.OnDrawSubItem(e);
				return;
			}
			Graphics g = e.Graphics;
			Rectangle bounds = new Rectangle(e.Bounds.Left, e.Bounds.Top, Columns[0].Width, e.Bounds.Height);
			bool selected = item.Selected;
			using (SolidBrush back = new SolidBrush(selected ? SystemColors.Highlight : item.BackColor))
			{
				g.FillRectangle(back, bounds);
			}
			int x = bounds.Left + item.Level * INDENT;
			if (item.Items.Count > 0)
			{
				Rectangle box = new Rectangle(x + 4, bounds.Top + (bounds.Height - 9) / 2, 8, 8);
				g.FillRectangle(Brushes.White, box);
				g.DrawRectangle(Pens.Gray, box);
				g.DrawLine(Pens.Black, box.Left + 2, box.Top + 4, box.Right - 2, box.Top + 4);
				if (!item.IsExpanded)
					g.DrawLine(Pens.Black, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
			}
			x += INDENT;
			if (SmallImageList != null && item.ImageIndex >= 0 && item.ImageIndex < SmallImageList.Images.Count)
			{
				SmallImageList.Draw(g, x, bounds.Top + (bounds.Height - SmallImageList.ImageSize.Height) / 2, item.ImageIndex);
				x += SmallImageList.ImageSize.Width + 2;
			}
			Rectangle textBounds = new Rectangle(x, bounds.Top, Math.Max(0, bounds.Right - x), bounds.Height);
			TextRenderer.DrawText(g, item.Text, item.Font, textBounds, selected ? SystemColors.HighlightText : item.ForeColor,
				TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			TreeListViewItem item = GetItemAt(e.X, e.Y) as TreeListViewItem;
			if (e.Button == MouseButtons.Left && item != null && item.Items.Count > 0)
			{
				int boxLeft = item.Bounds.Left + item.Level * INDENT;
				if (e.X >= boxLeft && e.X < boxLeft + INDENT)
				{
					if (item.IsExpanded)
						item.Collapse();
					else
						item.Expand();
				}
			}
			base.OnMouseDown(e);
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			if (selectedItems.Count > 0)
			{
				TreeListViewItem item = selectedItems[0];
				if (item.IsExpanded)
					item.Collapse();
				else
					item.Expand();
			}
			base.OnDoubleClick(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (selectedItems.Count > 0)
			{
				if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Add)
					selectedItems[0].Expand();
				else if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Subtract)
					selectedItems[0].Collapse();
			}
			base.OnKeyDown(e);
		}

		protected override void OnBeforeLabelEdit(LabelEditEventArgs e)
		{
			if (BeforeLabelEdit != null)
			{
				TreeListViewBeforeLabelEditEventArgs args = new TreeListViewBeforeLabelEditEventArgs((TreeListViewItem)base.Items[e.Item], 0, e.Label);
				BeforeLabelEdit(this, args);
				e.CancelEdit = args.Cancel;
			}
		}

		protected override void OnAfterLabelEdit(LabelEditEventArgs e)
		{
			if (AfterLabelEdit != null)
			{
				TreeListViewLabelEditEventArgs args = new TreeListViewLabelEditEventArgs((TreeListViewItem)base.Items[e.Item], 0, e.Label);
				AfterLabelEdit(this, args);
				e.CancelEdit = args.Cancel;
			}
		}
	}
}
