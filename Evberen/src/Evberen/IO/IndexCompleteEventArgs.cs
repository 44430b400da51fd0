using System;

namespace Evberen.IO
{
	/// <summary>
	/// Event data of the IndexCompleteEventHandler.
	/// </summary>
	public class IndexCompleteEventArgs : EventArgs
	{
	}
}
