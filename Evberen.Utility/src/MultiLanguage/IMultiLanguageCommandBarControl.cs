using System.Windows.Forms;

namespace Evberen.Utility.MultiLanguage
{
	/// <summary>
	/// A command bar; its items' resource urls begin with its parent control.
	/// </summary>
	public interface IMultiLanguageCommandBarControl
	{
		Control Parent { get; }
	}
}
