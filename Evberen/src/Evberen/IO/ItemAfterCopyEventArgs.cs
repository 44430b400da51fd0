using System;

namespace Evberen.IO
{
	/// <summary>
	/// Event data of the ItemAfterCopyEventHandler.
	/// </summary>
	public class ItemAfterCopyEventArgs : EventArgs
	{
	}
}
