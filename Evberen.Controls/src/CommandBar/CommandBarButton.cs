using System;
using System.Drawing;
using System.Windows.Forms;
using Evberen.Utility.MultiLanguage;

namespace Evberen.Controls.CommandBar
{
	/// <summary>
	/// Button of a command bar or menu entry. Shortcut is the key that clicks it while the form
	/// of its CommandBarManager is active.
	/// </summary>
	public class CommandBarButton : CommandBarItem, IMultiLanguageCommandBarButton
	{
		private Keys shortcut;

		public CommandBarButton(string name, Image image, string text, EventHandler clickHandler)
			: this(name, image, text, clickHandler, Keys.None)
		{
		}

		public CommandBarButton(string name, Image image, string text, EventHandler clickHandler, Keys shortcut)
			: base(name, image, text)
		{
			this.shortcut = shortcut;
			if (clickHandler != null)
				Click += clickHandler;
		}

		public Keys Shortcut
		{
			get {return shortcut;}
		}

		internal override ToolStripItem CreateToolStripItem(bool inDropDown)
		{
			if (inDropDown)
			{
				ToolStripMenuItem menuItem = new ToolStripMenuItem();
				menuItem.ShortcutKeys = shortcut;
				return InitView(menuItem, true);
			}
			return InitView(new ToolStripButton(), false);
		}

		internal override MenuItem CreateMenuItem()
		{
			return InitView(new MenuItem());
		}
	}
}
