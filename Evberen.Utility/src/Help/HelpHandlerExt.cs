namespace Evberen.Utility.Help
{
	public delegate void HelpHandlerExt(object sender, HelpEventArgsExt helpEventArgsExt);
}
