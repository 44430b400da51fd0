/*
 * Replaces the standard button look with flat colour fills that follow the mouse. The constructor
 * wires mouse handlers that set two flags and call Refresh, which repaints at once. The Paint
 * handler reads those flags to choose a yellow, blue or green fill, then draws the text in white
 * on top.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Evberen.Controls.Forms.Design
{
    public class GreenButton : Button
    {
        /// <summary>
        /// Set from MouseDown until MouseUp. While true, it takes priority over hover in Paint.
        /// </summary>
        private bool isMouseDown;
        private bool isMouseOver;

        public GreenButton()
        {
            this.BackColor = Color.Green;
            this.MouseDown += new MouseEventHandler(GreenButton_MouseDown);
            this.MouseUp += new MouseEventHandler(GreenButton_MouseUp);
            this.MouseEnter += new EventHandler(GreenButton_MouseEnter);
            this.MouseLeave += new EventHandler(GreenButton_MouseLeave);
            this.Paint += new PaintEventHandler(GreenButton_Paint);
        }

        private void GreenButton_MouseDown(object sender, MouseEventArgs e)
        {
            this.isMouseDown = true;
            this.Refresh();
        }

        private void GreenButton_MouseUp(object sender, MouseEventArgs e)
        {
            this.isMouseDown = false;
            this.Refresh();
        }

        /// <summary>
        /// Paint runs after the button's own painting, so returning early leaves that rendering
        /// visible. For example, an idle button with an Image set is not overdrawn.
        /// </summary>
        private void GreenButton_Paint(object sender, PaintEventArgs e)
        {
            if (this.isMouseDown)
            {
                e.Graphics.FillRectangle(Brushes.Yellow, e.Graphics.ClipBounds);
            }
            else if (this.isMouseOver && !this.isMouseDown)
            {
                e.Graphics.FillRectangle(Brushes.Blue, e.Graphics.ClipBounds);
            }
            else if (this.Image == null)
            {
                e.Graphics.FillRectangle(Brushes.Green, e.Graphics.ClipBounds);
            }
            else return;

            // This is reached only after one of the fills, so the white caption never lands on the
            // unmodified button.
            e.Graphics.DrawString(this.Text, this.Font, Brushes.White,
                e.Graphics.ClipBounds, StringFormat.GenericDefault);
        }

        private void GreenButton_MouseLeave(object sender, EventArgs e)
        {
            this.isMouseOver = false;
            this.Refresh();
        }

        private void GreenButton_MouseEnter(object sender, EventArgs e)
        {
            this.isMouseOver = true;
            this.Refresh();
        }
    }
}
