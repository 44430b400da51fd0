using System;
using System.Collections;
using System.Drawing;

namespace Evberen.Utility.MultiLanguage
{
	/// <summary>
	/// The items of a command bar menu.
	/// </summary>
	public interface IMultiLanguageCommandBarItemCollection : IEnumerable
	{
		IMultiLanguageCommandBarButton AddButton(string name, Image image, string text, EventHandler clickHandler);

		IMultiLanguageCommandBarMenu AddMenu(string name, Image image, string text, EventHandler clickHandler);

		IMultiLanguageCommandBarItem AddCheckBox(string name, Image image, string text);

		IMultiLanguageCommandBarItem AddSeparator();

		void AddRange(ICollection items);
	}
}
