// Stand-in for a cell of the third-party GlacialComponents.Controls list control.
using System.Drawing;
using System.Windows.Forms;

namespace GlacialComponents.Controls
{
	public class GLSubItem
	{
		public GLSubItem()
		{
			this.Text = "";
			this.ImageIndex = -1;
			this.ForeColor = Color.Black;
		}

		public string Text { get; set; }

		public int ImageIndex { get; set; }

		public HorizontalAlignment ImageAlignment { get; set; }

		public bool Checked { get; set; }

		public bool ForceText { get; set; }

		public Color ForeColor { get; set; }

		public Color BackColor { get; set; }
	}
}
