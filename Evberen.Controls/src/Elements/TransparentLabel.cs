/*
 * A panel that draws its Text in ForeColor at the top-left corner and paints no background, so
 * whatever lies behind it stays visible. The transparent window style from CreateParams, the
 * Transparent BackColor and the empty OnPaintBackground together keep the area unpainted.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
namespace Evberen.Controls.Elements
{
    public class TransparentLabel : Panel
    {
        public TransparentLabel()
        {
            // ResizeRedraw repaints the whole control whenever its size changes.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            this.BackColor = System.Drawing.Color.Transparent;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // kleines try, falls mal was nicht passt
            try
            {
                // Farbe des Textes
                System.Drawing.Brush b = new SolidBrush(this.ForeColor);
                // Drawn from the origin as one unformatted string, without alignment or padding;
                // errors are dropped by the empty catch.
                e.Graphics.DrawString(base.Text, this.Font, b, 0, 0);
                b.Dispose();
            }
            catch { } 
        }

        // kein Hintergrund zeichnen, damit das Control transparent bleibt
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        protected override System.Windows.Forms.CreateParams CreateParams
        {
            get 
            { 
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x20; // WS_EX_TRANSPARENT (0x20) (Transparentes Fenster)
                return cp;
            }
        }

        [Category("Darstellung"), Browsable(true)]
        [Description("Liefert/Setzt den Text welcher angezeigt wird.")]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // geerbten Text anpassen, Invalidate zeichnet das Control neu
                base.Text = value;
                base.Invalidate();
            }
        }
    }
}
