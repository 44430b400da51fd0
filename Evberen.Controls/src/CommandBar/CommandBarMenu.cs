using System;
using System.Drawing;
using System.Windows.Forms;
using Evberen.Utility.MultiLanguage;

namespace Evberen.Controls.CommandBar
{
	/// <summary>
	/// Entry that opens a menu of further entries (Items): a drop-down button in a tool bar, a
	/// submenu in a menu.
	/// </summary>
	public class CommandBarMenu : CommandBarItem, IMultiLanguageCommandBarMenu
	{
		private CommandBarItemCollection items;

		public CommandBarMenu() : this("", "")
		{
		}

		public CommandBarMenu(string name, string text) : this(name, null, text, null)
		{
		}

		public CommandBarMenu(string name, Image image, string text, EventHandler clickHandler) : base(name, image, text)
		{
			items = new CommandBarItemCollection(this, new EventHandler(items_Changed));
			if (clickHandler != null)
				Click += clickHandler;
		}

		public CommandBarItemCollection Items
		{
			get {return items;}
		}

		IMultiLanguageCommandBarItemCollection IMultiLanguageCommandBarMenu.Items
		{
			get {return items;}
		}

		private void items_Changed(object sender, EventArgs e)
		{
			OnChanged();
		}

		internal override ToolStripItem CreateToolStripItem(bool inDropDown)
		{
			ToolStripDropDownItem view = inDropDown ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
			foreach (CommandBarItem item in items)
			{
				view.DropDownItems.Add(item.CreateToolStripItem(true));
			}
			return InitView(view, inDropDown);
		}

		internal override MenuItem CreateMenuItem()
		{
			MenuItem view = InitView(new MenuItem());
			foreach (CommandBarItem item in items)
			{
				view.MenuItems.Add(item.CreateMenuItem());
			}
			return view;
		}
	}
}
