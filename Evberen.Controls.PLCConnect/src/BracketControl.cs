/*
 * Draws a highlight "bracket" linking one of several equal-height rows on the control's left edge
 * to a fixed mark rectangle near its right edge. The row count and the highlighted row index set
 * where the bracket starts on the left. The mark rectangle's width, height and top set where it
 * ends. Every property setter stores its value and calls Invalidate, so OnPaint redraws the whole
 * shape from the current fields.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace Evberen.Controls.PLCConnect
{
	internal class BracketControl : System.Windows.Forms.Control
	{
		/// <summary>
		/// Number of equal rows the client height is split into; OnPaint uses it as an integer
		/// divisor.
		/// </summary>
		private int count;
		/// <summary>
		/// Zero-based row to highlight; the ActiveCommunicationType setter keeps it within 0 to
		/// count-1.
		/// </summary>
		private int activeCommunicationType;
		/// <summary>
		/// Mark rectangle geometry in pixels; it sits against the right edge, so its left side is
		/// r.Width - markWidth.
		/// </summary>
		private int markHeight, markWidth, markTop;
		private Color transpColor = Color.FromArgb(234, 239, 246);
		private Color backgroundColor = Color.FromArgb(235, 235, 235);
		private Color markColor = Color.LightSteelBlue;


		public BracketControl()
		{
			// Double buffering with all painting in WM_PAINT keeps the repaints caused by
			// Invalidate from flickering.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
			markHeight = 136;
			markWidth = 136;
			markTop = 88;
			count = 4;
			activeCommunicationType = 0;
		}


		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{

				Rectangle r = this.ClientRectangle;
				// The gradient runs horizontally (angle 0) over the area left of the mark, from
				// markColor at the left edge to transpColor at the mark.
				LinearGradientBrush brFill = new LinearGradientBrush(new Rectangle(0, 0, r.Width-markWidth, r.Height), 
					markColor, transpColor, 0.0f);
				GraphicsPath path = new GraphicsPath();
				// Row top is activeCommunicationType * (r.Height / count) using integer division;
				// with height 400, count 4 and row 2 it is 200 and the row bottom 300, and the
				// path runs from there to the mark's top-left corner and down its left side.
				path.AddLine(0, activeCommunicationType * (r.Height / count), r.Width - markWidth, markTop);
				path.AddLine(r.Width - markWidth, markTop, r.Width - markWidth, markTop + markHeight);
				path.AddLine(r.Width - markWidth, markTop + markHeight ,0 , 
									 activeCommunicationType * (r.Height / count) + r.Height/count);
				path.AddLine(0 , activeCommunicationType * (r.Height / count) + r.Height/count, 0, 0);
				e.Graphics.FillPath(brFill, path);
				brFill.Dispose();

				// Angle 180 reverses the gradient, so transpColor sits at the mark's left side
				// where the first shape ends in the same colour; the rectangle starts one pixel
				// further left.
				brFill = new LinearGradientBrush(
					new Rectangle(r.Width - markWidth-1, markTop, markWidth, markHeight), 
					markColor, transpColor, 180);
				path = new GraphicsPath();
				path.AddLine(r.Width - markWidth, markTop, r.Width-1, markTop);
				path.AddLine(r.Width-1, markTop, r.Width-1, markTop + markHeight);
				path.AddLine(r.Width-1, markTop + markHeight, r.Width - markWidth, markTop + markHeight);
				path.AddLine(r.Width - markWidth, markTop + markHeight, r.Width - markWidth, markTop);
				e.Graphics.FillPath(brFill, path);
				brFill.Dispose();
			}
			catch(Exception)
			{
			}
		}

		#region sichtbare Eigenschaften
		[Category("Markierung")]
		[Description("Liefert/Setzt die Farbe für die Markierung.")]
		[Browsable(true)]
		public Color MarkColor
		{
			get{ return markColor; }
			set{ markColor = value; this.Invalidate();}
		}

		[Category("Markierung")]
		[Description("Liefert die Anzahl der Kommunikationstypen (welche markiert werden) oder legt diese fest.")]
		[Browsable(true)]
		public int CountCommunicationTypes
		{
			get { return count; }
			// The active row is not re-checked here, so lowering the count can leave
			// activeCommunicationType at or above the new count.
			set { count = value;
				this.Invalidate(); }
		}

		[Category("Markierung")]
		[Description("Liefert den aktuell markierten Kommunikationstyp oder legt diesen fest.")]
		[Browsable(true)]
		public int ActiveCommunicationType
		{
			get { return activeCommunicationType; }
			set { 
				// Out-of-range values are ignored without a repaint or an error.
				if(value < count && 
					value >= 0)
				{
					activeCommunicationType = value; 
					this.Invalidate();
				}
			}
		}

		[Category("Markierung")]
		[Description("Liefert die höhe der Markierung an der Start-Taste oder legt diese fest.")]
		[Browsable(true)]
		public int MarkHeight
		{
			get { return markHeight; }
			set { markHeight = value;
				this.Invalidate(); }
		}

		[Category("Markierung")]
		[Description("Liefert die Breite (des buttons) der Markierung an der Start-Taste oder legt diese fest.")]
		[Browsable(true)]
		public int MarkWidth
		{
			get { return markWidth; }
			set { markWidth = value;
				this.Invalidate(); }
		}

		[Category("Markierung")]
		[Description("Liefert die obere Position der Markierung der Start-Taste oder legt diese fest.")]
		[Browsable(true)]
		public int MarkTop
		{
			get { return markTop; }
			set { markTop = value;
				this.Invalidate(); }
		}
		[Category("Markierung")]
		[Description("Liefert die Farbe der Hintergrundmarkierung oder legt diese fest.")]
		[Browsable(true)]
		public Color BackgroundColor
		{
			get { return backgroundColor; }
			set { backgroundColor = value;
				this.Invalidate(); }
		}
		#endregion
	}
}
