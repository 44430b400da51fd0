/*
 * Declares the status values of an xDirectory job and the delegate types for its indexing, copy,
 * error and progress events.
 */
using Evberen.Utility.IO;
using Evberen.Utility.Misc;

namespace Evberen.IO
{
	/// <summary>
	/// Status of the xDirectoryControl 
	/// </summary>
	public enum xDirectoryStatus
	{
		/// <summary>xDirectory is currently stopped.</summary>
		Stopped = 0,
		/// <summary>xDirectory is currently started.</summary>
		Started = 1,
		/// <summary>
		/// Indexing, CopyingFolders and CopyingFiles are finer phases next to Started; the enum
		/// itself imposes no order between them.
		/// </summary>
		Indexing = 2,
		CopyingFolders = 3,
		CopyingFiles = 4,
	}

	public delegate void IndexCompleteEventHandler(object sender, IndexCompleteEventArgs e);
	public delegate void StatusChangedEventHandler(object sender, StatusChangedEventArgs e);
	/// <summary>
	/// Pairs with ItemTransferedBytesEventArgs, which WinConnection raises with a running byte
	/// total for the current file.
	/// </summary>
	public delegate void ItemTransferedBytesEventHandler(object sender, ItemTransferedBytesEventArgs e);
	public delegate void ItemIndexedEventHandler(object sender, ItemIndexedEventArgs e);
	public delegate void ItemBeforeCopyEventHandler(object sender, ItemBeforeCopyEventArgs e);
	public delegate void ItemAfterCopyEventHandler(object sender, ItemAfterCopyEventArgs e);
	public delegate void CopyErrorEventHandler(object sender, CopyErrorEventArgs e);
	public delegate void CopyCompleteEventHandler(object sender, CopyCompleteEventArgs e);

}
