using System;
using System.Collections.Generic;

namespace Evberen.Netmanage.Core.Controller
{
	/// <summary>
	/// A list of controller data.
	/// </summary>
	[Serializable]
	public class ControllerDataCollection : List<ControllerData>
	{
	}
}
