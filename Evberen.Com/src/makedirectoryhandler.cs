/*
 * Callback signature for a make-directory result: sender, success flag and an Errors value.
 */
namespace Evberen.Com
{
	public delegate void MakeDirectoryHandler(object sender, bool success, Errors error);
}
