// Stand-in for a column of the third-party GlacialComponents.Controls list control.
using System.Drawing;

namespace GlacialComponents.Controls
{
	public class GLColumn
	{
		public GLColumn()
		{
			this.Width = 100;
			this.ImageIndex = -1;
			this.TextAlignment = ContentAlignment.MiddleLeft;
		}

		public string Name { get; set; }

		public string Text { get; set; }

		public int Width { get; set; }

		public int ImageIndex { get; set; }

		public ContentAlignment TextAlignment { get; set; }

		public bool CheckBoxes { get; set; }

		/// <summary>
		/// Gets or sets whether the column sorts its texts as numbers.
		/// </summary>
		public bool NumericSort { get; set; }

		/// <summary>
		/// Gets or sets whether the column sorts its texts as IP addresses.
		/// </summary>
		public bool IpSort { get; set; }

		/// <summary>
		/// Gets or sets the comparer that sorts the column instead of the list.
		/// </summary>
		public IGLComparer ExternalComparer { get; set; }

		public GLActivatedEmbeddedTypes ActivatedEmbeddedType { get; set; }

		/// <summary>
		/// Gets or sets the direction the column is sorted in by GlacialList.SortColumn.
		/// </summary>
		public SortDirections LastSortState { get; set; }
	}
}
