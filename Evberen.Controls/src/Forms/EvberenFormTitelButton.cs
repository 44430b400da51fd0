/*
 * Draws one title-bar button of an EvberenForm: the form's icon, or a close, maximize/restore or
 * minimize glyph, all with one pen whose colour follows hover and press state. The mouse handlers
 * only update the two state flags and repaint, and no click action is taken here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Evberen.Controls.Forms
{
	internal class EvberenFormTitelButton:Control
	{
		private EvberenForm.ButtonType buttontype;
		private EvberenForm elauform;
		private bool mouseover = false;
		private bool mousedown = false;

		public EvberenFormTitelButton(EvberenForm elauform,EvberenForm.ButtonType buttontype)
		{
			this.buttontype = buttontype;
			this.elauform = elauform;

			MouseEnter += new EventHandler(EvberenFormTitelButton_MouseEnter);
			MouseLeave += new EventHandler(EvberenFormTitelButton_MouseLeave);
			MouseDown += new MouseEventHandler(EvberenFormTitelButton_MouseDown);
			MouseUp += new MouseEventHandler(EvberenFormTitelButton_MouseUp);
			// Double buffering with user painting avoids flicker, and SupportsTransparentBackColor
			// must be set before the transparent BackColor below, which the control would
			// otherwise reject.
			SetStyle(
                ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint| ControlStyles.SupportsTransparentBackColor, true  
            ); 
            BackColor = Color.Transparent;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			int ShadingWidth = 4;
			Rectangle Rect = this.ClientRectangle;
			// Shrinking by one pixel keeps the frame inside the client area; for example, an 18x18
			// control gives a 16x16 rectangle at (1,1).
			Rect.Inflate(-1,-1);

			Color ColorLight = Color.FromArgb(235,235,235);

			// Light grey when idle, white on hover, red while pressed over the button; pressed
			// after leaving shows grey again because mouseover is false.
			if (mouseover)  {
				if (mousedown) {
					ColorLight = Color.Red;
				} else {
					ColorLight = Color.White;
				}
			}

			Pen PenLight = new Pen(ColorLight);


			// The system icon is drawn without a frame.
			if (buttontype!=EvberenForm.ButtonType.SystemIcon) {
				e.Graphics.DrawRectangle(PenLight,Rect);
			}

			switch(buttontype)
			{
				case EvberenForm.ButtonType.SystemIcon: {
					// Always drawn at 16x16 from the origin, whatever the control's size.
					e.Graphics.DrawIcon(elauform.Icon, new Rectangle(0,0,16,16));
					break;
				}
				case EvberenForm.ButtonType.Close: {
					// The two diagonals inset by ShadingWidth form the X, and the four lines
					// below, each offset by one pixel, thicken it.
					e.Graphics.DrawLine( PenLight, Rect.Left + ShadingWidth, Rect.Top + ShadingWidth, Rect.Left + Rect.Width - ShadingWidth, Rect.Top + Rect.Height - ShadingWidth); 
					e.Graphics.DrawLine( PenLight, Rect.Left + ShadingWidth, Rect.Top + Rect.Height - ShadingWidth, Rect.Left + Rect.Width - ShadingWidth, Rect.Top + ShadingWidth); 

					e.Graphics.DrawLine( PenLight, Rect.Left + ShadingWidth, Rect.Top + ShadingWidth + 1, Rect.Left + Rect.Width - ShadingWidth - 1, Rect.Top + Rect.Height - ShadingWidth); 
					e.Graphics.DrawLine( PenLight, Rect.Left + ShadingWidth + 1, Rect.Top + ShadingWidth, Rect.Left + Rect.Width - ShadingWidth, Rect.Top + Rect.Height - ShadingWidth - 1); 
					e.Graphics.DrawLine( PenLight, Rect.Left + ShadingWidth, Rect.Top + Rect.Height - ShadingWidth - 1, Rect.Left + Rect.Width - ShadingWidth - 1, Rect.Top + ShadingWidth); 
					e.Graphics.DrawLine( PenLight, Rect.Left + ShadingWidth + 1, Rect.Top + Rect.Height - ShadingWidth, Rect.Left + Rect.Width - ShadingWidth, Rect.Top + ShadingWidth + 1); 

					break;
				}
				case EvberenForm.ButtonType.Maximize: {
					// In Normal state, a box with a second line under its top edge shows a thick
					// title bar; otherwise the box is moved down and shrunk by 3 pixels to show
					// the restore glyph.
					if (elauform.WindowState == FormWindowState.Normal) {
						e.Graphics.DrawRectangle( PenLight, Rect.Left + ShadingWidth, Rect.Top + ShadingWidth, Rect.Width - 2 * ShadingWidth, Rect.Height - 2 * ShadingWidth); 
						e.Graphics.DrawLine( PenLight, Rect.Left + ShadingWidth, Rect.Top + ShadingWidth + 1, Rect.Left + Rect.Width - ShadingWidth, Rect.Top + ShadingWidth+1); 
					} else {
						e.Graphics.DrawRectangle( PenLight, Rect.Left + ShadingWidth, Rect.Top + ShadingWidth + 3, Rect.Width - 2 * ShadingWidth - 3, Rect.Height - 2 * ShadingWidth - 3); 
						e.Graphics.DrawLine( PenLight, Rect.Left + ShadingWidth, Rect.Top + ShadingWidth + 1 + 3, Rect.Left + Rect.Width - ShadingWidth - 3, Rect.Top + ShadingWidth+1 + 3); 
					}
					break;
				}
				case EvberenForm.ButtonType.Minimize: {
					// Two adjacent lines near the bottom make a two-pixel bar.
					e.Graphics.DrawLine( PenLight, Rect.Left + ShadingWidth, Rect.Top + Rect.Height - ShadingWidth - 1, Rect.Left + Rect.Width - ShadingWidth, Rect.Top + Rect.Height - ShadingWidth - 1); 
					e.Graphics.DrawLine( PenLight, Rect.Left + ShadingWidth, Rect.Top + Rect.Height - ShadingWidth, Rect.Left + Rect.Width - ShadingWidth, Rect.Top + Rect.Height - ShadingWidth); 
					break;
				}
			}
			// A new pen is created on each paint, so it is disposed here.
			PenLight.Dispose();
			
		}

		private void EvberenFormTitelButton_MouseEnter(object sender,EventArgs e)
		{
			mouseover = true;
			Invalidate();
		}

		private void EvberenFormTitelButton_MouseLeave(object sender,EventArgs e)
		{
			mouseover = false;
			Invalidate();
		}

		private void EvberenFormTitelButton_MouseDown(object sender,MouseEventArgs e)
		{
			mousedown = true;
			Invalidate();
		}

		private void EvberenFormTitelButton_MouseUp(object sender,MouseEventArgs e)
		{
			mousedown = false;
			Invalidate();
		}


	}
}
