/*
 * Greys out or re-enables the Close command in a form's system menu through user32, which also
 * greys the title-bar close button.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Evberen.Controls.Forms
{
	public class CloseButton
	{
		#region Import
		[ DllImport("user32", SetLastError=true) ]
		private static extern int GetSystemMenu( IntPtr hWnd, int revert );

		[ DllImport("user32", SetLastError=true) ]
		private static extern int EnableMenuItem( int menu, int ideEnableItem, int enable );

		private const int SC_CLOSE = 0xF060;
		private const int MF_BYCOMMAND  = 0;
		private const int MF_GRAYED     = 1;
		private const int MF_ENABLED    = 0;

		#endregion Import

		#region Operations

		public static bool Disable( Form form )
		{
			return Enable( form, false );
		}

		public static bool Enable( Form form )
		{
			return Enable( form, true );
		}

		/// <summary>
		/// Reading form.Handle creates the window handle if it does not exist yet. EnableMenuItem
		/// returns -1 only when the item is missing, so true means the close item was found.
		/// </summary>
		public static bool Enable( Form form, bool isEnabled )
		{
			IntPtr hWnd = form.Handle;
			// Passing 0 for revert returns the current menu for changes instead of resetting it.
			int menu = GetSystemMenu( hWnd, 0 );
			int ret = EnableMenuItem( menu, SC_CLOSE, isEnabled ? MF_ENABLED : MF_GRAYED );
			return (ret != ( -1 ) );
		}

		#endregion Operations
	}
}
