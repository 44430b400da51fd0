using System;
using Evberen.Controls.CommandBar;
using Evberen.Netmanage.Core;
using Evberen.Netmanage.Controls.Resources;

namespace Evberen.Netmanage.Controls.CommandBar
{
	/// <summary>
	/// Switches the automatic refresh of the Netmanage server on and off
	/// (EngineSettings.AutoRefreshEnabled).
	/// </summary>
	public class CtrlMiscCommandBar : CommandBarControl
	{
		private CoreEntry coreEntry;
		private CommandBarCheckBox autoRefresh;

		public CtrlMiscCommandBar(CommandBarManager commandBarManager)
			: base(commandBarManager, CommandBarStyle.ToolBar)
		{
			this.autoRefresh = (CommandBarCheckBox)Items.AddCheckBox("AutoRefresh", NetmanageCommandBarImages16.AutoRefresh, "Auto refresh");
			this.autoRefresh.Click += new EventHandler(this.OnAutoRefresh_Click);
		}

		public void Init(CoreEntry coreEntry)
		{
			this.coreEntry = coreEntry;
			this.autoRefresh.IsChecked = coreEntry.EngineSettings.AutoRefreshEnabled;
		}

		private void OnAutoRefresh_Click(object sender, EventArgs e)
		{
			if (this.coreEntry == null)
			{
				return;
			}
			if (this.autoRefresh.IsChecked)
			{
				this.coreEntry.StartRefreshCommunication();
			}
			else
			{
				this.coreEntry.StopRefreshCommunication();
			}
		}
	}
}
