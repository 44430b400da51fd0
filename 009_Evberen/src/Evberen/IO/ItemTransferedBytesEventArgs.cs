using System;

namespace Evberen.IO
{
	/// <summary>
	/// The running count of bytes transferred of the current item.
	/// </summary>
	public class ItemTransferedBytesEventArgs : EventArgs
	{
		long transferedBytes;

		public ItemTransferedBytesEventArgs(long transferedBytes)
		{
			this.transferedBytes = transferedBytes;
		}

		public long TransferedBytes
		{
			get {return transferedBytes;}
		}
	}
}
