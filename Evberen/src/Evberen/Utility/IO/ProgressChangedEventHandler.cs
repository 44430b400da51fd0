/*
 * Delegate for handlers that receive ProgressChangedEventArgs, with the sending object first.
 */
namespace Evberen.Utility.IO
{
	#region ProgressChangedEventHandler
	public delegate void ProgressChangedEventHandler(object sender, ProgressChangedEventArgs e);
	#endregion
}
