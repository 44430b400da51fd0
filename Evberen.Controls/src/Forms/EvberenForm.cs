using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Evberen.Controls.Forms
{
	/// <summary>
	/// Form of the Evberen design: a gray bar along the bottom behind the buttons and, on demand,
	/// the form's icon in the upper left corner (double-click closes the form, like the window's
	/// system icon). Without the Evberen design it is a plain form.
	/// </summary>
	public class EvberenForm : Form
	{
		/// <summary>
		/// The buttons of the title: see EvberenFormTitelButton for their glyphs.
		/// </summary>
		public enum ButtonType
		{
			SystemIcon,
			Minimize,
			Maximize,
			Close
		}

		private const int GRAYBAR_HEIGHT = 48;

		private bool evberenDesign;
		private bool showGrayBar;
		private EvberenFormTitelButton systemIconButton;

		public EvberenForm() : this(true, true)
		{
		}

		public EvberenForm(bool evberenDesign, bool showGrayBar)
		{
			this.evberenDesign = evberenDesign;
			this.showGrayBar = showGrayBar;

			systemIconButton = new EvberenFormTitelButton(this, ButtonType.SystemIcon);
			systemIconButton.Bounds = new Rectangle(0, 0, 16, 16);
			systemIconButton.Visible = false;
			systemIconButton.DoubleClick += new EventHandler(systemIconButton_DoubleClick);
			Controls.Add(systemIconButton);
		}

		/// <summary>
		/// Paints the gray bar along the bottom (Evberen design only).
		/// </summary>
		[Browsable(true), Category("Appearance")]
		public bool ShowGrayBar
		{
			get {return showGrayBar;}
			set {showGrayBar = value; Invalidate();}
		}

		/// <summary>
		/// Shows the form's icon in the upper left corner (Evberen design only).
		/// </summary>
		[Browsable(true), Category("Appearance")]
		public bool ShowSystemMenuIcon
		{
			get {return systemIconButton.Visible;}
			set {systemIconButton.Visible = value && evberenDesign;}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (evberenDesign && showGrayBar)
			{
				using (SolidBrush gray = new SolidBrush(Color.FromArgb(235, 235, 235)))
				{
					e.Graphics.FillRectangle(gray, 0, ClientSize.Height - GRAYBAR_HEIGHT, ClientSize.Width, GRAYBAR_HEIGHT);
				}
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			Invalidate();
		}

		private void systemIconButton_DoubleClick(object sender, EventArgs e)
		{
			Close();
		}
	}
}
