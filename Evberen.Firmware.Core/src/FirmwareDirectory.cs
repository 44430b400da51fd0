/*
 * Stores the default firmware root under the setting Firmwaredirectory and lets the user choose a
 * root with a folder browser. A folder counts as a root only if it directly contains a Firmware
 * PacDriveController folder. The browser enables OK only for such folders, and after OK the user
 * may be asked to store the choice as the new default. CoreEntry forwards its default-directory
 * calls here.
 */
using System;
using System.IO;
using Evberen.Utility.Exceptions;
using Evberen.Utility.Forms;
using Evberen.Utility.Misc;
using System.Windows.Forms;
using Evberen.Utility.Logger;
using System.ComponentModel;
using Evberen.Utility.MultiLanguage;
using Evberen.Utility.Helper;
using System.Collections;
namespace Evberen.Firmware.Core
{
	/// <summary>
	/// The protected SerializationInfo constructors let these exceptions be rebuilt on
	/// deserialization, which Serializable exception types need.
	/// </summary>
	[Serializable()]
	public class WrongFirmwareDirectoryFormatException : EvberenSystemException
	{
		public WrongFirmwareDirectoryFormatException() {}
		public WrongFirmwareDirectoryFormatException(string message) : base(message) {}
		public WrongFirmwareDirectoryFormatException(string message, System.Exception innerException) : base(message, innerException) {}
		protected WrongFirmwareDirectoryFormatException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
	}
	[Serializable()]
	public class NoFirmwareDirectoryException : EvberenSystemException
	{
		public NoFirmwareDirectoryException() {}
		public NoFirmwareDirectoryException(string message) : base(message) {}
		public NoFirmwareDirectoryException(string message, System.Exception innerException) : base(message, innerException) {}
		protected NoFirmwareDirectoryException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
	}
	public class FirmwareDirectory
	{
		/// <summary>
		/// Must equal CoreEntry's subfolder name for the controller, since roots are recognised by
		/// this folder.
		/// </summary>
		internal const string ControllerDirectoryName = "Firmware PacDriveController";

		#region Firmware management
		/// <summary>
		/// Always one entry, the stored default.
		/// </summary>
		public static string [] GetFirmwareDirectories()
		{
			ArrayList arr = new ArrayList();
			arr.Add(GetDefaultFirmwareDirectory());
			return (string []) arr.ToArray(typeof(string));
		}
		public static string GetDefaultFirmwareDirectory()
		{
			Registry reg = Registry.CreateEvberenRegistry();
			return reg.GetValue("Firmwaredirectory", (string)null);
		}
		public static void SetDefaultFirmwareDirectory(string directory)
		{
			Registry reg = Registry.CreateEvberenRegistry();
			reg.SetValue("Firmwaredirectory", directory);
		}
		#endregion

		/// <summary>
		/// Uses the active form as owner, which is null when no form of the application is active.
		/// </summary>
		public static string SearchFirmwareDirectory(bool showSaveAsDefault)
		{
			return SearchFirmwareDirectory(Form.ActiveForm, showSaveAsDefault);
		}
		public static string SearchFirmwareDirectory(IWin32Window owner, bool showSaveAsDefault)
		{
			string retVal = null;
			using(FolderBrowser dlg = new FolderBrowser())
			{
				EventHandler initializedHandler = new EventHandler(folderBrowser_Initialized);
				SelectionChangedEventHandler selectionHandler = new SelectionChangedEventHandler(folderBrowser_SelectionChanged);
				dlg.Initialized += initializedHandler;
				dlg.SelectionChanged += selectionHandler;
                string programFilesPath = CoreEntry.GetDefaultFirmwareDirectory() ;
				// Starts in the stored root if it exists, else in PacDrive Firmware below the
				// program files path from EvberenPreferences. When neither exists the browser's
				// own start folder is kept.
				if (programFilesPath == null || !Directory.Exists(programFilesPath))
                    programFilesPath = Path.Combine(EvberenPreferences.EvberenProgramFilesPath, "PacDrive Firmware");
				if (Directory.Exists(programFilesPath))
				{
					dlg.InitialPath = programFilesPath;
					dlg.SelectedPath = programFilesPath;
				}
				dlg.ShowNewFolderButton = false;
				dlg.Description = MultiLanguageManager.Instance.GetResourceString(typeof(FirmwareDirectory), "msg_FindFirmwareDialogDescription");
				bool repeat = true;
				// Every branch below clears repeat, so the dialog is shown once: a valid choice
				// returns its path, while Cancel or a folder that is not a root returns null.
				while (repeat)
				{
					DialogResult dlgResult = dlg.ShowDialog(owner);
					if (dlgResult == DialogResult.OK)
					{
						retVal = (IsDefaultFirmwareDirectory(dlg.SelectedPath))?dlg.SelectedPath:null;

						// The user is asked only when showSaveAsDefault is set and the choice
						// differs, by ordinal string comparison, from the stored default; Yes
						// stores it.
						if (retVal != null && showSaveAsDefault && retVal != GetDefaultFirmwareDirectory())
						{
							string message = MultiLanguageManager.Instance.GetResourceString(typeof(FirmwareDirectory), "msg_SaveAsDefaultFirmwareQuestion");
							string title = MultiLanguageManager.Instance.GetResourceString(typeof(FirmwareDirectory), "msg_SaveAsDefaultFirmwareQuestionTitle");
							dlgResult = MessageBox.Show(owner, message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);	

							if (dlgResult == DialogResult.Yes)
								SetDefaultFirmwareDirectory(retVal);
						}
						if (retVal != null)
							repeat = false;
					}
					else 
					{
						repeat = false;
					}
					if (retVal == null)
						repeat = false;
				}
				dlg.Initialized -= initializedHandler;
				dlg.SelectionChanged -= selectionHandler;
			}
			return retVal;
		}
		#region Helper Methods
		/// <summary>
		/// GetDirectories with the plain folder name as pattern searches only the top level, so the
		/// controller folder must sit directly in path.
		/// </summary>
		private static bool IsDefaultFirmwareDirectory(string path)
		{
			if (path == null || path == string.Empty)
				return false;
			DirectoryInfo directory = new DirectoryInfo(path);
			if (!directory.Exists)
				return false;
			else
			{
				string [] directories = Directory.GetDirectories(path, ControllerDirectoryName);
				return directories.Length > 0;
			}
		}
		private static string GetDefaultFirmwareDirectoryPath(string notExactlyPath)
		{
			if (notExactlyPath == null || notExactlyPath == string.Empty)
				return null;
			else if (IsDefaultFirmwareDirectory(notExactlyPath))
				return notExactlyPath;
			else 
			{
				string notExactlyRoot = notExactlyPath;
				for (int i=0; i<4; i++)
				{
					notExactlyRoot = Path.GetFullPath(notExactlyRoot + "\\..");
					if (Directory.Exists(notExactlyRoot + "\\" + ControllerDirectoryName))
						return notExactlyRoot;
				}
                notExactlyRoot = Path.GetFullPath(notExactlyPath + "\\PacDrive Firmware");
                if (Directory.Exists(notExactlyRoot + "\\" + ControllerDirectoryName))
                    return notExactlyRoot;
				return null;
			}
		}
		#endregion
		#region Folderbrowser Event Handler
		/// <summary>
		/// Sets OK for the start folder, then centres the browser over the active form, clamped at
		/// 0. A form at Left 100 and Width 800 with a 400-wide browser gives X = 100 + 200 = 300.
		/// </summary>
		private static void folderBrowser_Initialized(object sender, EventArgs e)
		{
			FolderBrowser folderBrowser = sender as FolderBrowser;
			folderBrowser.OkButtonEnabled = folderBrowser.OkButtonEnabled = IsDefaultFirmwareDirectory(folderBrowser.SelectedPath);

			Form parentForm = Form.ActiveForm;
			if (parentForm != null)
			{				
				System.Drawing.Size formSize = folderBrowser.Size;
				System.Drawing.Point newPosition = new System.Drawing.Point(
					Math.Max(0, parentForm.Left + (parentForm.Width - formSize.Width)/2),
					Math.Max(0, parentForm.Top + (parentForm.Height - formSize.Height)/2));
				folderBrowser.Position = newPosition;
			}
		}
		private static void folderBrowser_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			FolderBrowser folderBrowser = sender as FolderBrowser;
			// Re-checking every new selection keeps OK enabled only while a firmware root is
			// selected.
			folderBrowser.OkButtonEnabled = IsDefaultFirmwareDirectory(e.Path);
		}
		#endregion
	}
}
