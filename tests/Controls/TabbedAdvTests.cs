using System.Windows.Forms;
using Evberen.Controls.Elements.TabbedAdv.Controls;
using Evberen.Controls.Elements.TabbedAdv.Interfaces;
using Xunit;

namespace Evberen.Tests.Controls
{
	/// <summary>
	/// The plug-in tab strip of PD-Info: a header per plug-in, the detail control of the selected
	/// one below it, and a selection the page can refuse.
	/// </summary>
	public class TabbedAdvTests
	{
		[Fact]
		public void AClickedTabIsSelectedUnlessTheHandlerCancels()
		{
			using (Form form = new Form())
			{
				TabbedAdv tabbedAdv = new TabbedAdv();
				tabbedAdv.SelectedIndex = -1;
				tabbedAdv.Size = new System.Drawing.Size(168, 400);
				form.Controls.Add(tabbedAdv);
				TabDetailControl[] details = new TabDetailControl[3];
				for (int i = 0; i < 3; i++)
				{
					details[i] = new TabDetailControl();
					tabbedAdv.TabPages.Add(new TabbedItem("tab" + i, details[i]));
				}
				int asked = -1;
				tabbedAdv.selectedIndexChanged += delegate(object sender, int index, ref bool cancel)
				{
					asked = index;
					cancel = index == 2;
				};
				form.Show();
				Application.DoEvents();

				tabbedAdv.TabPages[1].ClickViewButton();
				Assert.Equal(1, asked);
				Assert.Equal(1, tabbedAdv.SelectedIndex);
				Assert.True(details[1].Visible);
				Assert.False(details[0].Visible);
				// The detail control lies below the selected header, the next header at the bottom.
				Assert.Equal(tabbedAdv.TabPages[1].Bottom, details[1].Top);
				Assert.Equal(tabbedAdv.ClientSize.Height, tabbedAdv.TabPages[2].Bottom);

				tabbedAdv.TabPages[2].ClickViewButton();
				Assert.Equal(2, asked);
				Assert.Equal(1, tabbedAdv.SelectedIndex);
				Assert.True(details[1].Visible);
				Assert.False(details[2].Visible);
			}
		}
	}
}
