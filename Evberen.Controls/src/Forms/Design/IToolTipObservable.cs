namespace Evberen.Controls.Forms.Design
{
	/// <summary>
	/// Tells its subscribers which caption is to be shown now.
	/// </summary>
	public interface IToolTipObservable
	{
		event ToolTipPublishHandler ToolTipChanged;
	}
}
