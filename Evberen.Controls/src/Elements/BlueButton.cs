using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Evberen.Controls.Elements
{
	/// <summary>
	/// Flat button of the Evberen design: turns blue with white text while the mouse is over it,
	/// or for good when StayBlue is set. Image and text are drawn only when DrawImage and DrawText
	/// say so.
	/// </summary>
	public class BlueButton : Button
	{
		internal static readonly Color EvberenBlue = Color.FromArgb(0, 109, 174);

		private bool drawImage = true;
		private bool drawText = true;
		private bool drawGrayBorder = false;
		private Color grayBorderColor = Color.FromArgb(150, 150, 150);
		private bool stayBlue = false;
		private bool mouseOver = false;

		public BlueButton()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
		}

		[Browsable(true), Category("Appearance"), DefaultValue(true)]
		public bool DrawImage
		{
			get {return drawImage;}
			set {drawImage = value; Invalidate();}
		}

		[Browsable(true), Category("Appearance"), DefaultValue(true)]
		public bool DrawText
		{
			get {return drawText;}
			set {drawText = value; Invalidate();}
		}

		[Browsable(true), Category("Appearance"), DefaultValue(false)]
		public bool DrawGrayBorder
		{
			get {return drawGrayBorder;}
			set {drawGrayBorder = value; Invalidate();}
		}

		[Browsable(true), Category("Appearance")]
		public Color GrayBorderColor
		{
			get {return grayBorderColor;}
			set {grayBorderColor = value; Invalidate();}
		}

		/// <summary>
		/// Keeps the button blue when the mouse is not over it.
		/// </summary>
		[Browsable(true), Category("Appearance"), DefaultValue(false)]
		public bool StayBlue
		{
			get {return stayBlue;}
			set {stayBlue = value; Invalidate();}
		}

		/// <summary>
		/// True when the button is painted blue.
		/// </summary>
		protected virtual bool IsBlue
		{
			get {return Enabled && (mouseOver || stayBlue);}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			mouseOver = true;
			Invalidate();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			mouseOver = false;
			Invalidate();
			base.OnMouseLeave(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle face = ClientRectangle;
			if (BackColor == Color.Transparent)
				InvokePaintBackground(this, e);
			else
				g.Clear(BackColor);
			if (IsBlue)
			{
				using (SolidBrush blue = new SolidBrush(EvberenBlue))
				{
					g.FillRectangle(blue, face);
				}
			}
			if (drawGrayBorder && face.Width > 1 && face.Height > 1)
			{
				using (Pen border = new Pen(grayBorderColor))
				{
					g.DrawRectangle(border, 0, 0, face.Width - 1, face.Height - 1);
				}
			}
			if (drawImage && Image != null)
			{
				Point location = XPButton.AlignedLocation(face, Image.Size, ImageAlign);
				if (Enabled)
					g.DrawImage(Image, location.X, location.Y, Image.Width, Image.Height);
				else
					ControlPaint.DrawImageDisabled(g, Image, location.X, location.Y, Color.Transparent);
			}
			if (drawText)
			{
				Rectangle textBounds = face;
				textBounds.Inflate(-4, 0);
				Color textColor = !Enabled ? SystemColors.GrayText : IsBlue ? Color.White : ForeColor;
				TextRenderer.DrawText(g, Text, Font, textBounds, textColor, XPButton.TextFlags(TextAlign));
			}
		}
	}
}
