namespace Evberen.Utility.Win32Api
{
	/// <summary>
	/// Win32 constants
	/// </summary>
	public class WinAPIConstants
	{
		public const uint FILE_BEGIN = 0;
	}
}
