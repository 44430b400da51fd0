/*
 * Callback signature delivering one IPacDriveParameter with a success flag and an Errors value.
 */
namespace Evberen.Com
{
	using System;
	[System.CLSCompliantAttribute(false)]
	public delegate void ReadParameterHandler(object sender, bool success, Errors error, IPacDriveParameter parameter);
}
