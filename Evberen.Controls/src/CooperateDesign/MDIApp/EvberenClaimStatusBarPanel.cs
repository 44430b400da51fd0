/*
 * Status bar panel that paints an image embedded in the assembly; the panel is owner-drawn, has a
 * fixed width equal to the image width, and falls back to 50 pixels when the resource cannot be
 * found.
 */
using System.IO;
using System.Windows.Forms;
using System.Drawing;

namespace Evberen.Controls.CooperateDesign.MDIApp
{
	public class EvberenClaimStatusBarPanel : StatusBarPanel
	{
		private Image claimImage = null;

		public EvberenClaimStatusBarPanel(StatusBar statusbar)
		{
			Stream stream = GetType().Assembly.GetManifestResourceStream(
				"Evberen.Controls.CooperateDesign.MDIApp.EvberenClaim.png");
			if (stream != null)
			{
				this.claimImage = new Bitmap(stream);
			}
			this.BorderStyle = StatusBarPanelBorderStyle.Sunken;
			this.AutoSize = StatusBarPanelAutoSize.None;
			this.Width    = (claimImage != null)? claimImage.Width : 50;
			this.Style    = StatusBarPanelStyle.OwnerDraw;

			// The handler is attached to the status bar given here; OwnerDraw makes that bar raise
			// DrawItem for this panel.
			statusbar.DrawItem += new StatusBarDrawItemEventHandler(Parent_DrawItem);
		}

		private void Parent_DrawItem(object sender, StatusBarDrawItemEventArgs sbdevent)
		{
			if (claimImage != null)
			{
				// Drawn at its natural size, one pixel right and four pixels down from the origin
				// of the event's Graphics.
				sbdevent.Graphics.DrawImage(claimImage, 1, 4, claimImage.Width, claimImage.Height);
			}
		}
	}
}
