/*
 * Names the kinds of connection; WinConnection reports Windows, and None is the zero default
 * value.
 */
namespace Evberen.IO
{
	#region ConnectionTypes
	public enum ConnectionTypes
	{
		None	= 0,	        // None
		Windows	= 1,
		FTP		= 2,		    // Ftp
		COM		= 3,		    // Com
		Gateway	= 4,
	}        
	#endregion       //  ConnectionTypes
}
