using System.Windows.Forms;

namespace Evberen.Utility.MultiLanguage
{
	/// <summary>
	/// An item of a command bar; its resource url is the names of its parent items and its own.
	/// </summary>
	public interface IMultiLanguageCommandBarItem
	{
		string Name { get; }

		Control Parent { get; }
	}
}
