namespace Evberen.Utility.MultiLanguage
{
	/// <summary>
	/// Marks a control whose type name begins the resource urls of the controls inside it.
	/// </summary>
	public interface IMultiLanguageRoot
	{
	}
}
