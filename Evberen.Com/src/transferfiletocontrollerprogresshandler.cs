/*
 * Progress callback giving perMille out of maxPerMille; for example, 250 of 1000 means a quarter
 * is done.
 */
namespace Evberen.Com
{
	public delegate void TransferFileToControllerProgressHandler(object sender, int perMille, int maxPerMille);
}
