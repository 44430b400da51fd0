/*
 * Callback signature delivering directory information with a success flag and an Errors value.
 */
namespace Evberen.Com
{
	using System;
	[System.CLSCompliantAttribute(false)]
	public delegate void ReadDirectoryInfoHandler(object sender, bool success, Errors error, IDirectoryInformation directoryInfo);
}
