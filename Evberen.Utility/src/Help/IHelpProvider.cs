namespace Evberen.Utility.Help
{
	/// <summary>
	/// A page that chooses its own help topic when help is requested while it is shown.
	/// </summary>
	public interface IHelpProvider
	{
		void HelpRequestedExt(object sender, HelpEventArgsExt helpEventArgsExt);
	}
}
