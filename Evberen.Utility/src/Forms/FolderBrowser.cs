using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Evberen.Utility.Forms
{
	/// <summary>
	/// Folder choice dialog that reports each selection (SelectionChanged) and lets its user
	/// enable the OK button. Initialized is raised when the dialog is shown.
	/// </summary>
	public class FolderBrowser : Form
	{
		private Label labelDescription = new Label();
		private TreeView treeView = new TreeView();
		private Button buttonOk = new Button();
		private Button buttonCancel = new Button();
		private Button buttonNewFolder = new Button();
		private string initialPath;
		private string selectedPath;

		public event EventHandler Initialized;
		public event SelectionChangedEventHandler SelectionChanged;

		public FolderBrowser()
		{
			ClientSize = new Size(360, 400);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.Manual;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;

			labelDescription.SetBounds(10, 10, 340, 40);
			treeView.SetBounds(10, 55, 340, 295);
			treeView.BeforeExpand += new TreeViewCancelEventHandler(treeView_BeforeExpand);
			treeView.AfterSelect += new TreeViewEventHandler(treeView_AfterSelect);
			buttonNewFolder.SetBounds(10, 362, 100, 25);
			buttonNewFolder.Text = "New Folder";
			buttonNewFolder.Click += new EventHandler(buttonNewFolder_Click);
			buttonOk.SetBounds(170, 362, 85, 25);
			buttonOk.Text = "OK";
			buttonOk.DialogResult = DialogResult.OK;
			buttonCancel.SetBounds(265, 362, 85, 25);
			buttonCancel.Text = "Cancel";
			buttonCancel.DialogResult = DialogResult.Cancel;
			AcceptButton = buttonOk;
			CancelButton = buttonCancel;
			Controls.AddRange(new Control[] { labelDescription, treeView, buttonNewFolder, buttonOk, buttonCancel });
		}

		/// <summary>
		/// The folder the tree opens at
		/// </summary>
		public string InitialPath
		{
			get { return initialPath; }
			set { initialPath = value; }
		}

		public string SelectedPath
		{
			get { return selectedPath; }
			set { selectedPath = value; }
		}

		public bool ShowNewFolderButton
		{
			get { return buttonNewFolder.Visible; }
			set { buttonNewFolder.Visible = value; }
		}

		public string Description
		{
			get { return labelDescription.Text; }
			set { labelDescription.Text = value; }
		}

		public bool OkButtonEnabled
		{
			get { return buttonOk.Enabled; }
			set { buttonOk.Enabled = value; }
		}

		/// <summary>
		/// The screen position of the dialog
		/// </summary>
		public Point Position
		{
			get { return Location; }
			set { Location = value; }
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			foreach (string drive in Directory.GetLogicalDrives())
				treeView.Nodes.Add(CreateNode(drive, drive));
			string path = selectedPath != null ? selectedPath : initialPath;
			if (path != null)
				SelectPath(Path.GetFullPath(path));
			if (Initialized != null)
				Initialized(this, EventArgs.Empty);
		}

		/// <summary>
		/// Opens the tree down to path and selects it.
		/// </summary>
		private void SelectPath(string path)
		{
			TreeNodeCollection nodes = treeView.Nodes;
			TreeNode found = null;
			for (bool more = true; more; )
			{
				more = false;
				foreach (TreeNode node in nodes)
				{
					string nodePath = (string)node.Tag;
					if (path.Equals(nodePath, StringComparison.OrdinalIgnoreCase)
						|| path.StartsWith(nodePath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
					{
						found = node;
						node.Expand();
						nodes = node.Nodes;
						more = path.Length > nodePath.Length;
						break;
					}
				}
			}
			if (found != null)
				treeView.SelectedNode = found;
		}

		private TreeNode CreateNode(string text, string path)
		{
			TreeNode node = new TreeNode(text);
			node.Tag = path;
			node.Nodes.Add("");
			return node;
		}

		private void treeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			e.Node.Nodes.Clear();
			try
			{
				string[] directories = Directory.GetDirectories((string)e.Node.Tag);
				Array.Sort(directories);
				foreach (string directory in directories)
					e.Node.Nodes.Add(CreateNode(Path.GetFileName(directory), directory));
			}
			catch (Exception)
			{
			}
		}

		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			selectedPath = (string)e.Node.Tag;
			if (SelectionChanged != null)
				SelectionChanged(this, new SelectionChangedEventArgs(selectedPath));
		}

		private void buttonNewFolder_Click(object sender, EventArgs e)
		{
			TreeNode parent = treeView.SelectedNode;
			if (parent == null)
				return;
			string path = Path.Combine((string)parent.Tag, "New Folder");
			for (int i = 2; Directory.Exists(path); i++)
				path = Path.Combine((string)parent.Tag, "New Folder (" + i + ")");
			Directory.CreateDirectory(path);
			parent.Collapse();
			parent.Expand();
			SelectPath(path);
		}
	}
}
