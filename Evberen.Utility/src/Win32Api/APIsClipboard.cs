/*
 * Wraps the Win32 clipboard calls so that a window can empty the clipboard in one step.
 */
using System.Runtime.InteropServices;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Security;
namespace Evberen.Utility.Win32Api
{
	public class APIsClipboard
	{
		#region Clipboard Operations Region

		[DllImport("user32.dll")]
		protected static extern bool EmptyClipboard();

		[DllImport("user32.dll")]
		protected static extern bool OpenClipboard(IntPtr hWnd);

		[DllImport("user32.dll")]
		protected static extern bool CloseClipboard();

		/// <summary>
		/// Returns false without emptying when the clipboard cannot be opened. Otherwise it closes
		/// the clipboard again and returns EmptyClipboard's result.
		/// </summary>
		public static bool ClearClipboard(IntPtr hWnd)
		{
			if(!OpenClipboard(hWnd))
			{
				return false;
			}

			bool fEmpty = EmptyClipboard();
			CloseClipboard();
			return fEmpty;
		}

		#endregion Clipboard Operations Region
	}
}
