using System;

namespace Evberen.IO
{
	/// <summary>
	/// Event data of the StatusChangedEventHandler.
	/// </summary>
	public class StatusChangedEventArgs : EventArgs
	{
	}
}
