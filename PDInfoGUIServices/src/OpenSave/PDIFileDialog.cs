/*
 * Wraps the Windows Forms open and save dialogs so one instance keeps a file name and a filter
 * string between calls. Each Show method copies both values into a new dialog, shows it modally
 * for the given owner, writes the chosen path back only on OK, then disposes the dialog.
 */
using PDInfoManager ;
using System.Windows.Forms ;
using Evberen.Utility.MultiLanguage;
namespace PDInfoGUIServices.OpenSave
{
	public class PDIFileDialog
	{
		private string filter;
		private string fileName="";

		public PDIFileDialog()
		{
			// New instances start with the localized all-files filter; callers can assign any
			// other Filter* resource string to Filter before showing a dialog.
			filter = FilterAllFiles;
		}
		public string FileName
		{
			get
			{
				return fileName;
			}
			set
			{
				fileName = value;
			}
		}
		public string FilterAllFiles
		{
			get {return MultiLanguageManager.Instance.GetResourceString(this, "filterallfiles"); }
		}
		public string FilterXmlFiles
		{
			get {return MultiLanguageManager.Instance.GetResourceString(this, "filterxmlfiles"); }
		}
		public string FilterPdiFiles
		{
			get {return MultiLanguageManager.Instance.GetResourceString(this, "filterpdifiles"); }
		}
		public string FilterMessageLogerFiles
		{
			get {return MultiLanguageManager.Instance.GetResourceString(this, "filtermelfiles"); }
		}

		public string Filter
		{
			get
			{
				return filter;
			}
			set
			{
				filter = value;
			}
		}

		public DialogResult ShowOpenFileDialog(IWin32Window owner)
		{
			OpenFileDialog dlg = new OpenFileDialog();

			dlg.FileName = this.FileName;
			dlg.Filter = this.Filter;
			
			DialogResult dlgRes = dlg.ShowDialog(owner);	
			// On Cancel, FileName keeps its previous value, so the next dialog opens with it.
			if (dlgRes == DialogResult.OK)
			{
				FileName = dlg.FileName;
			}
			dlg.Dispose();
			return dlgRes;
		}

		public DialogResult ShowSaveFileDialog(IWin32Window owner)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			// An empty name is not copied, so the save dialog keeps its own default.
			if (FileName != "") {
				dlg.FileName = this.FileName;
			}
			dlg.Filter = this.Filter;
			DialogResult dlgRes = dlg.ShowDialog(owner);
			
			if (dlgRes == DialogResult.OK)
			{
				FileName = dlg.FileName;
			}
			dlg.Dispose();
			return dlgRes;
		}
		
	}	// Class PDIFileDialog
}	// Namespace PDInfoGUIServices.OpenSave
