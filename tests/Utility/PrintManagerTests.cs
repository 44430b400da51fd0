using System.IO;
using Evberen.Utility.Printing;
using Xunit;

namespace Evberen.Tests.Utility
{
	public class PrintManagerTests
	{
		/// <summary>
		/// PrintManager.Instance names its files after the entry assembly, which the test
		/// runner's AppDomain lacks, so the test uses its own manager.
		/// </summary>
		class Manager : PrintManager
		{
		}

		class Page : IPrintPage
		{
			string name;
			int rank;

			public Page(string name, int rank)
			{
				this.name = name;
				this.rank = rank;
			}

			public bool PreparePrint(PrintInfo info)
			{
				info.Title = name;
				info.HTML = "<p>content of " + name + "</p>";
				return true;
			}

			public string PrintPageName { get { return name; } }
			public bool IsHeaderPage { get { return false; } }
			public int PrintRank { get { return rank; } }
		}

		[Fact]
		public void RegisteredPagesAreWrittenAsHtmlInRankOrder()
		{
			Page second = new Page("Second page", 2);
			Page first = new Page("First page", 1);
			Manager manager = new Manager();
			manager.ApplicationTitle = "Test report";
			manager.Register(second);
			manager.Register(first);
			manager.Register(new Page("Operator's page", 3));
			string folder = Path.Combine(Path.GetTempPath(), "EvberenPrintTest" + System.Guid.NewGuid().ToString("N"));
			try
			{
				manager.Print(manager.GetPrintablePages(), folder);

				string html = File.ReadAllText(Path.Combine(folder, "index.html"));
				Assert.True(html.IndexOf("headline('First page')") < html.IndexOf("headline('Second page')"));
				Assert.Contains("<p>content of Second page</p>", html);
				Assert.Contains("headline('Operator\\'s page')", html);
				Assert.Contains("<title>Test report</title>", html);
				Assert.DoesNotContain("##placeholder#", html);
				Assert.True(File.Exists(Path.Combine(folder, "images/format.css")));
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}
	}
}
