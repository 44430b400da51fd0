using System;
using Evberen.Controls.CommandBar;
using Evberen.Netmanage.Core;
using Evberen.Netmanage.Controls.Resources;

namespace Evberen.Netmanage.Controls.CommandBar
{
	/// <summary>
	/// Lets the controller with the MAC address ID blink, blink and beep, or stop. The modes are
	/// those of the signal states: 1 optical, 2 optical and acoustical.
	/// </summary>
	public class CtrlSignalCommandBar : CommandBarControl
	{
		private const int SignalModeOptical = 1;
		private const int SignalModeOpticalAndAcoustical = 2;

		private CoreEntry coreEntry;
		private string id;

		public CtrlSignalCommandBar(CommandBarManager commandBarManager)
			: base(commandBarManager, CommandBarStyle.ToolBar)
		{
			Items.AddButton("SignalOptical", NetmanageCommandBarImages16.SignalOptical, "Signal optical", new EventHandler(this.OnSignalOptical_Click));
			Items.AddButton("SignalOpticalAndAcoustical", NetmanageCommandBarImages16.SignalOpticalAndAcoustical, "Signal optical and acoustical", new EventHandler(this.OnSignalOpticalAndAcoustical_Click));
			Items.AddButton("SignalOff", NetmanageCommandBarImages16.SignalOff, "Signal off", new EventHandler(this.OnSignalOff_Click));
		}

		public void Init(CoreEntry coreEntry)
		{
			this.coreEntry = coreEntry;
		}

		/// <summary>
		/// The id (MAC address) of the controller to signal. Nothing is sent while it is null.
		/// </summary>
		public string ID
		{
			get { return this.id; }
			set { this.id = value; }
		}

		private void Signal(int mode, bool acceptMode)
		{
			if (this.coreEntry != null && this.id != null)
			{
				this.coreEntry.PacDriveSignal(this.id, mode, acceptMode);
			}
		}

		private void OnSignalOptical_Click(object sender, EventArgs e)
		{
			Signal(SignalModeOptical, true);
		}

		private void OnSignalOpticalAndAcoustical_Click(object sender, EventArgs e)
		{
			Signal(SignalModeOpticalAndAcoustical, true);
		}

		private void OnSignalOff_Click(object sender, EventArgs e)
		{
			Signal(0, false);
		}
	}
}
