/*
 * Callback signature delivering an IFileInformation with a success flag and an Errors value.
 */
namespace Evberen.Com
{
	using System;
	[System.CLSCompliantAttribute(false)]
	public delegate void ReadFileInfoHandler(object sender, bool success, Errors error, IFileInformation fileInfo);
}
