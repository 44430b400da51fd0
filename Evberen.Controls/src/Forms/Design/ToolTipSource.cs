namespace Evberen.Controls.Forms.Design
{
	/// <summary>
	/// Where a published caption comes from: None when the mouse left the control.
	/// </summary>
	public enum ToolTipSource
	{
		None,
		SubControl
	}
}
