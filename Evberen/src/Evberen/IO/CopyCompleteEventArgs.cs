using System;

namespace Evberen.IO
{
	/// <summary>
	/// Event data of the CopyCompleteEventHandler.
	/// </summary>
	public class CopyCompleteEventArgs : EventArgs
	{
	}
}
