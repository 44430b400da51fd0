using System;

namespace Evberen.Netmanage.Core.Controller
{
	/// <summary>
	/// Handles a change of the controller data of an archive.
	/// </summary>
	public delegate void ControllerDataEventHandler(object sender, EventArgs e);
}
