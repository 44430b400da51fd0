/*
 * Callback signature for a controller reset, carrying only the sender and a success flag.
 */
namespace Evberen.Com
{
	public delegate void ResetControllerHandler(object sender, bool success);
}
