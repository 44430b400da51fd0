using System;
using System.Reflection;
using System.Windows.Forms;
using Evberen.Controls.Elements.TreeListView;
using PDI_MessageLogger;
using PDInfoManager;
using Xunit;

namespace Evberen.Tests.PlugIns
{
	using Manager = PDInfoManager.Manager;

	public class MessageLoggerTests
	{
		[Fact]
		public void TheListShowsTheMessageLoggersOfManagerData()
		{
			Manager.Instance.Data.Reset();
			Manager.Instance.Data.AddMessageLogger(MessageloggerFile.FileToXml(
				"Messagelogger C400\n" +
				"No;Timestamp;Type;Object;Instance;Code;Message1;Message2\n" +
				"1;2026-01-05 10:00:01;Info;System;0;100;Controller started;\n" +
				"2;2026-01-05 10:00:05;Error;Sercos;1;8012;Axis 1 not ready;\n", "1", "1000"));

			using (CtrlPlugInMessageLogger page = new CtrlPlugInMessageLogger())
			{
				page.DataChanged();

				TreeListView list = (TreeListView)page.Controls.Find("list", true)[0];
				Assert.Equal(1, list.Items.Count);
				TreeListViewItem logger = list.Items[0];
				Assert.Equal(2, logger.Items.Count);
				// The newest entry comes first; the columns follow the entry's attributes.
				Assert.Equal("2", logger.Items[0].SubItems[1].Text);
				Assert.Equal("Error", logger.Items[0].SubItems[3].Text);
				Assert.Equal("8012", logger.Items[0].SubItems[6].Text);
			}
		}

		[Fact]
		public void TheMarkLinesCaptionShowsOnlyTheCellOfTheLastRightClick()
		{
			Manager.Instance.Data.Reset();
			Manager.Instance.Data.AddMessageLogger(MessageloggerFile.FileToXml(
				"Messagelogger C400\n" +
				"No;Timestamp;Type;Object;Instance;Code;Message1;Message2\n" +
				"1;2026-01-05 10:00:05;Error;Sercos;1;8012;Axis 1 not ready;\n", "1", "1000"));

			using (Form form = new Form())
			{
				CtrlPlugInMessageLogger page = new CtrlPlugInMessageLogger();
				page.Dock = DockStyle.Fill;
				form.Controls.Add(page);
				form.Show();
				page.DataChanged();
				TreeListView list = (TreeListView)page.Controls.Find("list", true)[0];
				list.Items[0].Expand();
				Application.DoEvents();

				// A right click on the Type cell of the entry, twice: the menu pops up each time.
				int x = list.Columns[0].Width + list.Columns[1].Width + list.Columns[2].Width + 2;
				typeof(CtrlPlugInMessageLogger).GetField("listMousePosX", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, x);
				typeof(CtrlPlugInMessageLogger).GetField("listMousePosY", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, list.Items[0].Items[0].Bounds.Top + 2);
				MethodInfo popup = typeof(ContextMenu).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance);
				popup.Invoke(list.ContextMenu, new object[] { EventArgs.Empty });
				popup.Invoke(list.ContextMenu, new object[] { EventArgs.Empty });

				MenuItem markLines = null;
				foreach (MenuItem item in list.ContextMenu.MenuItems)
					if (item.Text.StartsWith("Mark lines"))
						markLines = item;
				Assert.Equal("Mark lines (" + list.Columns[3].Text + "=Error)", markLines.Text);
			}
		}
	}
}
