/*
 * Delegate types for FTP-related events, each taking the sending object and its own event-args
 * type. They cover server messages, log-in, connection changes, file transfers, byte counts,
 * renames and directory operations. TransferHandler and BytesTransferredHandler carry general
 * transfer data rather than FTP-prefixed args, so they can be reused outside FTP code.
 */
namespace Evberen.IO.Ftp
{
	#region FTPMessageHandler
	public delegate void FTPMessageHandler(object sender, FTPMessageEventArgs e);
	#endregion       // FTPMessageHandler

	#region FTPLogInEventHandler
	public delegate void FTPLogInEventHandler(object sender, FTPLogInEventArgs e);
	#endregion       // FTPLogInEventHandler

	#region FTPConnectionEventHandler
	public delegate void FTPConnectionEventHandler(object sender, FTPConnectionEventArgs e);
	#endregion       // FTPConnectionEventHandler

	#region FTPFileTransferEventHandler
	public delegate void FTPFileTransferEventHandler(object sender, FTPFileTransferEventArgs e);
	#endregion       // FTPFileTransferEventHandler

	#region TransferHandler
	public delegate void TransferHandler(object sender, TransferEventArgs e);
	#endregion       // TransferHandler

	#region BytesTransferredHandler
	public delegate void BytesTransferredHandler(object sender, BytesTransferredEventArgs e);
	#endregion       // BytesTransferredHandler

	#region FTPFileRenameEventHandler
	public delegate void FTPFileRenameEventHandler(object sender, FTPFileRenameEventArgs e);
	#endregion       // FTPFileRenameEventHandler

	#region FTPDirectoryEventHandler
	public delegate void FTPDirectoryEventHandler(object sender, FTPDirectoryEventArgs e);
	#endregion       // FTPDirectoryEventHandler
}
