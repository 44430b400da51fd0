/*
 * Same parameters as TransferFileDoneHandler, declared separately for transfers to the controller.
 */
namespace Evberen.Com
{
	public delegate void TransferFileToControllerHandler(object sender, bool success, Errors error);
}
