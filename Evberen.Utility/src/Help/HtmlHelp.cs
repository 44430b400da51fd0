using System.Windows.Forms;

namespace Evberen.Utility.Help
{
	/// <summary>
	/// Opens a compiled help file.
	/// </summary>
	public class HtmlHelp
	{
		/// <summary>
		/// Opens the topic whose name is the parameter.
		/// </summary>
		public const HelpNavigator NamedTopicHelpNavigator = HelpNavigator.Topic;

		/// <summary>
		/// Shows the help file at url: the topic named reference when useReference is set and a
		/// reference is given, else what command and param choose.
		/// </summary>
		public static void ShowHelp(Control parent, string url, HelpNavigator command, object param, string reference, bool useReference)
		{
			if (useReference && reference != null)
				System.Windows.Forms.Help.ShowHelp(parent, url, HelpNavigator.KeywordIndex, reference);
			else if (param == null)
				System.Windows.Forms.Help.ShowHelp(parent, url, command);
			else
				System.Windows.Forms.Help.ShowHelp(parent, url, command, param);
		}
	}
}
