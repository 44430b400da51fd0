/*
 * Callback signature passing a success flag and a string, with no Errors value.
 */
namespace Evberen.Com
{
	public delegate void ReadMessageLoggerHandler(object sender, bool success, string messagelogger);
}
