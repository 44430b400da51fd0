namespace Evberen.Controls.CooperateDesign.DialogApp
{
	/// <summary>
	/// Handler of the actions a dialog application starts and finishes.
	/// </summary>
	public delegate void ActionHandler(object sender, ActionEventArgs e);
}
