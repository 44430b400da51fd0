namespace Evberen.Utility.Settings
{
	public enum DesignMode
	{
		None
	}
}
