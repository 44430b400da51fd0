/*
 * Builds menu buttons for the registry-configured external tools and runs a tool when its button
 * is clicked. RefreshExternalToolsMenu stores a clone of the current controller and reloads the
 * collection. Each button's Tag holds the tool name, which the click handler looks up to run that
 * tool against the stored controller.
 */
using System;
using Evberen.Controls.CommandBar;
using Evberen.Netmanage.Core.Controller;
using Evberen.Utility.Logger;
using Evberen.Utility.MultiLanguage;

namespace Evberen.Netmanage.Core.ExternalTools
{
	public class ExternalToolHandler
	{
		private ExternalToolCollection externalToolCollection;
		private Controller.Controller controller;

		public ExternalToolHandler()
		{
			this.externalToolCollection = new ExternalToolCollection();
		}

		public void RefreshExternalToolsMenu(IMultiLanguageCommandBarMenu parentMenu, Evberen.Netmanage.Core.Controller.Controller controller)
		{
			if (controller != null)
			{
				// A clone, so later changes to the caller's controller do not change what a
				// clicked tool receives.
				this.controller = (Evberen.Netmanage.Core.Controller.Controller)controller.Clone();
			}
			else
			{
				this.controller = null;
			}

			this.externalToolCollection.Refresh();
			
			foreach (ExternalTool externalTool in this.externalToolCollection)
			{
				// Tera Term tools always get a separator before them, as do tools flagged with
				// MenuSeparator.
				if (externalTool.MenuSeparator || externalTool.IsTeraterm)
				{
					parentMenu.Items.AddSeparator();
				}

				CommandBarButton item = (CommandBarButton)parentMenu.Items.AddButton(
					externalTool.Label, 
					Evberen.Controls.Resources.DefaultImages16.History,
					externalTool.Label, 
					new EventHandler(OnExternalToolsMnuItem_Click));
				item.Tag = externalTool.Name;
			}
		}

		private void OnExternalToolsMnuItem_Click(object sender, EventArgs e)
		{
			CommandBarButton menuItem = sender as CommandBarButton;

			if (menuItem == null) 
				return;
			
			// A name no longer in the reloaded collection gives null. The resulting exception is
			// logged like any failure from Execute.
			try
			{
				ExternalTool externalTool = this.externalToolCollection[(string)menuItem.Tag];
				menuItem.Tag = externalTool.Name;

				externalTool.Execute(this.controller);
			}
			catch (Exception ex)
			{
				ErrorLog.WriteError(ex);
			}
		}
	}
}
