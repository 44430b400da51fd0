using System.Windows.Forms;

namespace Evberen.Utility.Help
{
	/// <summary>
	/// A help request with the help file (URL) and what to show of it: Command and Param when a
	/// handler chose them (ParameterChanged), else the topic named Reference.
	/// </summary>
	public class HelpEventArgsExt : HelpEventArgs
	{
		public string URL;
		public HelpNavigator Command = HelpNavigator.TableOfContents;
		public object Param;
		public string Reference;
		public bool ParameterChanged;
		public Control Parent;

		public HelpEventArgsExt(HelpEventArgs helpEventArgs) : base(helpEventArgs.MousePos)
		{
		}
	}
}
