/*
 * Callback signature delivering an IPacDriveParameterList with a success flag and an Errors value.
 */
namespace Evberen.Com
{
	using System;
	[System.CLSCompliantAttribute(false)]
	public delegate void ReadParameterListHandler(object sender, bool success, Errors error, IPacDriveParameterList parameterlist);
}
