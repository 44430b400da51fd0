using System.Windows.Forms;

namespace Evberen.Utility.MultiLanguage
{
	/// <summary>
	/// A menu whose item texts are looked up by their Url as string ids of ResourceControl.
	/// </summary>
	public interface IMultiLanguageMenu
	{
		Menu.MenuItemCollection MenuItems { get; }

		Control ResourceControl { get; }

		string Url { get; }

		string Text { get; set; }
	}
}
