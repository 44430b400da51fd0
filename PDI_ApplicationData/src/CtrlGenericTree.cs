/*
 * Shows the data section named by dataSectionName as an expandable tree. Each node element becomes
 * a header row, its par children become parameter rows beneath it, and nested node elements are
 * added recursively below those. RefreshList rebuilds the whole tree from GenericViewData and then
 * tries to reselect the row that was selected before. It uses a Bookmark built from
 * lastSelectedItem, which clicks on the tree keep up to date. The context menu toggles between
 * collapsing and expanding all rows, and PreparePrint expands everything and renders the tree to
 * HTML.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using Evberen.Utility.Misc;
using Evberen.Utility.Settings;
using Evberen.Utility.MultiLanguage;
using Evberen.Utility.Logger;
using Evberen.Utility.Printing;
using Evberen.Controls;
using Evberen.Controls.Elements;
using Evberen.Controls.Elements.Menu;
using Evberen.Controls.Elements.TreeListView;
using PDInfoManager;
using PDInfoManager.Misc;

namespace PDI_ApplicationData
{
	public class CtrlGenericTree : CtrlGenericView, IPrintPage
	{
		/// <summary>
		/// Remembers a row by its FullPath, its second cell text and whether it is top-level, so
		/// the matching row can be found again after the tree is rebuilt with new item objects. If
		/// the item is null or lacks the cells read here, the exception is swallowed and isOk stays
		/// false, so FindItem returns null.
		/// </summary>
		protected class Bookmark
		{
			public string		numberMessageLogger;
			public string		numberEntry;
			public string		timestamp;
			public bool			isHeader;
			private bool		isOk;

			public Bookmark(TreeListViewItem item)
			{
				isOk = false;
				try
				{
					numberEntry	= item.SubItems[1].Text;
					numberMessageLogger	= item.FullPath;
					// Only rows without a parent count as headers, and FindItem matches those by
					// FullPath alone.
					if (item.Parent != null)
					{
						isHeader = false;
					}
					else
						isHeader = true;
					timestamp	= item.SubItems[2].Text;
					isOk = true;
				}
				catch (Exception) {}
			}

			/// <summary>
			/// Searches depth-first through items and all their descendants and returns the first
			/// match. A child row must match both FullPath and its second cell, which holds the
			/// parameter name on parameter rows and is empty on nested node rows.
			/// </summary>
			public TreeListViewItem FindItem (TreeListViewItemCollection items)
			{
				if (!this.isOk)
					return null;

				foreach (TreeListViewItem item in items)
				{
					if (!isHeader && item.Parent != null && item.FullPath == numberMessageLogger && item.SubItems[1].Text == numberEntry)
						return item;
					if (isHeader && item.Parent == null && item.FullPath == numberMessageLogger)
						return item;
					TreeListViewItem result = FindItem (item.Items);
					if (result != null)
						return result;
				}
				return null;
			}
		}

		private const int COUNT_COLS = 10;
		private const int COL_DIAG_CODE = 6;
		private const int COL_NR = 1;
		private const int COL_COMMENT = 9;

		protected const string	TIMESTAMP_FORMAT	= "ddd dd.MMM yyyy HH:mm:ss";
		
		// last selected entry
		private CtrlGenericTree.Bookmark	lastSelectedBookmark = null;
		/// <summary>
		/// Set on each click on the tree and before a collapse; RefreshList and CollapseExpandList
		/// turn it into lastSelectedBookmark.
		/// </summary>
		private TreeListViewItem			lastSelectedItem = null;
		/// <summary>
		/// False means the next toggle expands all rows and true means it collapses them; it starts
		/// false, so the first menu click expands.
		/// </summary>
		private bool						collapse = false;

		// user settings
		protected int	listMousePosX;
		protected int	listMousePosY;

		/// <summary>
		/// Back color of every cell of a header row, read from the user settings by LoadConfig.
		/// </summary>
		private System.Drawing.Color		listColorHeader;
		private System.Drawing.Color		listColorSubfolder;

		#region controls
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ImageList imageList1;
		private Evberen.Controls.Elements.TreeListView.TreeListView treeList;

		private Evberen.Controls.Elements.Menu.MLContextMenu contextMenu1;
		private System.Windows.Forms.ColumnHeader colNode;
		private System.Windows.Forms.ColumnHeader colParameter;
		private System.Windows.Forms.ColumnHeader colValue;
		private Evberen.Controls.Elements.Menu.MLMenuItem menuItemExpandCollapse;
		private System.ComponentModel.IContainer components;
		#endregion

		/// <summary>
		/// LoadConfig runs here, so the header color is set before GetObjectItem first uses it.
		/// Column headers are reloaded whenever the shared language manager raises languageChanged.
		/// </summary>
		public CtrlGenericTree()
		{
			InitializeComponent();
			treeList.ContextMenu = this.contextMenu1;
			this.contextMenu1.ResourceControl = this;

			LoadConfig();

			Evberen.Utility.MultiLanguage.MultiLanguageManager.Instance.languageChanged +=new EventHandler(OnLanguageChanged);
		}
		
		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode f黵 die Designerunterst黷zung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor ge鋘dert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.colNode = new System.Windows.Forms.ColumnHeader();
			this.colParameter = new System.Windows.Forms.ColumnHeader();
			this.colValue = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.treeList = new Evberen.Controls.Elements.TreeListView.TreeListView();
			this.contextMenu1 = new Evberen.Controls.Elements.Menu.MLContextMenu();
			this.menuItemExpandCollapse = new Evberen.Controls.Elements.Menu.MLMenuItem();
			this.panBoarderMark.SuspendLayout();
			this.SuspendLayout();
			// 
			// panBoarderMark
			// 
			this.panBoarderMark.Name = "panBoarderMark";
			this.panBoarderMark.Controls.SetChildIndex(this.list, 0);
			// 
			// list
			// 
			this.list.Name = "list";
			this.list.Visible = false;
			// 
			// lblEmptyText
			// 
			this.lblEmptyText.Name = "lblEmptyText";
			// 
			// colNode
			// 
			this.colNode.Text = "Name";
			this.colNode.Width = 346;
			// 
			// colParameter
			// 
			this.colParameter.Text = "Parameter";
			this.colParameter.Width = 117;
			// 
			// colValue
			// 
			this.colValue.Text = "Value";
			this.colValue.Width = 127;
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// treeList
			// 
			this.treeList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.treeList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this.colNode,
																						this.colParameter,
																						this.colValue});
			this.treeList.Location = new System.Drawing.Point(8, 8);
			this.treeList.MultiSelect = false;
			this.treeList.Name = "treeList";
			this.treeList.Size = new System.Drawing.Size(608, 384);
			this.treeList.SmallImageList = this.imageList1;
			this.treeList.Sorting = System.Windows.Forms.SortOrder.None;
			this.treeList.TabIndex = 0;
			this.treeList.Click += new System.EventHandler(this.OnListClick);
			this.treeList.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuItemExpandCollapse});
			this.contextMenu1.ResourceControl = null;
			this.contextMenu1.Url = null;
			// 
			// menuItemExpandCollapse
			// 
			this.menuItemExpandCollapse.Index = 0;
			this.menuItemExpandCollapse.Name = "menuItemExpandCollapse";
			this.menuItemExpandCollapse.Url = "contextMenu1.menuItemExpandCollapse";
			this.menuItemExpandCollapse.Text = "Expand / Collapse All";
			this.menuItemExpandCollapse.Click += new System.EventHandler(this.menuItemExpandCollapse_Click);
			// 
			// CtrlGenericTree
			// 
			this.Controls.Add(this.treeList);
			this.Name = "CtrlGenericTree";
			this.Controls.SetChildIndex(this.lblEmptyText, 0);
			this.Controls.SetChildIndex(this.panBoarderMark, 0);
			this.Controls.SetChildIndex(this.treeList, 0);
			this.panBoarderMark.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		public override void ShowPageEvent (Hashtable parameters, bool isTop)
		{			
		}

		/// <summary>
		/// This tree depends on the message logger data only.
		/// </summary>
		public override ArrayList GetDataIds()
		{
			ArrayList list = new ArrayList();

			list.Add("pdinfo/data/controller/messageloggers");

			return list;
		}

		/// <summary>
		/// Column headers are refreshed first, and then the whole tree is rebuilt.
		/// </summary>
		public override void DataChanged()
		{
			RefreshColumns();
			RefreshList();
		}

		protected override void LoadConfig()
		{
			// The color strings are read from the applicationdata section of the user settings and
			// converted with ColorConvert.
			listColorHeader			= ColorConvert.TransformToColor(SettingsManager.UserFile.Get("applicationdata","list_color_header","#c0FFc0"));
			listColorSubfolder		= ColorConvert.TransformToColor(SettingsManager.UserFile.Get("applicationdata","list_color_subfolder","#d0d0d0"));
		}

		protected override void RefreshColumns()
		{
			// The header of column i comes from resource key column_i of this control's type
			// (column_0 for the first column) and replaces the designer text.
			for (int i=0;i<treeList.Columns.Count;i++)
			{
				string colHeader = MultiLanguageManager.Instance.GetResourceString(this.GetType(),"column_"+i.ToString());
				treeList.Columns[i].Text = colHeader;
			}
		}

		protected override void RefreshList()
		{
			Cursor oldCursor = this.Cursor;
			this.Cursor = Cursors.WaitCursor;

			// The bookmark is taken before Clear, because lastSelectedItem belongs to the old tree
			// and its path and cells are needed to find the matching new row; with no selection
			// the bookmark is not usable and nothing is reselected.
			lastSelectedBookmark = new Bookmark(lastSelectedItem);
			// If the document, its root or the named datasection is missing, the select chain
			// throws NullReferenceException, which is caught below and leaves the tree empty.
			// Other errors are logged, and the finally block restores the cursor in every case.
			try
			{
				// delete old list
				if (treeList.Items.Count > 0)
					treeList.Items.Clear();

				// select the nodes of the data section
				XmlNodeList xnlDataSections = GenericViewData.Instance.Content.DocumentElement.SelectSingleNode(String.Format(@"datasections/datasection[@name='{0}']", dataSectionName)).SelectNodes("node");
				foreach (XmlNode xNode in xnlDataSections)
				{
					// Parameters are added before the nested node elements, so under each node its
					// parameter rows come first and its child node rows follow.
					TreeListViewItem itemTop = this.GetObjectItem(xNode);
					treeList.Items.Add(itemTop);
					this.AddParameters(itemTop,xNode);

					XmlNodeList xnlChild = xNode.SelectNodes("node");
					AddItemsRecursive(itemTop,xnlChild);
				}
			}
			catch (NullReferenceException)
			{
				// no document root node available, data not initialized yet
			}
			catch (InvalidOperationException)
			{
				// in case that the xml file content is ok but wrong 
			}
			catch (Exception e)
			{
				Evberen.Utility.Logger.ErrorLog.WriteError(e);
			}
			finally
			{
				// restore last Bookmark position
				try 
				{
					// When nothing in the new tree matches, FindItem returns null and
					// EnsureVisible returns without changing anything.
					this.EnsureVisible (lastSelectedBookmark.FindItem (treeList.Items), true);
				}
				catch (Exception)
				{}
				this.Cursor = oldCursor;
			}
		}

		/// <summary>
		/// Repeats the top-level loop for node elements at any depth, so recursion goes as deep as
		/// the node elements are nested.
		/// </summary>
		private void AddItemsRecursive(TreeListViewItem parent, XmlNodeList nodes)
		{
			if (nodes == null || parent == null)
				return;

			foreach (XmlNode xn in nodes)
			{
				TreeListViewItem item = this.GetObjectItem(xn);
				parent.Items.Add(item);

				this.AddParameters(item, xn);

				// child
				XmlNodeList xnlChild = xn.SelectNodes("node");
				AddItemsRecursive(item,xnlChild);
			}
		}

		/// <summary>
		/// Uses the name attribute as the row text and adds three empty sub-items, then paints
		/// every cell with listColorHeader. A node without a name attribute throws
		/// NullReferenceException, which stops the rebuild through RefreshList's handler without a
		/// log entry.
		/// </summary>
		private TreeListViewItem GetObjectItem(XmlNode node)
		{
			// -1 selects no image from imageList1.
			int imageIndex = -1;
			
			TreeListViewItem item = new TreeListViewItem(node.Attributes["name"].InnerText,imageIndex);
			item.ImageIndex = imageIndex;
			item.SubItems.Add("");
			item.SubItems.Add("");
			item.SubItems.Add("");

			item.BackColor = listColorHeader;
			for (int i=0; i < item.SubItems.Count; i++)
				item.SubItems[i].BackColor = listColorHeader;
			return item;
		}

		private void AddParameters(TreeListViewItem itemA, XmlNode node) 
		{
			XmlNodeList pars = node.SelectNodes("par");
			if (pars!=null)
			{
				foreach (XmlNode par in pars)
				{
					TreeListViewItem itemPar = this.GetParameterItem(par);
					itemA.Items.Add(itemPar);
				}
			}
		}

		/// <summary>
		/// Leaves the first column blank and puts the name and value attributes in the Parameter
		/// and Value columns; if either attribute is missing, the call throws.
		/// </summary>
		private TreeListViewItem GetParameterItem(XmlNode node)
		{
			TreeListViewItem item= new TreeListViewItem("");
			item.SubItems.Add(node.Attributes["name"].InnerText);
			item.SubItems.Add(node.Attributes["value"].InnerText);
			return item;
		}

		private TreeListViewItem GetEntryItem(XmlNode node,Color color)
		{
			TreeListViewItem item= new TreeListViewItem("");
			item.Tag = node.Attributes["Timestamp"].InnerText;
			item.EnsureVisible ();
			item.SubItems.Add(node.Attributes["No"].InnerText);
			item.SubItems.Add(node.Attributes["Timestamp"].InnerText);
			item.SubItems.Add(node.Attributes["Type"].InnerText);
			item.SubItems.Add(node.Attributes["Object"].InnerText);
			item.SubItems.Add(node.Attributes["Instance"].InnerText);
			item.SubItems.Add(node.Attributes["Code"].InnerText);
			item.SubItems.Add(node.Attributes["Message1"].InnerText);
			item.SubItems.Add(node.Attributes["Message2"].InnerText);
			item.SubItems.Add("");
			XmlNode comment = node.Attributes["Comment"];
			if (comment != null)
				item.SubItems[COL_COMMENT].Text = comment.InnerText;

			XmlNode xmlMarkupLine = node.Attributes["MarkupLine"];
			item.Checked = xmlMarkupLine != null && Boolean.Parse(xmlMarkupLine.InnerText);

			for (int i=0; i < COUNT_COLS; i++)
				item.SubItems[i].BackColor = color;
			
			return item;
		}

		/// <summary>
		/// With nothing selected the remembered item is cleared, so the next refresh reselects
		/// nothing.
		/// </summary>
		private void SaveLastSelectedItem ()
		{
			SelectedTreeListViewItemCollection itemsSel = this.treeList.SelectedItems;
			if (itemsSel.Count > 0)
				lastSelectedItem = itemsSel[0];
			else
				lastSelectedItem = null;
		}

		/// <summary>
		/// Before collapsing it bookmarks the current selection, keeping the previous
		/// lastSelectedItem if nothing is selected. After expanding it reselects that bookmark, and
		/// a failed lookup, such as on a bookmark not yet created, is ignored. With an empty tree
		/// the flag is not flipped.
		/// </summary>
		private void CollapseExpandList()
		{
			if (this.treeList.ItemsCount == 0)
				return;

			if (collapse)
			{
				SelectedTreeListViewItemCollection itemsSel = this.treeList.SelectedItems ;
				if (itemsSel.Count > 0)
					lastSelectedItem = itemsSel[0];
				lastSelectedBookmark = new Bookmark (lastSelectedItem);
				this.treeList.CollapseAll();
			}
			else
			{
				this.treeList.ExpandAll();
				try 
				{
					this.EnsureVisible (lastSelectedBookmark.FindItem (treeList.Items), true);
				}
				catch (Exception)
				{}
			}

			collapse = !collapse;
		}

		//
		//		make item visible without pressing ctrl or shift key
		//
		private void EnsureVisible (TreeListViewItem item, bool select)
		{
			if (item == null)
				return;

			foreach (TreeListViewItem parent in item.ParentsInHierarch)
			{
				parent.EnsureVisible();
			}

			// With select false the item is actively deselected, not left as it was.
			item.Selected	= select;
			item.EnsureVisible();
		}
		    

		/// <summary>
		/// The tooltip shows the text of the cell under the mouse, prefixed for child rows with the
		/// parent's path and second cell and this row's second cell. For example, a parameter
		/// "speed" with value 42 under a header with path P gives "[P /speed] 42". Any failure,
		/// such as a column index outside the row's cells, clears the tooltip.
		/// </summary>
		private void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				TreeListViewItem item;
				int colIndex = this.treeList.GetSubItemAt( e.X, e.Y, out item );
				if (item != null)
				{
					string text = item.SubItems[colIndex].Text;
					string name = "";
					if (item.Parent != null)
						name += "["+ item.Parent.FullPath + " " + item.Parent.SubItems[1].Text + "/" + item.SubItems[1].Text + "] ";
					name += text;
					this.toolTip1.SetToolTip(this.treeList,name);
				}
				else
					this.toolTip1.SetToolTip(this.treeList,null);
			}
			catch (Exception)
			{
				toolTip1.SetToolTip(this.treeList,null);
			}			
		}

		private void menuItemCollapse_Click(object sender, System.EventArgs e)
		{
			CollapseExpandList();
		}

		private void OnListClick(object sender, System.EventArgs e)
		{
			SaveLastSelectedItem();
		}

		private void OnLanguageChanged(object sender, EventArgs e)
		{
			RefreshColumns();
		}

		/// <summary>
		/// Returns a one-row HTML table holding the logger number and the date in bold, with
		/// backColor converted to an HTML color for the row background.
		/// </summary>
		protected string GetHtmlHeader (int loggerNumber, string date, Color backColor)
		{
			string colBackground = ColorConvert.TransformToHtml(backColor);
			string timeStamp = null;

			timeStamp = @"<table style=""border-collapse: collapse;"" bordercolor=""#cccccc"" width=""16%"" border=""1"" cellpadding=""2"" cellspacing=""0"">" + Environment.NewLine
				+ @"  <tr bgcolor=""" + colBackground + @""">" + Environment.NewLine
				+ @"    <td width=""100%"" nowrap> <font color=""#000000"">" + Environment.NewLine
				+ @"      <b>Logger No.: " + loggerNumber + "</b></font></td>" + Environment.NewLine
				+ @"    <td width=""100%"" nowrap> <font color=""#000000""><b>" + Environment.NewLine
				+ date + Environment.NewLine + @"     </b></font></td>" + Environment.NewLine
				+ @"  </tr>" + Environment.NewLine
				+ @" </table>";
			return timeStamp;
		}

		/// <summary>
		/// Headers and rows are rebuilt, and all rows are expanded so that HtmlGenerator sees the
		/// whole tree. If any step throws, the error is logged and false is returned. The on-screen
		/// tree stays expanded afterwards, but collapse is not updated, so the next menu toggle may
		/// repeat an expand.
		/// </summary>
		public override bool PreparePrint (PrintInfo info)
		{
			try
			{
				// refresh everything
				RefreshColumns();
				RefreshList();
				treeList.ExpandAll();

				// make html
				info.Title = this.Title;

				// Row color and checkbox options for HtmlGenerator; checkboxes are left out of the
				// print.
				string color = "#EBEBEB";
				bool withCheckBoxes = false;
				bool smallCheckBoxes = false;
				info.HTML = HtmlGenerator.GetHtml(this.treeList, color, withCheckBoxes, smallCheckBoxes);

				return true;
			}
			catch (Exception e)
			{
				ErrorLog.WriteError(e);
			}
			return false;
		}

		private void menuItemExpandCollapse_Click(object sender, System.EventArgs e)
		{
			CollapseExpandList();		
		}


	}
}
