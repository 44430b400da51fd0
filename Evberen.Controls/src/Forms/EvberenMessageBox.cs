using System.Windows.Forms;

namespace Evberen.Controls.Forms
{
	/// <summary>
	/// Message boxes in the Evberen design, shown as an EvberenMessageBoxExt without its check box.
	/// </summary>
	public sealed class EvberenMessageBox
	{
		private EvberenMessageBox()
		{
		}

		public static DialogResult Show(IWin32Window owner, string text, string caption)
		{
			return Show(owner, text, caption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
		}

		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons)
		{
			return Show(owner, text, caption, buttons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
		}

		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return Show(owner, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
		}

		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			using (EvberenMessageBoxExt box = new EvberenMessageBoxExt(text, caption, buttons, icon, defaultButton))
			{
				return box.ShowDialog(owner);
			}
		}
	}
}
