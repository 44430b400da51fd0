using System;

namespace Evberen.IO
{
	/// <summary>
	/// The running count of bytes transferred of the current item.
	/// </summary>
	public class ItemTransferedBytesEventArgs : EventArgs
	{
		public ItemTransferedBytesEventArgs(long transferedBytes)
		{
		}
	}
}
