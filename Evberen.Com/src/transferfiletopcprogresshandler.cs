/*
 * Progress callback shaped like the controller-bound one; for example, 500 of 1000 means half is
 * done.
 */
namespace Evberen.Com
{
	public delegate void TransferFileToPCProgressHandler(object sender, int perMille, int maxPerMille);
}
