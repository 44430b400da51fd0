using System.Collections.Generic;
using System.Windows.Forms;
using Evberen.Controls.Elements.ListView;
using Xunit;

namespace Evberen.Tests.Controls
{
	/// <summary>
	/// The Excel-like headings of the generic views' list panel.
	/// </summary>
	public class ListViewPanelTests
	{
		[Fact]
		public void ColumnsPastZGetTwoLettersAndPointsFindTheirColumn()
		{
			using (Form form = new Form())
			{
				ListViewPanel panel = new ListViewPanel();
				panel.Dock = DockStyle.Fill;
				form.Controls.Add(panel);
				for (int i = 0; i < 30; i++)
					panel.ListView.Columns.Add("c" + i, 20, HorizontalAlignment.Left);
				panel.ListView.Items.Add("row");
				form.Show();
				panel.ListView.Refresh();
				Application.DoEvents();

				List<string> texts = new List<string>();
				foreach (Control control in panel.Controls)
					if (control is Label)
						texts.Add(control.Text);
				Assert.Contains("A", texts);
				Assert.Contains("Z", texts);
				Assert.Contains("AA", texts);
				Assert.Contains("AD", texts);
				Assert.DoesNotContain("AE", texts);

				// The column under a point of the row, counted in display order.
				ListViewItem item;
				System.Drawing.Rectangle row = panel.ListView.Items[0].Bounds;
				Assert.Equal(1, panel.ListView.GetSubItemAt(row.Left + 25, row.Top + 2, out item));
				Assert.Same(panel.ListView.Items[0], item);
			}
		}
	}
}
