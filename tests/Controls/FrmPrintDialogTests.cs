using System.Collections;
using System.Windows.Forms;
using Evberen.Controls.Printing;
using Evberen.Utility.Printing;
using Xunit;

namespace Evberen.Tests.Controls
{
	/// <summary>
	/// PD-Info's print dialog as PrintManager shows it: the registered pages to choose from.
	/// </summary>
	public class FrmPrintDialogTests
	{
		/// <summary>
		/// PrintManager.Instance names its files after the entry assembly, which the test
		/// runner's AppDomain lacks, so the test uses its own manager.
		/// </summary>
		private class Manager : PrintManager
		{
		}

		private class Page : IPrintPage
		{
			private string name;
			private bool header;

			public Page(string name, bool header)
			{
				this.name = name;
				this.header = header;
			}

			public bool PreparePrint(PrintInfo info)
			{
				return true;
			}

			public string PrintPageName
			{
				get { return name; }
			}

			public bool IsHeaderPage
			{
				get { return header; }
			}

			public int PrintRank
			{
				get { return 0; }
			}
		}

		[Fact]
		public void ListsTheRegisteredPagesButNotTheHeaderPages()
		{
			Page logger = new Page("Message logger", false);
			Manager manager = new Manager();
			manager.Register(new Page("Axes", false));
			manager.Register(logger);
			manager.Register(new Page("Controller", true));

			using (FrmPrintDialog dialog = new FrmPrintDialog())
			{
				System.Collections.Generic.List<string> listed = new System.Collections.Generic.List<string>();
				dialog.Shown += delegate
				{
					ListView pages = (ListView)dialog.Controls.Find("lvPages", true)[0];
					foreach (ListViewItem item in pages.Items)
						listed.Add(item.Text + (item.Checked ? "+" : ""));
					((Button)dialog.Controls.Find("btnCancel", true)[0]).PerformClick();
				};
				DialogResult result = manager.ShowPrintDialog(null, dialog, new ArrayList(new object[] { logger }), "Controller data");

				Assert.Equal(DialogResult.Cancel, result);
				Assert.Contains("Axes", listed);
				Assert.Contains("Message logger+", listed);
				Assert.DoesNotContain("Controller", listed);
				Assert.Equal("Controller data", dialog.CheckBoxHeaderText);
			}
		}
	}
}
