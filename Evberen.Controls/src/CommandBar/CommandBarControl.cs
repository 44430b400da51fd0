using System;
using System.Windows.Forms;
using Evberen.Utility.MultiLanguage;

namespace Evberen.Controls.CommandBar
{
	/// <summary>
	/// A tool bar of a CommandBarManager. Its entries are Items; the tool strip shows them and is
	/// built anew whenever they change.
	/// </summary>
	public class CommandBarControl : ToolStrip, IMultiLanguageCommandBarControl, IMultiLanguageCommandBarMenu
	{
		private CommandBarManager commandBarManager;
		private CommandBarStyle style;
		private CommandBarItemCollection items;

		public CommandBarControl(CommandBarManager commandBarManager) : this(commandBarManager, CommandBarStyle.ToolBar)
		{
		}

		public CommandBarControl(CommandBarManager commandBarManager, CommandBarStyle style)
		{
			this.commandBarManager = commandBarManager;
			this.style = style;
			items = new CommandBarItemCollection(this, new EventHandler(items_Changed));
			Dock = DockStyle.None;
			GripStyle = style == CommandBarStyle.StandaloneToolBar ? ToolStripGripStyle.Hidden : ToolStripGripStyle.Visible;
		}

		public new CommandBarItemCollection Items
		{
			get {return items;}
		}

		public CommandBarStyle Style
		{
			get {return style;}
		}

		IMultiLanguageCommandBarItemCollection IMultiLanguageCommandBarMenu.Items
		{
			get {return items;}
		}

		/// <summary>
		/// The manager the bar belongs to.
		/// </summary>
		Control IMultiLanguageCommandBarControl.Parent
		{
			get {return commandBarManager;}
		}

		Control IMultiLanguageCommandBarItem.Parent
		{
			get {return commandBarManager;}
		}

		/// <summary>
		/// Clicks the enabled button whose shortcut is keyData; false when there is none.
		/// </summary>
		internal bool PerformShortcut(Keys keyData)
		{
			foreach (CommandBarItem item in items)
			{
				CommandBarButton button = item as CommandBarButton;
				if (button != null && button.Shortcut == keyData && button.Enabled && button.Visible)
				{
					button.PerformClick();
					return true;
				}
			}
			return false;
		}

		private void items_Changed(object sender, EventArgs e)
		{
			SuspendLayout();
			base.Items.Clear();
			foreach (CommandBarItem item in items)
			{
				base.Items.Add(item.CreateToolStripItem(false));
			}
			ResumeLayout();
			if (commandBarManager != null)
				commandBarManager.LayoutBars();
		}
	}
}
