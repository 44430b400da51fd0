namespace Evberen.Utility.Settings
{
	/// <summary>
	/// An object that keeps its settings in the given ISettings.
	/// </summary>
	public interface ISettingsable
	{
		ISettings Settings { get; set; }
	}
}
