using System.Windows.Forms;

namespace Evberen.Controls.Forms
{
	/// <summary>
	/// The menu of a window's own commands, such as About. It opens with a right click on the
	/// window's free area: it becomes the form's ContextMenu unless the form already has one.
	/// </summary>
	public class EvberenSystemMenu : ContextMenu
	{
		public EvberenSystemMenu(Form form)
		{
			if (form.ContextMenu == null)
				form.ContextMenu = this;
		}

		public void Add(EvberenSystemMenuItem item)
		{
			MenuItems.Add(item);
		}
	}
}
