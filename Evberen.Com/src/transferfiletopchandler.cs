/*
 * Completion callback for a transfer to the PC, which also hands over the file content as a byte
 * array.
 */
namespace Evberen.Com
{
	public delegate void TransferFileToPCHandler(object sender, bool success, Errors error, byte[] filecontent);
}
