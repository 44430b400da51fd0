/*
 * Draws a bracket-shaped gradient highlight that joins one control on its left to a framed box
 * around another control on its right, and moves and resizes itself to span the gap between them.
 * Each paint first snaps the control to the top of its parent and to the parent's full height. It
 * then docks its left edge to the right edge of AnchoredControl, takes that control's vertical
 * span as the bracket's left end, and widens itself to reach MarkMargin past MarkedControl's right
 * edge. Two gradient-filled paths follow: the bracket leading to the box, then the box. Setters
 * and the Resize handler only store values and invalidate, so all layout happens in OnPaint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
namespace Evberen.Controls.Elements
{
    /// <summary>
    /// Erstellt einen Bremsklammer um ein Control herum. Das Bremsklammer-Control
    /// umrandet das eigene Control (MarkedControl) und die der AnchoredControl-Eigenschaft.
    /// </summary>
    public class SingleBracketControl : Control
    {

        #region MEMBERS
        /// <summary>
        /// Frame geometry around MarkedControl in this control's client coordinates, recomputed on
        /// every paint.
        /// </summary>
        private int markHeight; 
        private int markWidth;  
        private int markTop;   
        private int markLeft;  
        /// <summary>
        /// Padding between MarkedControl and its frame on each side, also added once to the right
        /// of this control's width.
        /// </summary>
        private int markMargin;
        /// <summary>
        /// Top of the bracket's left end in client coordinates; overwritten from AnchoredControl on
        /// each paint when one is set.
        /// </summary>
        private int leftBoarderTop;

        private Color backgroundColor = System.Drawing.Color.FromArgb(235, 235, 235); 
        private Color markColor = System.Drawing.Color.LightSteelBlue; 
        /// <summary>
        /// End colour of both gradients, with markColor as the start colour.
        /// </summary>
        private Color transpColor = System.Drawing.Color.FromArgb(234, 239, 246); 
        private int leftBoarderHeight = 100;

        /// <summary>
        /// Left, Top, Width and Height of these controls are combined directly with this control's
        /// Left and Top, which only lines up when they share one coordinate space, such as a common
        /// parent.
        /// </summary>
        private Control markedControl;
        private Control anchoredControl;

        #endregion

	    public SingleBracketControl()
	    {
	        // Internen Style setzen, so dass das Control sich selbst zeichnet,
            // außerdem ist das Flackern weniger
            this.SetStyle(ControlStyles.SupportsTransparentBackColor
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.DoubleBuffer
                | ControlStyles.UserPaint,
                true);

            this.leftBoarderTop = 0;
		    leftBoarderHeight = 100;
            // Assigned through the property, so it also invalidates.
            MarkMargin = 8;
	    }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Any exception during layout or drawing is swallowed, leaving the paint incomplete
            // without reporting it.
            try
            {
                // Top and Height are reset before any geometry is computed; with Top at 0,
                // subtracting this.Top further down changes nothing.
                if(this.Top != 0)
                    this.Top = 0;
                
                if (this.Parent != null)
                    this.Height = this.Parent.ClientRectangle.Height;

                // Replaces any LeftBoarderTop and LeftBoarderHeight set earlier, so with an
                // anchored control those properties have no lasting effect.
                if (anchoredControl != null)
                {
                    // Links andocken
                    this.Left = anchoredControl.Left + anchoredControl.Width;
                    this.leftBoarderTop = anchoredControl.Top;
                    this.leftBoarderHeight = anchoredControl.Height;
                }

                if (markedControl != null)
                {
                    // Example: marked Left 300, Width 100, own Left 200, margin 8 gives 300 + 100
                    // - 200 + 8 = 208.
                    int width = markedControl.Left + markedControl.Width - this.Left + markMargin;
                    // A marked control lying left of this control gives no positive width, so
                    // painting stops with nothing drawn.
                    if (width <= 0) 
                        return;

                    this.Width        = width;
                    // The frame is the marked bounds grown by the margin on every side; with the
                    // numbers above markLeft = 300 - 8 - 200 = 92 and markWidth = 116, so Width -
                    // markWidth = 92 equals markLeft and the frame reaches the right edge.
                    this.markTop      = markedControl.Top - markMargin - this.Top;
                    this.markLeft     = markedControl.Left - markMargin - this.Left;
                    this.markWidth    = markedControl.Width + (2 * markMargin);
                    this.markHeight   = markedControl.Height + (2 * markMargin);
                }
                else
                {
                    // Fixed 136 by 136 frame at y 88; the paths below put its left side at Width -
                    // 136, while markLeft (Width - 100) only feeds the end point of the frame's
                    // top edge.
                    this.markLeft = this.Width - 100;
                    this.markTop = 88;
                    this.markHeight = 136;
                    this.markWidth = 136;
                }

                // Das Rechteck, in welchem gezeichnet werden soll
                Rectangle drawRect = this.ClientRectangle;
                // Angle 0 runs left to right, from markColor at x = 0 toward transpColor where the
                // frame begins.
                LinearGradientBrush linGrBrush = new LinearGradientBrush(
                    new Rectangle(0, 0, drawRect.Width-markWidth, drawRect.Height), 
                    markColor,
                    transpColor,
                    0.0f);                                                

                System.Drawing.Drawing2D.GraphicsPath graphPath;

                // Linke Markierung vom angedockten zum umrandeten Control
                graphPath = new System.Drawing.Drawing2D.GraphicsPath();
                // Trapezoid from the top of the left end to the frame's top-left corner, down the
                // frame's left side, back to the bottom of the left end, then up the x = 0 edge;
                // FillPath closes the figure.
                graphPath.AddLine( 0, LeftBoarderTop, drawRect.Width-markWidth, this.markTop);
                graphPath.AddLine(drawRect.Width-markWidth, this.markTop, drawRect.Width-markWidth, this.markTop + this.markHeight);
                graphPath.AddLine(drawRect.Width-markWidth, this.markTop + this.markHeight, 0, LeftBoarderTop + LeftBoarderHeight);
                graphPath.AddLine(0, LeftBoarderTop + LeftBoarderHeight, 0, 0);
                e.Graphics.FillPath(linGrBrush, graphPath);

                // Gradient-Brush entsorgen
                linGrBrush.Dispose();

                // Angle 180 reverses the direction used for the bracket, so the frame's colours
                // run the other way.
                linGrBrush = new LinearGradientBrush(
                    new Rectangle(drawRect.Width - markWidth - 1, markTop, markWidth, markHeight),
                    markColor,
                    transpColor,
                    180);                                                

                // Markierung um das umrandete Control
                graphPath = new System.Drawing.Drawing2D.GraphicsPath();
                // Frame rectangle from Width - markWidth to the last pixel column Width - 1,
                // between markTop and markTop + markHeight.
                graphPath.AddLine( drawRect.Width - markWidth, this.markTop, this.markLeft + this.markWidth, this.markTop);
                graphPath.AddLine( drawRect.Width - 1, this.markTop, drawRect.Width - 1, this.markTop+this.markHeight);
                graphPath.AddLine( drawRect.Width - 1, this.markTop+this.markHeight, drawRect.Width - markWidth, this.markTop+ this.markHeight);
                graphPath.AddLine( drawRect.Width - markWidth, this.markTop + this.markHeight, drawRect.Width - markWidth, this.markTop);
                e.Graphics.FillPath(linGrBrush, graphPath);

                // Gradient-Brush entsorgen
                linGrBrush.Dispose();
            }
            catch (Exception)
            {
            }
        }

        #region ControlPropertys
        [Category("Markierung")]
        [Description("Liefert/Setzt die Farbe für die Markierung.")]
        [Browsable(true)]
        public System.Drawing.Color MarkColor
        {
            get
            {
                return this.markColor;
            }
            set
            {
                this.markColor = value;

                // Setters only store and invalidate; geometry is derived on the next OnPaint.
                this.Invalidate();
            }
        }

        [DefaultValue(8)]
        [Category("Markierung")]
        [Description("Liefert / setzt die Breite der Umrandung des umrandeten Controls")]
        [Browsable(true)]
        public int MarkMargin
        {
            get
            {
                return this.markMargin;
            }
            set
            {
                this.markMargin = value;

                this.Invalidate();
            }
        }

        [Category("Markierung")]
        [Description("Liefert / setzt den oberen Rand des linken Markierungsbeginns.")]
        [Browsable(true)]
        public int LeftBoarderTop
        {
            get
            {
                return this.leftBoarderTop;
            }
            set
            {
                // Stored relative to this control's Top; since OnPaint keeps Top at 0 the value is
                // normally kept as given, and an AnchoredControl overwrites it on the next paint.
                this.leftBoarderTop = value - this.Top;
                this.Invalidate();
            }
        }

        [DefaultValue(100)]
        [Category("Markierung")]
        [Description("Liefert / setzt die Höhe des linken Markierungsbeginns.")]
        [Browsable(true)]
        public int LeftBoarderHeight
        {
            get
            {
                return this.leftBoarderHeight;
            }
            set
            {
                this.leftBoarderHeight = value;
                this.Invalidate();
            }
        }

        [Category("Markierung")]
        [Description("Liefert / setzt das umrandete Control.")]
        [Browsable(true)]
        public Control MarkedControl
        {
            get 
            {
                return this.markedControl;
            }
            set 
            {
                // Unhooks the previous control before hooking the new one, so assigning the same
                // control again leaves one subscription and a replaced control no longer triggers
                // repaints; only Resize is watched, not moves.
                if(markedControl != null)
                    markedControl.Resize -= new EventHandler(controls_Resized);

                this.markedControl = value;
                
                if(markedControl != null)
                    markedControl.Resize += new EventHandler(controls_Resized);

                this.Invalidate();
            }
        }

        [Category("Markierung")]
        [Description("Liefert / setzt das Control, an dem dieses Control rechts angedockt wird.")]
        [Browsable(true)]
        public Control AnchoredControl
        {
            get 
            {
                return this.anchoredControl;
            }
            set 
            {
                // Same unhook-then-hook order as MarkedControl.
                if(anchoredControl != null)
                    anchoredControl.Resize -= new EventHandler(controls_Resized);

                this.anchoredControl = value;

                if(anchoredControl != null)
                    anchoredControl.Resize += new EventHandler(controls_Resized);

                this.Invalidate();
            }
        }

        [Category("Markierung")]
        [Description("Liefert die Farbe der Hintergrundmarkierung oder legt diese fest.")]
        [Browsable(true)]
        public Color BackgroundColor
        {
            get
            {
                return this.backgroundColor;
            }
            set
            {
                this.backgroundColor = value;
                this.Invalidate();
            }
        }
        #endregion

        #region ControlEvents
        /// <summary>
        /// Resize of either referenced control only schedules a repaint; the new layout is computed
        /// in OnPaint.
        /// </summary>
        private void controls_Resized(object sender, System.EventArgs e)
        {
            this.Invalidate();
        }
        #endregion
    }
}
