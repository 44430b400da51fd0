using System.Drawing;
using System.Windows.Forms;
using Evberen.Controls.CooperateDesign;
using Evberen.Controls.Elements;
using Xunit;

namespace Evberen.Tests.Controls
{
	/// <summary>
	/// A main form on the Evberen design base, as PD-Info's main form uses it: headline, status
	/// bar and its own buttons beside Help and Info at the lower right.
	/// </summary>
	public class FormEvberenDesignTests
	{
		private class MainForm : FormEvberenDesign
		{
			public XPButton btnClose = new XPButton();

			public MainForm()
			{
				btnClose.Text = "Close";
				btnClose.Size = new Size(80, 23);
				Controls.Add(btnClose);
				HeadlineText = "Diagnostics";
				HeadlineVisible = true;
				StatusbarVisible = true;
				HelpButtonVisable = true;
				AddButton(btnClose);
			}
		}

		[Fact]
		public void ShowsTheHeadlineAndLinesUpTheButtonsFromTheRight()
		{
			using (MainForm form = new MainForm())
			{
				form.Show();
				Application.DoEvents();

				Label headline = (Label)form.Controls.Find("lblHeadLineText", true)[0];
				Assert.Equal("Diagnostics", headline.Text);
				Assert.True(headline.Visible);
				Assert.NotNull(((PictureBox)form.Controls.Find("picLogo", true)[0]).Image);

				// Help (shown) is rightmost, Info (hidden) takes no room, Close comes next to Help.
				Control help = form.Controls.Find("btnHelpDefault", true)[0];
				Assert.Equal(form.ClientSize.Width - 16, help.Right);
				Assert.Equal(help.Left - 8, form.btnClose.Right);
				Assert.Equal(help.Top, form.btnClose.Top);
				Assert.True(form.btnClose.Top > form.Controls.Find("panelStatusbar", true)[0].Bottom);

				// The form's own menu offers About, in the text of 007's ML_String.
				Assert.Equal("About...", form.ContextMenu.MenuItems[1].Text);
			}
		}

		[Fact]
		public void AButtonShownAfterTheFormGrewJoinsTheRow()
		{
			using (MainForm form = new MainForm())
			{
				// Added hidden, as PD-Info's Refresh button, and shown once the form has its size.
				XPButton refresh = new XPButton();
				refresh.Size = new Size(30, 23);
				refresh.Visible = false;
				form.Controls.Add(refresh);
				form.AddButton(refresh);
				form.Show();
				Application.DoEvents();
				form.ClientSize = new Size(form.ClientSize.Width + 200, form.ClientSize.Height + 100);
				Application.DoEvents();

				refresh.Visible = true;
				Assert.Equal(form.btnClose.Top, refresh.Top);
				Assert.Equal(form.btnClose.Left - 8, refresh.Right);
			}
		}
	}
}
