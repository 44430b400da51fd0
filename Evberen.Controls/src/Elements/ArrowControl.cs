using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Evberen.Controls.Elements
{
	/// <summary>
	/// Horizontal arrow in ForeColor across the whole width of the control. The shaft is LineWidth
	/// thick at LinePos of the height (0.5 is the middle); the head is ArrowWidth long and as high.
	/// </summary>
	public class ArrowControl : Control
	{
		public enum Direction
		{
			Left,
			Right
		}

		private Direction arrowDirection = Direction.Right;
		private float arrowWidth = 24F;
		private float linePos = 0.5F;
		private float lineWidth = 9F;

		public ArrowControl()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
		}

		[Browsable(true), Category("Appearance")]
		public Direction ArrowDirection
		{
			get {return arrowDirection;}
			set {arrowDirection = value; Invalidate();}
		}

		[Browsable(true), Category("Appearance")]
		public float ArrowWidth
		{
			get {return arrowWidth;}
			set {arrowWidth = value; Invalidate();}
		}

		[Browsable(true), Category("Appearance")]
		public float LinePos
		{
			get {return linePos;}
			set {linePos = value; Invalidate();}
		}

		[Browsable(true), Category("Appearance")]
		public float LineWidth
		{
			get {return lineWidth;}
			set {lineWidth = value; Invalidate();}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			float y = Height * linePos;
			float head = System.Math.Min(arrowWidth, Width);
			float tip = arrowDirection == Direction.Right ? Width : 0;
			float headBase = arrowDirection == Direction.Right ? Width - head : head;
			float shaftStart = arrowDirection == Direction.Right ? 0 : head;
			using (SolidBrush brush = new SolidBrush(ForeColor))
			{
				e.Graphics.FillRectangle(brush, System.Math.Min(shaftStart, headBase), y - lineWidth / 2, Width - head, lineWidth);
				e.Graphics.FillPolygon(brush, new PointF[] {
					new PointF(tip, y),
					new PointF(headBase, y - head / 2),
					new PointF(headBase, y + head / 2)});
			}
		}
	}
}
