using System;

namespace Evberen.IO
{
	/// <summary>
	/// Event data of the ItemIndexedEventHandler.
	/// </summary>
	public class ItemIndexedEventArgs : EventArgs
	{
	}
}
