using System;
using System.Windows.Forms;

namespace Evberen.Netmanage.Controls
{
	/// <summary>
	/// Asks the user for a new name, such as that of a favourite or a column set.
	/// </summary>
	public sealed class UserInput
	{
		/// <summary>
		/// Returns true when the name is already taken.
		/// </summary>
		public delegate bool NameCheckHandler(string name);

		private UserInput()
		{
		}

		/// <summary>
		/// Shows the dialog until the user enters a name that is neither empty nor taken, or
		/// cancels. Returns the trimmed name, or null on cancel.
		/// </summary>
		public static string GetAndCheckUserName(string title, string question, string defaultName, NameCheckHandler nameExists)
		{
			FrmUserField dialog = new FrmUserField();
			dialog.StartPosition = FormStartPosition.CenterParent;
			dialog.Text = title;
			dialog.Question = question;
			dialog.Value = defaultName;
			try
			{
				while (dialog.ShowDialog() == DialogResult.OK)
				{
					string name = dialog.Value.Trim();
					if (name.Length > 0 && (nameExists == null || !nameExists(name)))
					{
						return name;
					}
					MessageBox.Show(dialog, "'" + name + "' is empty or already exists.", title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				return null;
			}
			finally
			{
				dialog.Dispose();
			}
		}
	}
}
