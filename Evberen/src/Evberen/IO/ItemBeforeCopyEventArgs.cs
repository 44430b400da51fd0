using System;

namespace Evberen.IO
{
	/// <summary>
	/// Event data of the ItemBeforeCopyEventHandler.
	/// </summary>
	public class ItemBeforeCopyEventArgs : EventArgs
	{
	}
}
