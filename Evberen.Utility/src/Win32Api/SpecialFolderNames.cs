namespace Evberen.Utility.Win32Api
{
	/// <summary>
	/// CSIDL values of shell folders
	/// </summary>
	public enum SpecialFolderNames
	{
		CSIDL_COMMON_STARTMENU = 0x16,
		CSIDL_COMMON_DESKTOPDIRECTORY = 0x19
	}
}
