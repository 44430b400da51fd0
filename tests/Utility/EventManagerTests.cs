using System.Collections;
using System.Windows.Forms;
using Evberen.Utility.Events;
using Xunit;

namespace Evberen.Tests.Utility
{
	public class EventManagerTests
	{
		class Page : UserControl, IEventPage
		{
			string pagename;
			public Hashtable Shown;
			public Hashtable Parameters;
			public bool ShownOnTop;
			public bool Hidden;
			public bool Approve = true;

			public Page(string pagename)
			{
				this.pagename = pagename;
			}

			public string Pagename { get { return pagename; } }
			public void ShowPageEvent(Hashtable parameters, bool isTop) { Shown = parameters; ShownOnTop = isTop; }
			public ArrayList GetDataIds() { return null; }
			public void DataChanged() { }
			public void ParamPageEvent(Hashtable parameters) { Parameters = parameters; }
			public bool ApproveHide() { return Approve; }
			public void HidePageEvent() { Hidden = true; }
		}

		[Fact]
		public void PagesInsideARegisteredPageAreShownAndParametrisedByUrl()
		{
			Page root = new Page("testbase");
			Page home = new Page("testhome");
			Page other = new Page("testother");
			Panel panel = new Panel();
			panel.Controls.Add(home);
			root.Controls.Add(panel);
			root.Controls.Add(other);
			EventManager.Instance.RegisterPage(root, null);
			try
			{
				Assert.True(EventManager.Instance.ShowPage("testhome[key='v a',flag,n=5]"));
				Assert.Same(home, EventManager.Instance.GetTopControl());
				Assert.Equal("testbase/testhome", EventManager.Instance.GetTopUrl());
				Assert.True(home.ShownOnTop);
				Assert.Equal("v a", home.Shown["key"]);
				Assert.Equal("", home.Shown["flag"]);
				Assert.Equal("5", home.Shown["n"]);
				Assert.False(other.Visible);

				Assert.True(EventManager.Instance.ParamPage("testbase/testother[x='y']"));
				Assert.Equal("y", other.Parameters["x"]);

				// A page that refuses to be hidden stays on top.
				home.Approve = false;
				Assert.False(EventManager.Instance.ShowPage("testother"));
				Assert.Same(home, EventManager.Instance.GetTopControl());
				home.Approve = true;
				Assert.True(EventManager.Instance.ShowPage("testother"));
				Assert.True(home.Hidden);
				Assert.False(home.Visible);
			}
			finally
			{
				EventManager.Instance.UnRegisterPage(root);
			}
		}

		[Fact]
		public void MalformedOrUnknownUrlsAreRefused()
		{
			Page root = new Page("testbase2");
			EventManager.Instance.RegisterPage(root, null);
			try
			{
				Assert.False(EventManager.Instance.ShowPage("testbase2[key='v']]"));
				Assert.False(EventManager.Instance.ParamPage("testbase2]x"));
				Assert.False(EventManager.Instance.ShowPage("nosuchpage[key='v']"));
				Assert.Null(root.Shown);
				Assert.Null(root.Parameters);
			}
			finally
			{
				EventManager.Instance.UnRegisterPage(root);
			}
		}
	}
}
