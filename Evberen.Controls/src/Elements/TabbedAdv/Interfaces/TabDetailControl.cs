using System.Windows.Forms;

namespace Evberen.Controls.Elements.TabbedAdv.Interfaces
{
	/// <summary>
	/// The control a tab of a TabbedAdv shows below its header while the tab is selected.
	/// </summary>
	public class TabDetailControl : UserControl
	{
		/// <summary>
		/// Text of the tab's header; null or "" keeps the header's own (translated) text.
		/// </summary>
		public virtual string GetDisplayName()
		{
			return null;
		}
	}
}
