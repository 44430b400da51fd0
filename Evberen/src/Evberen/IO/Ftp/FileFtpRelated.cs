/*
 * Enumerations for FTP settings: protocol variant, transfer direction, connect mode and transfer
 * type.
 */
namespace Evberen.IO.Ftp
{    
	#region FileTransferProtocol
	public enum FileTransferProtocol {FTP, FTPSExplicit, FTPSImplicit, SFTP};
	#endregion       // FileTransferProtocol
	#region TransferDirection
	/// <summary>
	/// Starts at 1, so a default-initialised value of 0 matches no named member; the same holds for
	/// the two enums below.
	/// </summary>
	public enum TransferDirection {UPLOAD=1, DOWNLOAD=2};
	#endregion       // TransferDirection
	#region FTPConnectMode
	public enum FTPConnectMode {ACTIVE=1, PASV=2};
	#endregion       // FTPConnectMode
	#region FTPTransferType
	public enum FTPTransferType {ASCII=1, BINARY=2};
	#endregion       // FTPTransferType
}
