// Stand-in for the event types of the third-party GlacialComponents.Controls list control.
using System;

namespace GlacialComponents.Controls
{
	public delegate void ChangedEventHandler(object source, ChangedEventArgs e);

	/// <summary>
	/// A click on a column header or a row.
	/// </summary>
	public class ClickEventArgs : EventArgs
	{
		public ClickEventArgs(int itemIndex, int columnIndex)
		{
			this.ItemIndex = itemIndex;
			this.ColumnIndex = columnIndex;
		}

		public int ItemIndex { get; private set; }

		public int ColumnIndex { get; private set; }
	}

	/// <summary>
	/// A change of a column, an item or a sub item.
	/// </summary>
	public class ChangedEventArgs : EventArgs
	{
		public ChangedEventArgs(ChangedTypes changedType, GLColumn column, GLItem item, GLSubItem subItem)
		{
			this.ChangedType = changedType;
			this.Column = column;
			this.Item = item;
			this.SubItem = subItem;
		}

		public ChangedTypes ChangedType { get; private set; }

		public GLColumn Column { get; private set; }

		public GLItem Item { get; private set; }

		public GLSubItem SubItem { get; private set; }
	}
}
