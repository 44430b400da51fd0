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
	}
}
