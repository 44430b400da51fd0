using System;

namespace Evberen.IO
{
	/// <summary>
	/// Event data of the CopyErrorEventHandler.
	/// </summary>
	public class CopyErrorEventArgs : EventArgs
	{
	}
}
