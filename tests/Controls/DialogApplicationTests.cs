using System.Collections;
using System.Windows.Forms;
using Evberen.Controls.CooperateDesign.DialogApp;
using Evberen.Utility.Events;
using Xunit;

namespace Evberen.Tests.Controls
{
	/// <summary>
	/// The page shell driven by page URLs: pages in its main area, shown one at a time.
	/// </summary>
	public class DialogApplicationTests
	{
		private class Page : UserControl, IEventPage
		{
			private string pagename;
			public bool Approve = true;

			public Page(string pagename)
			{
				this.pagename = pagename;
			}

			public string Pagename { get { return pagename; } }
			public void ShowPageEvent(Hashtable parameters, bool isTop) { }
			public ArrayList GetDataIds() { return null; }
			public void DataChanged() { }
			public void ParamPageEvent(Hashtable parameters) { }
			public bool ApproveHide() { return Approve; }
			public void HidePageEvent() { }
		}

		[Fact]
		public void MovesBetweenItsPagesByUrlAndKeepsAPageThatRefusesToHide()
		{
			Page first = new Page("dialogfirst");
			Page second = new Page("dialogsecond");
			using (DialogApplication dialog = new DialogApplication())
			{
				dialog.RegisterControlOnEventManager(null);
				dialog.MainControllsCollection.Add(first);
				dialog.MainControllsCollection.Add(second);

				Assert.True(EventManager.Instance.ShowPage("basepage/dialogsecond"));
				Assert.Same(second, EventManager.Instance.GetTopControl());
				Assert.Same(dialog.PanelMiddleRight, second.Parent);

				second.Approve = false;
				Assert.False(EventManager.Instance.ShowPage("basepage/dialogfirst"));
				Assert.Same(second, EventManager.Instance.GetTopControl());

				second.Approve = true;
				Assert.True(EventManager.Instance.ShowPage("basepage/dialogfirst"));
				Assert.Same(first, EventManager.Instance.GetTopControl());
			}
		}
	}
}
