using System.Windows.Forms;

namespace Evberen.Controls.Forms.Design
{
	/// <summary>
	/// The dialogs the application shows to the user.
	/// </summary>
	public sealed class ApplicationFactory
	{
		private ApplicationFactory()
		{
		}

		/// <summary>
		/// Message boxes of the application: the Evberen ones.
		/// </summary>
		public sealed class MessageBox
		{
			private MessageBox()
			{
			}

			public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
			{
				return EvberenMessageBox.Show(owner, text, caption, buttons, icon);
			}

			public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
			{
				return EvberenMessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
			}
		}
	}
}
