using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Evberen.Controls.Elements
{
	/// <summary>
	/// Button in the XP look: a light gradient face with a dark blue frame, lighter while the mouse
	/// is over it and darker while it is pressed. The image sits at ImageAlign, moved by
	/// AdjustImageLocation.
	/// </summary>
	public class XPButton : Button
	{
		private Point adjustImageLocation = new Point(0, 0);
		private bool mouseOver = false;
		private bool mouseDown = false;

		public XPButton()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
		}

		/// <summary>
		/// Offset in pixels added to the image position that ImageAlign gives.
		/// </summary>
		[Browsable(true), Category("Appearance")]
		public Point AdjustImageLocation
		{
			get {return adjustImageLocation;}
			set {adjustImageLocation = value; Invalidate();}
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

		protected override void OnMouseDown(MouseEventArgs e)
		{
			mouseDown = true;
			Invalidate();
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			mouseDown = false;
			Invalidate();
			base.OnMouseUp(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.Clear(Parent != null ? Parent.BackColor : SystemColors.Control);
			Rectangle face = new Rectangle(0, 0, Width - 1, Height - 1);
			if (face.Width <= 0 || face.Height <= 0)
				return;

			Color top = Color.White;
			Color bottom = Color.FromArgb(214, 208, 197);
			if (!Enabled)
			{
				top = bottom = Color.FromArgb(245, 244, 234);
			}
			else if (mouseDown && mouseOver)
			{
				top = Color.FromArgb(209, 204, 193);
				bottom = Color.FromArgb(240, 240, 234);
			}
			else if (mouseOver)
			{
				bottom = Color.FromArgb(225, 232, 245);
			}
			using (LinearGradientBrush brush = new LinearGradientBrush(face, top, bottom, LinearGradientMode.Vertical))
			{
				g.FillRectangle(brush, face);
			}
			using (Pen frame = new Pen(Enabled ? Color.FromArgb(0, 60, 116) : Color.FromArgb(201, 199, 186)))
			{
				g.DrawRectangle(frame, face);
			}
			if (Focused && Enabled && ShowFocusCues)
			{
				Rectangle focus = face;
				focus.Inflate(-3, -3);
				ControlPaint.DrawFocusRectangle(g, focus);
			}

			Image image = Image;
			if (image == null && ImageList != null && ImageIndex >= 0 && ImageIndex < ImageList.Images.Count)
				image = ImageList.Images[ImageIndex];
			if (image != null)
			{
				Point location = AlignedLocation(ClientRectangle, image.Size, ImageAlign);
				location.Offset(adjustImageLocation.X, adjustImageLocation.Y);
				if (Enabled)
					g.DrawImage(image, location.X, location.Y, image.Width, image.Height);
				else
					ControlPaint.DrawImageDisabled(g, image, location.X, location.Y, Color.Transparent);
			}

			TextRenderer.DrawText(g, Text, Font, face, Enabled ? ForeColor : SystemColors.GrayText, TextFlags(TextAlign));
		}

		/// <summary>
		/// Upper left corner of a block of the given size placed at align inside bounds, with a 4 px
		/// margin.
		/// </summary>
		internal static Point AlignedLocation(Rectangle bounds, Size size, ContentAlignment align)
		{
			int x = bounds.Left + 4;
			int y = bounds.Top + 4;
			if ((align & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
				x = bounds.Left + (bounds.Width - size.Width) / 2;
			else if ((align & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
				x = bounds.Right - size.Width - 4;
			if ((align & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
				y = bounds.Top + (bounds.Height - size.Height) / 2;
			else if ((align & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
				y = bounds.Bottom - size.Height - 4;
			return new Point(x, y);
		}

		internal static TextFormatFlags TextFlags(ContentAlignment align)
		{
			TextFormatFlags flags = TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis;
			if ((align & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
				flags |= TextFormatFlags.HorizontalCenter;
			else if ((align & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
				flags |= TextFormatFlags.Right;
			if ((align & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
				flags |= TextFormatFlags.VerticalCenter;
			else if ((align & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
				flags |= TextFormatFlags.Bottom;
			return flags;
		}
	}
}
