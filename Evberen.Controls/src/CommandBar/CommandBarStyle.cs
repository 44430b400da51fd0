namespace Evberen.Controls.CommandBar
{
	/// <summary>
	/// Kind of a command bar: the main tool bar and further tool bars of a manager show a grip;
	/// a standalone tool bar has none.
	/// </summary>
	public enum CommandBarStyle
	{
		Main,
		ToolBar,
		StandaloneToolBar
	}
}
