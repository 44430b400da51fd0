using System;
using Evberen.Controls.CommandBar;
using Evberen.Controls.Resources;
using Evberen.Netmanage.Core;
using Evberen.Netmanage.Core.Controller;
using Evberen.Netmanage.Core.ExternalTools;
using Evberen.Netmanage.Controls.CommandBar;
using Evberen.Utility.MultiLanguage;

namespace Evberen.Netmanage.Controls
{
	/// <summary>
	/// Fills the right-click menu of the controller views: the favourites of the filter toolbar
	/// and, when allowed, the external tools for the clicked controller.
	/// </summary>
	public class ViewContextMenuHandler
	{
		private CoreEntry coreEntry;
		private ExternalToolHandler externalToolHandler;

		public CoreEntry CoreEntry
		{
			get { return this.coreEntry; }
			set { this.coreEntry = value; }
		}

		public void RefreshContextMenu(CommandBarContextMenu contextMenu, Controller controller, CtrlFavoriteCommandBar filterToolbar, bool allowExternalTools)
		{
			if (filterToolbar != null)
			{
				contextMenu.Items.AddRange(filterToolbar.GetMenu());
			}

			if (allowExternalTools && controller != null)
			{
				IMultiLanguageCommandBarMenu tools = contextMenu.Items.AddMenu("ExternalTools", DefaultImages16.Tools, "External tools", null);
				this.externalToolHandler = new ExternalToolHandler();
				this.externalToolHandler.RefreshExternalToolsMenu(tools, controller);
			}
		}
	}
}
