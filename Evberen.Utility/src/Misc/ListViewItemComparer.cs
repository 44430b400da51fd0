namespace Evberen.Utility.Misc {
	using System;
	using System.Collections;
	using System.Windows.Forms;

	#region public class ListViewItemComparer
	/// <summary>
	/// Sorts ListView-Items.
	/// </summary>
	public class ListViewItemComparer: IComparer {
		private int col;
		private SortOrder sortOrder=SortOrder.None;
	
		#region public ListViewItemComparer()
		/// <summary>
		/// Constructor.
		/// </summary>
		public ListViewItemComparer() {
			col=0;
		}
		#endregion
		#region public ListViewItemComparer(int column, SortOrder sortOrder)
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="column">SubItem-index.</param>
		/// <param name="sortOrder">Sortorder.</param>
		public ListViewItemComparer(int column, SortOrder sortOrder) {
			col=column;
			this.sortOrder=sortOrder;
		}
		#endregion
		#region public SortOrder Sortorder
		/// <summary>
		/// Gets or sets the Sortorder.
		/// </summary>
		/// <value>Sortorder.</value>
		public SortOrder SortOrder {
			get {
				return sortOrder;
			}
			set {
				sortOrder=value;
			}
		}
		#endregion
		#region public int Column
		/// <summary>
		/// Gets or sets the SubItem-Index.
		/// </summary>
		/// <value>SubItem-index.</value>
		public int Column {
			get {
				return col;
			}
			set {
				col=value;
			}
		}
		#endregion
		#region int IComparer.Compare(object x, object y)
		/// <summary>
		/// Compares 2 ListViewItem. For Sorting.
		/// </summary>
		/// <param name="x">ListViewItem.</param>
		/// <param name="y">ListViewItem.</param>
		/// <returns>Comparisionsresult.</returns>
		public int Compare(object x, object y) {
			// With no order set, all items compare equal and the current order is kept.
			if (sortOrder==SortOrder.None) {
				return 0;
			}

			// col must be a valid subitem index for both items, or this throws.
			String s1=((ListViewItem)x).SubItems[col].Text;
			String s2=((ListViewItem)y).SubItems[col].Text;

			int result=0;
			try {
				// If both texts parse under the current culture they compare as numbers, so "9"
				// sorts before "10". Otherwise a culture-aware string compare puts "10" before
				// "9".
				double d1=Double.Parse(s1);
				double d2=Double.Parse(s2);

				if (d1==d2) {
					result=0;
				} else if (d1<d2) {
					result=-1;
				} else {
					result=1;
				}
			} catch (Exception) {
				result=String.Compare(s1,s2);
			}
			switch (sortOrder) {
				case SortOrder.Ascending: return result;
				// Descending just negates the ascending result.
				case SortOrder.Descending: return -result;
				default: return 0;	
			}
		}
		#endregion
	}
	#endregion
}
