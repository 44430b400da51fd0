/*
 * Callback signature delivering the sercosinfo string with a success flag and an Errors value.
 */
namespace Evberen.Com
{
	public delegate void ReadSercosConfigInfoHandler(object sender, bool success, Errors error, string sercosinfo);
}
