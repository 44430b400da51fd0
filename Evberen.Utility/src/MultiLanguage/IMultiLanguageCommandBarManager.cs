using System.Collections;
using System.Windows.Forms;

namespace Evberen.Utility.MultiLanguage
{
	/// <summary>
	/// The host of command bars.
	/// </summary>
	public interface IMultiLanguageCommandBarManager
	{
		Control Parent { get; }

		IEnumerable CommandBars { get; }
	}
}
