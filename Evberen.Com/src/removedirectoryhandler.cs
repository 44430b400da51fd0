/*
 * Callback signature for a remove-directory result: sender, success flag and an Errors value.
 */
namespace Evberen.Com
{
	public delegate void RemoveDirectoryHandler(object sender, bool success, Errors error);
}
