// Stand-in for the third-party GlacialComponents.Controls list control (GlacialList), which
// no registry serves: a small owner-drawn list with a header, images, selection, sorting and
// column resizing, with the members that Evberen.Netmanage.Controls and
// Evberen.Netmanage.Core use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace GlacialComponents.Controls
{
	public class GlacialList : ScrollableControl
	{
		public delegate void ClickedEventHandler(object source, ClickEventArgs e);

		private const int ResizeMargin = 3;

		private readonly GLColumnCollection columns;
		private readonly GLItemCollection items;
		private GLColumn resizingColumn;
		private int resizeStartX;
		private int resizeStartWidth;

		public GlacialList()
		{
			this.columns = new GLColumnCollection(this);
			this.items = new GLItemCollection(this);
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			this.AutoScroll = true;
			this.BackColor = SystemColors.Window;
			this.ItemHeight = 18;
			this.HeaderHeight = 22;
			this.HeaderVisible = true;
			this.Selectable = true;
			this.AllowColumnResize = true;
			this.GridColor = SystemColors.Control;
			this.SelectionColor = SystemColors.Highlight;
			this.SelectedTextColor = SystemColors.HighlightText;
			this.AlternateBackground = SystemColors.Window;
		}

		public event ClickedEventHandler ColumnClickedEvent;

		public event ClickedEventHandler SelectedIndexChanged;

		public event ChangedEventHandler ColumnChangedEvent;

		public GLColumnCollection Columns
		{
			get { return this.columns; }
		}

		public GLItemCollection Items
		{
			get { return this.items; }
		}

		/// <summary>
		/// Gets the number of items.
		/// </summary>
		public int Count
		{
			get { return this.items.Count; }
		}

		/// <summary>
		/// Gets the indices of the selected items.
		/// </summary>
		public ArrayList SelectedIndicies
		{
			get
			{
				ArrayList indices = new ArrayList();
				for (int i = 0; i < this.items.Count; i++)
				{
					if (this.items[i].Selected)
					{
						indices.Add(i);
					}
				}
				return indices;
			}
		}

		public ImageList ImageList { get; set; }

		public int ItemHeight { get; set; }

		public int HeaderHeight { get; set; }

		public bool HeaderVisible { get; set; }

		public bool HeaderWordWrap { get; set; }

		public bool ItemWordWrap { get; set; }

		public bool AutoHeight { get; set; }

		public bool Selectable { get; set; }

		public bool AllowMultiselect { get; set; }

		public bool AllowColumnResize { get; set; }

		public bool FullRowSelect { get; set; }

		public bool AlternatingColors { get; set; }

		public Color AlternateBackground { get; set; }

		public bool BackgroundStretchToFit { get; set; }

		public GLControlStyles ControlStyle { get; set; }

		public Color GridColor { get; set; }

		public GLGridLines GridLines { get; set; }

		public GLGridLineStyles GridLineStyle { get; set; }

		public GLGridTypes GridTypes { get; set; }

		public bool HotColumnTracking { get; set; }

		public bool HotItemTracking { get; set; }

		public Color HotTrackingColor { get; set; }

		public bool HoverEvents { get; set; }

		public int HoverTime { get; set; }

		public Color SelectionColor { get; set; }

		public Color SelectedTextColor { get; set; }

		public bool ShowBorder { get; set; }

		public bool ShowFocusRect { get; set; }

		public SortTypes SortType { get; set; }

		public Color SuperFlatHeaderColor { get; set; }

		private int HeaderBottom
		{
			get { return this.HeaderVisible ? this.HeaderHeight : 0; }
		}

		/// <summary>
		/// Finds the region, the item, the column and the position in the cell at a point of the control.
		/// </summary>
		public void InterpretCoords(int x, int y, out GLListRegion listRegion, out int cellX, out int cellY, out int nItem, out int nColumn, out ListStates state)
		{
			state = this.resizingColumn == null ? ListStates.stateNone : ListStates.stateColumnResizing;
			int listX = x - this.AutoScrollPosition.X;
			cellX = listX;
			nColumn = -1;
			int left = 0;
			for (int i = 0; i < this.columns.Count; i++)
			{
				if (listX >= left && listX < left + this.columns[i].Width)
				{
					nColumn = i;
					cellX = listX - left;
					break;
				}
				left += this.columns[i].Width;
			}
			if (y < this.HeaderBottom)
			{
				listRegion = GLListRegion.header;
				nItem = -1;
				cellY = y;
				return;
			}
			int listY = y - this.HeaderBottom - this.AutoScrollPosition.Y;
			listRegion = GLListRegion.client;
			nItem = listY / this.ItemHeight;
			cellY = listY % this.ItemHeight;
		}

		/// <summary>
		/// Sorts the items by the column, in its LastSortState, with its ExternalComparer if it has one.
		/// </summary>
		public void SortColumn(int index)
		{
			GLColumn column = this.columns[index];
			List<GLItem> sorted = new List<GLItem>();
			foreach (GLItem item in this.items)
			{
				int position = sorted.Count;
				while (position > 0 && this.IsBefore(item, sorted[position - 1], column, index))
				{
					position--;
				}
				sorted.Insert(position, item);
			}
			for (int i = 0; i < sorted.Count; i++)
			{
				this.items[i] = sorted[i];
			}
			this.Invalidate();
		}

		internal void UpdateSize()
		{
			int width = 0;
			foreach (GLColumn column in this.columns)
			{
				width += column.Width;
			}
			this.AutoScrollMinSize = new Size(width, this.HeaderBottom + this.items.Count * this.ItemHeight);
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			int scrollX = this.AutoScrollPosition.X;
			using (Pen gridPen = new Pen(this.GridColor))
			{
				for (int row = 0; row < this.items.Count; row++)
				{
					int top = this.HeaderBottom + row * this.ItemHeight + this.AutoScrollPosition.Y;
					if (top + this.ItemHeight < this.HeaderBottom || top > this.Height)
					{
						continue;
					}
					GLItem item = this.items[row];
					Color back = item.Selected ? this.SelectionColor : (this.AlternatingColors && row % 2 == 1 ? this.AlternateBackground : this.BackColor);
					using (Brush brush = new SolidBrush(back))
					{
						graphics.FillRectangle(brush, 0, top, this.Width, this.ItemHeight);
					}
					int left = scrollX;
					for (int column = 0; column < this.columns.Count; column++)
					{
						Rectangle cell = new Rectangle(left, top, this.columns[column].Width, this.ItemHeight);
						if (column < item.SubItems.Count)
						{
							GLSubItem subItem = item.SubItems[column];
							this.DrawCell(graphics, cell, subItem.Text, subItem.ImageIndex, item.Selected ? this.SelectedTextColor : subItem.ForeColor);
						}
						if (this.GridLines == GLGridLines.gridVertical || this.GridLines == GLGridLines.gridBoth)
						{
							graphics.DrawLine(gridPen, cell.Right - 1, cell.Top, cell.Right - 1, cell.Bottom);
						}
						left += cell.Width;
					}
					if (this.GridLines == GLGridLines.gridHorizontal || this.GridLines == GLGridLines.gridBoth)
					{
						graphics.DrawLine(gridPen, 0, top + this.ItemHeight - 1, this.Width, top + this.ItemHeight - 1);
					}
				}
			}
			if (this.HeaderVisible)
			{
				int left = scrollX;
				foreach (GLColumn column in this.columns)
				{
					Rectangle cell = new Rectangle(left, 0, column.Width, this.HeaderHeight);
					ControlPaint.DrawButton(graphics, cell, ButtonState.Normal);
					this.DrawCell(graphics, cell, column.Text, column.ImageIndex, SystemColors.ControlText);
					left += column.Width;
				}
			}
			base.OnPaint(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			this.Focus();
			GLListRegion region;
			int cellX;
			int cellY;
			int nItem;
			int nColumn;
			ListStates state;
			this.InterpretCoords(e.X, e.Y, out region, out cellX, out cellY, out nItem, out nColumn, out state);
			GLColumn border = this.GetColumnAtBorder(e.X);
			if (region == GLListRegion.header && this.AllowColumnResize && border != null)
			{
				this.resizingColumn = border;
				this.resizeStartX = e.X;
				this.resizeStartWidth = border.Width;
			}
			else if (region == GLListRegion.header && nColumn >= 0 && this.ColumnClickedEvent != null)
			{
				this.ColumnClickedEvent(this, new ClickEventArgs(-1, nColumn));
			}
			else if (region == GLListRegion.client && this.Selectable && nItem < this.items.Count)
			{
				bool toggle = this.AllowMultiselect && (Control.ModifierKeys & Keys.Control) == Keys.Control;
				if (!toggle)
				{
					foreach (GLItem item in this.items)
					{
						item.Selected = false;
					}
				}
				this.items[nItem].Selected = !toggle || !this.items[nItem].Selected;
				this.Invalidate();
				if (this.SelectedIndexChanged != null)
				{
					this.SelectedIndexChanged(this, new ClickEventArgs(nItem, nColumn));
				}
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (this.resizingColumn != null)
			{
				this.resizingColumn.Width = Math.Max(1, this.resizeStartWidth + e.X - this.resizeStartX);
				this.UpdateSize();
			}
			else
			{
				bool onBorder = e.Y < this.HeaderBottom && this.AllowColumnResize && this.GetColumnAtBorder(e.X) != null;
				this.Cursor = onBorder ? Cursors.VSplit : Cursors.Default;
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			GLColumn column = this.resizingColumn;
			this.resizingColumn = null;
			if (column != null && this.ColumnChangedEvent != null)
			{
				this.ColumnChangedEvent(this, new ChangedEventArgs(ChangedTypes.ColumnWidthChanged, column, null, null));
				this.UpdateSize();
			}
			base.OnMouseUp(e);
		}

		private void DrawCell(Graphics graphics, Rectangle cell, string text, int imageIndex, Color color)
		{
			int textLeft = cell.Left + 2;
			if (this.ImageList != null && imageIndex >= 0 && imageIndex < this.ImageList.Images.Count)
			{
				Size imageSize = this.ImageList.ImageSize;
				this.ImageList.Draw(graphics, textLeft, cell.Top + (cell.Height - imageSize.Height) / 2, imageIndex);
				textLeft += imageSize.Width + 2;
			}
			Rectangle textRectangle = new Rectangle(textLeft, cell.Top, Math.Max(0, cell.Right - textLeft - 2), cell.Height);
			TextRenderer.DrawText(graphics, text, this.Font, textRectangle, color, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
		}

		private GLColumn GetColumnAtBorder(int x)
		{
			int right = this.AutoScrollPosition.X;
			foreach (GLColumn column in this.columns)
			{
				right += column.Width;
				if (Math.Abs(x - right) <= ResizeMargin)
				{
					return column;
				}
			}
			return null;
		}

		private bool IsBefore(GLItem item1, GLItem item2, GLColumn column, int index)
		{
			if (column.ExternalComparer != null)
			{
				return column.ExternalComparer.CompareItems(item1, item2, index, column.LastSortState, CompareDirection.LeftToRight);
			}
			int result = CompareTexts(GetText(item1, index), GetText(item2, index), column);
			return column.LastSortState == SortDirections.SortAscending ? result < 0 : result > 0;
		}

		private static string GetText(GLItem item, int index)
		{
			return index < item.SubItems.Count ? item.SubItems[index].Text : "";
		}

		private static int CompareTexts(string text1, string text2, GLColumn column)
		{
			double number1;
			double number2;
			if (column.NumericSort && double.TryParse(text1, out number1) && double.TryParse(text2, out number2))
			{
				return number1.CompareTo(number2);
			}
			IPAddress address1;
			IPAddress address2;
			if (column.IpSort && IPAddress.TryParse(text1, out address1) && IPAddress.TryParse(text2, out address2))
			{
				byte[] bytes1 = address1.GetAddressBytes();
				byte[] bytes2 = address2.GetAddressBytes();
				for (int i = 0; i < Math.Min(bytes1.Length, bytes2.Length); i++)
				{
					if (bytes1[i] != bytes2[i])
					{
						return bytes1[i].CompareTo(bytes2[i]);
					}
				}
				return bytes1.Length.CompareTo(bytes2.Length);
			}
			return string.Compare(text1, text2, StringComparison.CurrentCultureIgnoreCase);
		}
	}
}
