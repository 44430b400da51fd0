// Stand-in for the collections of the third-party GlacialComponents.Controls list control.
using System.Collections;
using System.Collections.Generic;

namespace GlacialComponents.Controls
{
	public class GLSubItemCollection : List<GLSubItem>
	{
		/// <summary>
		/// Gets or sets the sub item at the index; getting one past the end adds empty sub items up to it.
		/// </summary>
		public new GLSubItem this[int index]
		{
			get
			{
				while (this.Count <= index)
				{
					this.Add(new GLSubItem());
				}
				return base[index];
			}
			set { base[index] = value; }
		}
	}

	public class GLColumnCollection : List<GLColumn>
	{
		private readonly GlacialList owner;

		internal GLColumnCollection(GlacialList owner)
		{
			this.owner = owner;
		}

		public new void Add(GLColumn column)
		{
			base.Add(column);
			this.owner.UpdateSize();
		}

		public new void AddRange(IEnumerable<GLColumn> columns)
		{
			base.AddRange(columns);
			this.owner.UpdateSize();
		}

		public new void Clear()
		{
			base.Clear();
			this.owner.UpdateSize();
		}
	}

	public class GLItemCollection : List<GLItem>
	{
		private readonly GlacialList owner;

		internal GLItemCollection(GlacialList owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Gets the selected items.
		/// </summary>
		public ArrayList SelectedItems
		{
			get { return new ArrayList(this.FindAll(delegate(GLItem item) { return item.Selected; })); }
		}

		public new int Add(GLItem item)
		{
			base.Add(item);
			this.owner.UpdateSize();
			return this.Count - 1;
		}

		/// <summary>
		/// Adds an item with the text in its first sub item.
		/// </summary>
		public GLItem Add(string text)
		{
			GLItem item = new GLItem();
			item.Text = text;
			this.Add(item);
			return item;
		}

		public new void AddRange(IEnumerable<GLItem> items)
		{
			base.AddRange(items);
			this.owner.UpdateSize();
		}

		public new void RemoveAt(int index)
		{
			base.RemoveAt(index);
			this.owner.UpdateSize();
		}

		public new void Clear()
		{
			base.Clear();
			this.owner.UpdateSize();
		}
	}
}
