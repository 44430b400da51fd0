namespace Evberen.Utility.MultiLanguage
{
	/// <summary>
	/// A command bar item that holds items.
	/// </summary>
	public interface IMultiLanguageCommandBarMenu : IMultiLanguageCommandBarItem
	{
		IMultiLanguageCommandBarItemCollection Items { get; }
	}
}
