namespace Evberen.Utility.MultiLanguage
{
	public interface IMultiLanguageCommandBarButton : IMultiLanguageCommandBarItem
	{
	}
}
