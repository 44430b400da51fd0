namespace Evberen.Utility.Settings
{
	public enum UserMode
	{
		None
	}
}
