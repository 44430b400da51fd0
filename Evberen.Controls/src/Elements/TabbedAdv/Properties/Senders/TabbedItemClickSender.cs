using System;
using Evberen.Controls.Elements.TabbedAdv.Controls;

namespace Evberen.Controls.Elements.TabbedAdv.Properties.Senders
{
	/// <summary>
	/// Sends the click on a tab's header to its TabbedAdv as the request to select that tab.
	/// </summary>
	public class TabbedItemClickSender
	{
		private TabbedAdv.Controls.TabbedAdv tabbedAdv;
		private TabbedItem item;

		public TabbedItemClickSender(TabbedAdv.Controls.TabbedAdv tabbedAdv, TabbedItem item)
		{
			this.tabbedAdv = tabbedAdv;
			this.item = item;
		}

		public void Send(object sender, EventArgs e)
		{
			tabbedAdv.SelectedIndex = tabbedAdv.TabPages.IndexOf(item);
		}
	}
}
