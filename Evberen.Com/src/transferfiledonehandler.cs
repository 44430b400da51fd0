/*
 * Callback signature marking the end of a file transfer with a success flag and an Errors value.
 */
namespace Evberen.Com
{
	public delegate void TransferFileDoneHandler(object sender, bool success, Errors error);
}
