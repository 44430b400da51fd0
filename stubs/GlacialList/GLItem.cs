// Stand-in for a row of the third-party GlacialComponents.Controls list control.
using System.Drawing;

namespace GlacialComponents.Controls
{
	public class GLItem
	{
		private readonly GLSubItemCollection subItems = new GLSubItemCollection();

		public GLItem()
		{
			this.ForeColor = Color.Black;
		}

		public GLSubItemCollection SubItems
		{
			get { return this.subItems; }
		}

		/// <summary>
		/// Gets or sets the text of the first sub item.
		/// </summary>
		public string Text
		{
			get { return this.subItems.Count > 0 ? this.subItems[0].Text : ""; }
			set
			{
				if (this.subItems.Count == 0)
				{
					this.subItems.Add(new GLSubItem());
				}
				this.subItems[0].Text = value;
			}
		}

		public object Tag { get; set; }

		public bool Selected { get; set; }

		public Color ForeColor { get; set; }

		public Color BackColor { get; set; }

		public Color RowBorderColor { get; set; }

		public int RowBorderSize { get; set; }
	}
}
