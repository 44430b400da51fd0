using System;
using System.Windows.Forms;
using Evberen.Utility.MultiLanguage;

namespace Evberen.Controls.CommandBar
{
	/// <summary>
	/// Context menu built of command bar entries (Items); its menu items are made anew whenever
	/// the entries change.
	/// </summary>
	public class CommandBarContextMenu : ContextMenu, IMultiLanguageCommandBarMenu
	{
		private CommandBarControl commandBar;
		private CommandBarItemCollection items;

		/// <summary>
		/// commandBar is the bar the entries name as their parent.
		/// </summary>
		public CommandBarContextMenu(CommandBarControl commandBar)
		{
			this.commandBar = commandBar;
			items = new CommandBarItemCollection(commandBar, new EventHandler(items_Changed));
		}

		public CommandBarItemCollection Items
		{
			get {return items;}
		}

		IMultiLanguageCommandBarItemCollection IMultiLanguageCommandBarMenu.Items
		{
			get {return items;}
		}

		Control IMultiLanguageCommandBarItem.Parent
		{
			get {return commandBar;}
		}

		private void items_Changed(object sender, EventArgs e)
		{
			MenuItems.Clear();
			foreach (CommandBarItem item in items)
			{
				MenuItems.Add(item.CreateMenuItem());
			}
		}
	}
}
