using System;
using System.Drawing;
using System.Windows.Forms;
using Evberen.Controls.CommandBar;
using Xunit;

namespace Evberen.Tests.Controls
{
	/// <summary>
	/// Command bars as the Netmanage and SercosVisu pages build them: a manager on the page, bars
	/// with buttons, check boxes and context menus.
	/// </summary>
	public class CommandBarTests
	{
		[Fact]
		public void AClickOnABarButtonRaisesThatButtonsClick()
		{
			using (Form form = new Form())
			{
				CommandBarManager manager = new CommandBarManager(form);
				CommandBarControl bar = new CommandBarControl(manager, CommandBarStyle.Main);
				int refreshClicks = 0;
				int removeClicks = 0;
				bar.Items.AddButton("refresh", new Bitmap(16, 16), "Refresh", delegate { refreshClicks++; }, Keys.F5);
				bar.Items.AddButton("remove", new Bitmap(16, 16), "Remove", delegate { removeClicks++; });
				manager.CommandBars.Add(bar, true);
				form.Controls.Add(manager);
				form.Show();
				Application.DoEvents();

				ToolStrip strip = bar;
				Assert.Equal(2, strip.Items.Count);
				Assert.Equal("Refresh", strip.Items[0].ToolTipText);
				strip.Items[0].PerformClick();
				Assert.Equal(1, refreshClicks);
				Assert.Equal(0, removeClicks);

				// The shortcut works on the whole form.
				form.GetType().GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(form, new object[] { new KeyEventArgs(Keys.F5) });
				Assert.Equal(2, refreshClicks);
			}
		}

		[Fact]
		public void ACheckBoxIsToggledBeforeItsClickAndMenuEntriesFollowTheItems()
		{
			CommandBarControl bar = new CommandBarControl(new CommandBarManager(new Control()));
			CommandBarContextMenu menu = new CommandBarContextMenu(bar);
			CommandBarCheckBox select = menu.Items.AddCheckBox("Select", null, "Select favorite");
			bool checkedInClick = false;
			select.Click += delegate { checkedInClick = select.IsChecked; };
			CommandBarMenu sub = menu.Items.AddMenu("Tools", null, "Tools", null);
			sub.Items.AddButton("Telnet", null, "Telnet", null);

			Assert.Equal(2, menu.MenuItems.Count);
			Assert.Equal("Telnet", menu.MenuItems[1].MenuItems[0].Text);
			menu.MenuItems[0].PerformClick();
			Assert.True(checkedInClick);
			Assert.True(menu.MenuItems[0].Checked);

			// Items moved into another menu leave this one.
			CommandBarContextMenu other = new CommandBarContextMenu(bar);
			other.Items.AddRange(new object[] { select });
			Assert.Equal(1, menu.Items.Count);
			Assert.Equal(1, other.MenuItems.Count);
		}
	}
}
