using System.Collections;

namespace Evberen.Controls.Elements.TabbedAdv.Controls
{
	/// <summary>
	/// The tabs of a TabbedAdv, top to bottom.
	/// </summary>
	public class TabbedItemCollection : IEnumerable
	{
		private TabbedAdv tabbedAdv;
		private ArrayList items = new ArrayList();

		internal TabbedItemCollection(TabbedAdv tabbedAdv)
		{
			this.tabbedAdv = tabbedAdv;
		}

		public int Count
		{
			get {return items.Count;}
		}

		public TabbedItem this[int index]
		{
			get {return (TabbedItem)items[index];}
		}

		public int IndexOf(TabbedItem item)
		{
			return items.IndexOf(item);
		}

		public void Add(TabbedItem item)
		{
			Insert(items.Count, item);
		}

		public void Insert(int index, TabbedItem item)
		{
			items.Insert(index, item);
			tabbedAdv.OnItemInserted(index, item);
		}

		public void RemoveAt(int index)
		{
			TabbedItem item = this[index];
			items.RemoveAt(index);
			tabbedAdv.OnItemRemoved(index, item);
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}
}
