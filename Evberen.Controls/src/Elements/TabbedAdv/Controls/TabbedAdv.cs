using System;
using System.Windows.Forms;
using Evberen.Controls.Elements.TabbedAdv.Properties.Senders;
using Evberen.Utility.MultiLanguage;

namespace Evberen.Controls.Elements.TabbedAdv.Controls
{
	/// <summary>
	/// Vertical tab strip: the headers of the tabs up to the selected one at the top, the
	/// selected tab's detail control below them, the remaining headers at the bottom. Clicking a
	/// header selects its tab unless a handler of selectedIndexChanged cancels the change.
	/// </summary>
	public class TabbedAdv : UserControl
	{
		/// <summary>
		/// index is the tab about to be selected; setting cancel keeps the current one.
		/// </summary>
		public delegate void SelectedIndexChanged(object sender, int index, ref bool cancel);

		public event SelectedIndexChanged selectedIndexChanged;

		private const int HEADER_HEIGHT = 24;

		private TabbedItemCollection tabPages;
		private int selectedIndex = -1;

		public TabbedAdv()
		{
			tabPages = new TabbedItemCollection(this);
			MultiLanguageManager.Instance.languageChanged += new EventHandler(OnLanguageChanged);
		}

		public TabbedItemCollection TabPages
		{
			get {return tabPages;}
		}

		/// <summary>
		/// The selected tab, -1 for none. Setting another index asks selectedIndexChanged first.
		/// </summary>
		public int SelectedIndex
		{
			get {return selectedIndex;}
			set
			{
				if (value == selectedIndex || value >= tabPages.Count)
					return;
				if (value >= 0)
				{
					bool cancel = false;
					if (selectedIndexChanged != null)
						selectedIndexChanged(this, value, ref cancel);
					if (cancel)
						return;
				}
				selectedIndex = value;
				LayoutTabs();
			}
		}

		internal void OnItemInserted(int index, TabbedItem item)
		{
			item.Click += new EventHandler(new TabbedItemClickSender(this, item).Send);
			Controls.Add(item);
			if (item.DetailControl != null)
			{
				item.DetailControl.Visible = false;
				Controls.Add(item.DetailControl);
			}
			if (index <= selectedIndex)
				selectedIndex++;
			LayoutTabs();
		}

		internal void OnItemRemoved(int index, TabbedItem item)
		{
			Controls.Remove(item);
			if (item.DetailControl != null)
				Controls.Remove(item.DetailControl);
			if (index < selectedIndex)
				selectedIndex--;
			else if (index == selectedIndex)
				selectedIndex = -1;
			LayoutTabs();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			LayoutTabs();
		}

		private void OnLanguageChanged(object sender, EventArgs e)
		{
			foreach (TabbedItem item in tabPages)
			{
				item.RefreshText();
			}
		}

		private void LayoutTabs()
		{
			int count = tabPages.Count;
			int detailTop = (selectedIndex + 1) * HEADER_HEIGHT;
			int detailHeight = Math.Max(0, ClientSize.Height - count * HEADER_HEIGHT);
			for (int i = 0; i < count; i++)
			{
				TabbedItem item = tabPages[i];
				int top = i <= selectedIndex ? i * HEADER_HEIGHT : detailTop + detailHeight + (i - selectedIndex - 1) * HEADER_HEIGHT;
				item.SetBounds(0, top, ClientSize.Width, HEADER_HEIGHT);
				item.Toggled = i == selectedIndex;
				if (item.DetailControl != null)
				{
					item.DetailControl.SetBounds(0, detailTop, ClientSize.Width, detailHeight);
					item.DetailControl.Visible = i == selectedIndex;
				}
			}
		}
	}
}
