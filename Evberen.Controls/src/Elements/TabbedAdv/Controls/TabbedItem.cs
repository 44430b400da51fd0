using System;
using System.Drawing;
using Evberen.Controls.Elements.TabbedAdv.Interfaces;

namespace Evberen.Controls.Elements.TabbedAdv.Controls
{
	/// <summary>
	/// A tab of a TabbedAdv: the header button, named after the tab, and its detail control. The
	/// header stays blue while the tab is selected.
	/// </summary>
	public class TabbedItem : BlueToggleButton
	{
		private TabDetailControl detailControl;

		public TabbedItem(string name, TabDetailControl detailControl)
		{
			Name = name;
			Text = name;
			this.detailControl = detailControl;
			DrawImage = false;
			DrawGrayBorder = true;
			TextAlign = ContentAlignment.MiddleLeft;
			RefreshText();
		}

		public TabDetailControl DetailControl
		{
			get {return detailControl;}
		}

		/// <summary>
		/// Clicks the header, which selects the tab.
		/// </summary>
		public void ClickViewButton()
		{
			OnClick(EventArgs.Empty);
		}

		/// <summary>
		/// Takes the display name of the detail control as text, if it has one.
		/// </summary>
		internal void RefreshText()
		{
			string displayName = DetailControl != null ? DetailControl.GetDisplayName() : null;
			if (displayName != null && displayName != "")
				Text = displayName;
		}
	}
}
