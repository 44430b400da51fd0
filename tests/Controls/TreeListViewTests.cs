using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Evberen.Controls.Elements.TreeListView;
using Xunit;

namespace Evberen.Tests.Controls
{
	/// <summary>
	/// The tree list of the message logger and view pages: only expanded branches are rows of the
	/// list.
	/// </summary>
	public class TreeListViewTests
	{
		[Fact]
		public void ExpandingShowsTheChildRowsAndItemsKnowTheirPath()
		{
			using (Form form = new Form())
			{
				TreeListView list = new TreeListView();
				list.Columns.Add("Name", 100, HorizontalAlignment.Left);
				form.Controls.Add(list);
				TreeListViewItem all = new TreeListViewItem("Messageloggers", 0);
				TreeListViewItem logger = new TreeListViewItem("Logger 1");
				TreeListViewItem entry = new TreeListViewItem("Entry 7");
				list.Items.Add(all);
				all.Items.Add(logger);
				logger.Items.Add(entry);
				all.Items.Add(new TreeListViewItem("Logger 2"));
				form.Show();
				Application.DoEvents();

				ListView rows = list;
				Assert.Equal(1, rows.Items.Count);
				Assert.Equal(4, list.ItemsCount);

				all.Expand();
				Assert.Equal(new[] { "Messageloggers", "Logger 1", "Logger 2" }, Texts(rows));
				Assert.Equal(1, logger.IndentCount);
				Assert.Equal("Messageloggers\\Logger 1\\Entry 7", entry.FullPath);
				Assert.Equal(new[] { all, logger }, entry.ParentsInHierarch);

				entry.EnsureVisible();
				Assert.Equal(new[] { "Messageloggers", "Logger 1", "Entry 7", "Logger 2" }, Texts(rows));
				entry.Selected = true;
				Assert.Same(entry, list.SelectedItems[0]);

				list.CollapseAll();
				Assert.Equal(new[] { "Messageloggers" }, Texts(rows));
				list.ExpandAll();
				Assert.Equal(4, rows.Items.Count);
			}
		}

		[Fact]
		public void AClickBesideAnEmptyFirstColumnSelectsTheEntry()
		{
			using (Form form = new Form())
			{
				// A message logger entry: no text in the first column, its number in the second.
				TreeListView list = new TreeListView();
				list.Columns.Add("MessageLogger", 100, HorizontalAlignment.Left);
				list.Columns.Add("No.", 100, HorizontalAlignment.Left);
				form.Controls.Add(list);
				TreeListViewItem entry = new TreeListViewItem("");
				entry.SubItems.Add("7");
				list.Items.Add(entry);
				form.Show();
				Application.DoEvents();

				// A left click in the second column, given to the inner control of Mono's ListView
				// that takes the mouse over the rows.
				Control rows = (Control)typeof(ListView).GetField("item_control", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(list);
				Rectangle row = ((ListView)list).Items[0].Bounds;
				typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic)
					.Invoke(rows, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 150, row.Top + row.Height / 2, 0) });
				Assert.Equal(1, list.SelectedItems.Count);
				Assert.Same(entry, list.SelectedItems[0]);
			}
		}

		private static string[] Texts(ListView rows)
		{
			string[] texts = new string[rows.Items.Count];
			for (int i = 0; i < texts.Length; i++)
				texts[i] = rows.Items[i].Text;
			return texts;
		}
	}
}
