using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Evberen.Utility.Win32Api
{
	/// <summary>
	/// apply Win32 Api for the shell dll
	/// </summary>
	public class APIsShell
	{
		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
		public static extern int SHGetFolderPath(IntPtr hwndOwner, int nFolder, IntPtr hToken, int dwFlags, StringBuilder pszPath);
	}
}
