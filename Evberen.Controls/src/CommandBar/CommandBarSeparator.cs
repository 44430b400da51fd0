using System.Windows.Forms;

namespace Evberen.Controls.CommandBar
{
	/// <summary>
	/// Separator line between the entries of a command bar or menu.
	/// </summary>
	public class CommandBarSeparator : CommandBarItem
	{
		public CommandBarSeparator() : base("", null, "-")
		{
		}

		internal override ToolStripItem CreateToolStripItem(bool inDropDown)
		{
			ToolStripSeparator separator = new ToolStripSeparator();
			separator.Visible = Visible;
			return separator;
		}

		internal override MenuItem CreateMenuItem()
		{
			return new MenuItem("-");
		}
	}
}
