namespace Evberen.Controls.Forms.Design
{
	/// <summary>
	/// sender is the control whose caption is published.
	/// </summary>
	public delegate void ToolTipPublishHandler(object sender, ToolTipPublishEventArgs e);
}
