using System.Drawing;
using System.Windows.Forms;

namespace Evberen.Controls.CommandBar
{
	/// <summary>
	/// Command bar button or menu entry that keeps a checked state. A click toggles IsChecked
	/// before Click is raised.
	/// </summary>
	public class CommandBarCheckBox : CommandBarItem
	{
		private bool isChecked = false;

		public CommandBarCheckBox(string name, Image image, string text) : base(name, image, text)
		{
		}

		public bool IsChecked
		{
			get {return isChecked;}
			set
			{
				if (isChecked != value)
				{
					isChecked = value;
					OnChanged();
				}
			}
		}

		internal override void PerformClick()
		{
			IsChecked = !isChecked;
			base.PerformClick();
		}

		internal override ToolStripItem CreateToolStripItem(bool inDropDown)
		{
			if (inDropDown)
			{
				ToolStripMenuItem menuItem = new ToolStripMenuItem();
				menuItem.Checked = isChecked;
				return InitView(menuItem, true);
			}
			ToolStripButton button = new ToolStripButton();
			button.Checked = isChecked;
			return InitView(button, false);
		}

		internal override MenuItem CreateMenuItem()
		{
			MenuItem menuItem = new MenuItem();
			menuItem.Checked = isChecked;
			return InitView(menuItem);
		}
	}
}
