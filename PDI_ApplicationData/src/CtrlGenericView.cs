/*
 * Builds a list-based view from an XML description whose root carries a showtype, titles, sort,
 * print and data-section settings, and whose "view/columns/column" and "view/xpaths/xpath" nodes
 * give the columns and the row queries. CreateView picks the view class by showtype, reads the
 * root attributes and returns the view. RefreshList rebuilds the columns, runs each xpath over a
 * copy of a data section and adds a coloured group header row before that xpath's rows. It then
 * shows either the list or an empty-text label, and sorts by group number, then by column. Titles
 * and column texts are looked up per language through attribute suffixes such as "title.de". The
 * same refresh also feeds printing, which renders the list or the empty text as HTML.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.Xml;

using PDInfoPlugInBase;
using Evberen.Utility.Xml;
using Evberen.Utility.MultiLanguage;
using Evberen.Utility.Logger;
using Evberen.Utility;
using Evberen.Utility.Printing;
using Evberen.Utility.Misc;
using Evberen.Controls.Elements.ListView;
using PDInfoManager.Misc;
using Evberen.Utility.Settings;


namespace PDI_ApplicationData
{
	/// <summary>
	/// Summary description for CtrlGenericView.
	/// </summary>
	public class CtrlGenericView : PDInfoPlugInBase.CtrlPlugInBase, IPrintPage, ISpecialHeadline
	{
		/// <summary>
		/// Values for RootMode: CreateView sets 0 for "generic" views and 1 for "object" and
		/// "parameter" views. A "tree" view keeps the field default of 0.
		/// </summary>
		public const int ROOT_MODE_PDINFO = 0;
		public const int ROOT_MODE_OBJECTPAR = 1;
		

		/// <summary>
		/// Root element must be named "view" for the column and xpath queries in RefreshColumns and
		/// RefreshList to find anything.
		/// </summary>
		protected XmlDocument xmlDescription;

		/// <summary>
		/// The panel hosts the list (Init takes list from panBoarderMark.ListView). Its Visible
		/// flag is the opposite of lblEmptyText's after each refresh.
		/// </summary>
		protected ListViewPanel panBoarderMark;
		protected Evberen.Controls.Elements.ListView.ListView list;
		protected System.Windows.Forms.Label lblEmptyText;

		/// <summary>
		/// Each id comes from a "refreshevent" attribute mapped by ParseRefreshEvent. It stays null
		/// when no attribute maps to a known id.
		/// </summary>
		protected IDictionary configTable;

        public int RootMode = ROOT_MODE_PDINFO;

		protected ArrayList dataIds = null;
		/// <summary>
		/// Language tables built by ReadMultiLanguageText: the upper-cased language code maps to
		/// text, and the key "" holds the text of the unsuffixed attribute.
		/// </summary>
		protected Hashtable ml_titles = null; 
		protected Hashtable ml_printTitles = null;
		protected Hashtable ml_emptyListTexts = null;
		/// <summary>
		/// True only when the description has at least one "emptylisttext" attribute. Only then can
		/// RefreshList hide the list in favour of the label.
		/// </summary>
		protected bool showEmptyListText = false;
		/// <summary>
		/// Set by RefreshList and read by PreparePrint. A refresh with a null data node returns
		/// before setting it, so it keeps its previous value.
		/// </summary>
		protected bool showList = false;
		/// <summary>
		/// When false, OnSelectedIndexChanged deselects each item as soon as it is selected.
		/// </summary>
		protected bool IsItemSelectable = false;

		protected string dataSectionName = "";
		protected int ViewPrintRank = 0;
        
		private System.ComponentModel.Container components = null;
		
		#region member extensions
		/// <summary>
		/// Overwritten in Init by LoadConfig from the user settings file.
		/// </summary>
		protected Color noValueColor = Color.LightGray;

		//sorting
		protected SortOrder lastSortOrder = SortOrder.Descending;
		/// <summary>
		/// CreateView resets lastSortOrder to None unless the root has "sortorder". OnColumnClick
		/// toggles it and stores the clicked column here.
		/// </summary>
		protected int lastSortColumn = 0;

		#endregion

		/// <summary>
		/// Only for local use (Development)
		/// </summary>
		public CtrlGenericView()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Init needs panBoarderMark, which InitializeComponent creates, so the order of these
			// two calls matters.
			Init();
		}

		public CtrlGenericView(XmlDocument xmlDescription)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Set before Init, so anything Init or LoadConfig reads from the description is
			// already in place.
			this.XmlDescription = xmlDescription;
			Init();
		}
		public Evberen.Controls.Elements.ListView.ListView List
		{
			get{ return this.list; }
		}

		#region IPrintPage Member
		public string PrintPageName
		{
			get{ return this.PrintTitle; }
		}

		public bool IsHeaderPage
		{
			get{ return false; }
		}


		public int PrintRank
		{
			get{ return ViewPrintRank;}
		}
		#endregion

		private string Pagename
		{
			get
			{
				return pagename;
			}
			set
			{
				pagename = value;
			}
		}

		protected string Title
		{
			get
			{ 
				return GetMultiLanguageString(ml_titles); 
			}
		}

		protected string PrintTitle
		{
			get
			{ 
				return GetMultiLanguageString(ml_printTitles); 
			}
		}

		protected string EmptyListText
		{
			get
			{ 
				return GetMultiLanguageString(ml_emptyListTexts); 
			}
		}

		#region public Members
		/// <summary>
		/// The description of the generic view.
		/// Note!!: the data has to be refreshed by yourself
		/// </summary>
		public XmlDocument XmlDescription
		{
			get
			{
				return xmlDescription;
			}
			set
			{
				xmlDescription = value;
			}
		}

		public bool AutosizeLastColumn
		{
			get
			{
				return list.AutosizeLastColumn;
			}
			set
			{
				list.AutosizeLastColumn = value;
			}

		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panBoarderMark = new Evberen.Controls.Elements.ListView.ListViewPanel();
			this.lblEmptyText = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// panBoarderMark
			// 
			this.panBoarderMark.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panBoarderMark.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(235)), ((System.Byte)(235)), ((System.Byte)(235)));
			this.panBoarderMark.ForeColor = System.Drawing.SystemColors.ControlText;
			this.panBoarderMark.Location = new System.Drawing.Point(8, 8);
			this.panBoarderMark.Name = "panBoarderMark";
			this.panBoarderMark.Size = new System.Drawing.Size(608, 384);
			this.panBoarderMark.TabIndex = 0;
			// 
			// lblEmptyText
			// 
			this.lblEmptyText.Location = new System.Drawing.Point(0, 0);
			this.lblEmptyText.Name = "lblEmptyText";
			this.lblEmptyText.TabIndex = 1;
			this.lblEmptyText.Text = "No data to show in this view";
			this.lblEmptyText.Visible = false;
			// 
			// CtrlGenericView
			// 
			this.Controls.Add(this.panBoarderMark);
			this.Controls.Add(this.lblEmptyText);
			this.Name = "CtrlGenericView";
			this.Size = new System.Drawing.Size(624, 400);
			this.ResumeLayout(false);

		}
		#endregion
		#region public static members
		/// <summary>
		/// Returns null on any exception, including a missing "showtype" or "name" attribute. An
		/// unknown showtype leaves view null, and the first call on it throws.
		/// </summary>
		public static CtrlGenericView CreateView(XmlDocument xmlDescription)
		{
			try
			{
				//find out if the root mode is PDInfo or objectpar
				XmlNode rootNode = xmlDescription.DocumentElement;
				CtrlGenericView view = null;

				switch (((XmlNode)rootNode.Attributes["showtype"]).InnerText)
				{
					case "object":
						view = new CtrlGenericObjectView();
						view.RootMode = ROOT_MODE_OBJECTPAR;
						break;
					case "parameter":
						view = new CtrlGenericParameterView();
						view.RootMode = ROOT_MODE_OBJECTPAR;
						break;
					case "generic":
						view = new CtrlGenericGenericView();
						view.RootMode = ROOT_MODE_PDINFO;
						break;
					case "tree":
						view = new CtrlGenericTree();
						break; 
				}
			
				// Reads the refresh event ids before any other attribute, so a description that
				// fails later still gets no view at all.
				view.InitDataIds(rootNode);

				view.Pagename = ((XmlNode)rootNode.Attributes["name"]).InnerText;
				view.xmlDescription = xmlDescription;
				view.ml_titles = ReadMultiLanguageText(rootNode, "title");
				view.ml_printTitles = ReadMultiLanguageText(rootNode, "printtitle");
				
				// Example: root with title="Axes" and title.de="Achsen" but no printtitle gives
				// print titles {"": "Axes", "DE": "Achsen"}.
				if (view.ml_printTitles.Count == 0)
				{
					//in case of empty hashtable for printTitle copy the hashtable of title
					foreach (string key in view.ml_titles.Keys)
					{
						view.ml_printTitles.Add(key, (string)view.ml_titles[key]);
					}
				}            

				// A non-numeric printrank throws here and makes CreateView return null.
				view.ViewPrintRank = int.Parse(GetParameter(rootNode, "printrank", "0"));
                
				view.ml_emptyListTexts = ReadMultiLanguageText(rootNode, "emptylisttext");
				view.showEmptyListText = view.ml_emptyListTexts.Count>0;

				view.lastSortOrder = SortOrder.None;
				// Only "ascending" and "descending" change the order. Any other value leaves None
				// but still reads sortcolumn.
				string sorting = GetParameter(rootNode, "sortorder", null);
				if (sorting != null)
				{
					if (sorting == "ascending")
						view.lastSortOrder = SortOrder.Ascending;
					else
						if (sorting == "descending")
							view.lastSortOrder = SortOrder.Descending;

					view.lastSortColumn = int.Parse(GetParameter(rootNode, "sortcolumn", "0"));
				}

				// Reads the isitemselectable attribute of the root's "showoptions" child. A
				// missing child or attribute gives "false".
				view.IsItemSelectable = bool.Parse(GetParameter(rootNode, "showoptions", "isitemselectable", "false"));
				view.dataSectionName = GetParameter(rootNode, "datasection", "default");
				return view;
			}
			catch (Exception)
			{
			}

			return null;
		}
		#endregion


		#region public 
		/// <summary>
		/// Besides returning the title in the current language, this refreshes the empty-list label
		/// text, so a language change shows up there on the next headline request.
		/// </summary>
		public string GetHeadlineText()
		{
			this.lblEmptyText.Text = EmptyListText;
			return Title;
		}

		/// <summary>
		/// Refreshes from the shared data section first, so the printout reflects current data. It
		/// returns false only when an exception was logged.
		/// </summary>
		public virtual bool PreparePrint(PrintInfo info)
		{
			try
			{
				RefreshList();
           
				info.Title = Title;
                
				if (this.showList)
				{
					// Prints the list itself when it is shown, otherwise a one-cell full-width
					// table holding the empty-list text.
					info.HTML = HtmlGenerator.GetHtml(this.list, "#EBEBEB", false, true);
				}
				else
				{
					StringBuilder sb = new StringBuilder();
					sb.Append("<table width=\"100%\" border=\"0\"><tr align=\"left\" valign=\"middle\"><td>"+EmptyListText);
					sb.Append("</td></tr></table>");
					info.HTML = sb.ToString();
				}

				return true;
			}
			catch (Exception ex)
			{
				ErrorLog.WriteError(ex);
			}

			return false;
		}

		/// <summary>
		/// Lets a caller push a data node directly instead of reading the shared data section by
		/// dataSectionName.
		/// </summary>
		public void UpdateData(XmlNode dataNode)
		{
			RefreshList(dataNode);
		}

		#endregion

		#region protected
		protected void Init()
		{
			this.pagename = "";
		
			// The list is owned by the panel; only settings and event handlers are applied here.
			this.list = this.panBoarderMark.ListView;
			this.list.MultiSelect = false;
			this.list.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);
			this.list.AllowColumnReorder = true;
			// Column 0 is where AddGroupEntry embeds the group header labels.
			this.list.ColumnIndexOfPreText = 0;
			this.list.FullRowSelect = true;
			this.list.GridLines = true;
			this.list.ShowTooltip = true;

			//Set label size and resize event handler
			this.lblEmptyText.Size = this.panBoarderMark.Size;
			this.lblEmptyText.TextAlign = ContentAlignment.MiddleCenter;
			this.Resize += new EventHandler(OnResize);

			LoadConfig();

			this.list.ColumnClick += new ColumnClickEventHandler(OnColumnClick);
		}

		protected virtual void RefreshList()
		{
			XmlNode dataNode =null;

			// Selects the section by name, e.g. dataSectionName "default" finds
			// datasections/datasection[@name='default'] under the document element.
			dataNode = GenericViewData.Instance.Content.DocumentElement.SelectSingleNode("datasections/datasection[@name='"+dataSectionName+"']");
			RefreshList(dataNode);
		}

		/// <summary>
		/// Rebuilds everything on each call: columns from the description, then one group header
		/// plus rows per xpath node, then list-or-label choice, column pruning and sort.
		/// NullReference and InvalidOperation exceptions end the refresh silently; other exceptions
		/// are logged. Layout is resumed in every case.
		/// </summary>
		protected virtual void RefreshList(XmlNode dataNode)
		{
			list.SuspendLayout();
			try
			{
				if (list.Items.Count > 0)
					list.Clear();

				// Columns are rebuilt before the null check, so a null data node still leaves an
				// empty list with fresh column headers.
				RefreshColumns();

				XmlNode showOptions = ((XmlNode)xmlDescription.DocumentElement).SelectSingleNode("showoptions");
				// Read from the description's "showoptions" child; when true, columns that no row
				// filled are removed below.
				bool showonlycolumnswithexistingdata = bool.Parse(GetParameter(showOptions, "showonlycolumnswithexistingdata", "false"));
            
				if (dataNode == null)
					return;

				//now copy the data to a new dataNode
				XmlDocument dataDocument = new XmlDocument();
				// Importing into a new document makes the data section the document element, so
				// each xpath in the description is evaluated relative to it.
				dataDocument.AppendChild(dataDocument.ImportNode(dataNode, true));

				//add data

				XmlNodeList xPathList = XmlDescription.SelectNodes("view/xpaths/xpath");
				string groupText;
				string groupAttributeValue;
				Color groupBackColor, groupForeColor;
				bool groupFontBold;
				bool fontBold;

				bool groupExists=false;
				ListViewItem groupItem;
				// Starts at -1 so rows from xpaths before the first group header share group -1.
				// Each header increments it and tags itself and the following rows with the new
				// number.
				int groupNr = -1;
				XmlNodeList dataList;
				ListViewItem item;
				SortOrder lastGroupSortOrder = this.lastSortOrder;
				int lastGroupSortColumn = this.lastSortColumn;
				foreach (XmlNode xPathType in xPathList)
				{
					// An xpath without its own group settings sorts its rows by the view-wide
					// order only. Its group column stays as last set.
					lastGroupSortOrder = SortOrder.None;

					//in this loop all items with the same xpath will get a group entry which have the same title
					groupText = GetParameter(xPathType, "grouptext", null);
				
					try
					{
						groupAttributeValue = null;

						if (xPathType.Attributes["groupxpath"] != null && xPathType.Attributes["groupattributename"] != null)
						{
							// Reads the named attribute of the node found by groupxpath in the
							// data. A missing node or attribute leaves the value null.
							groupAttributeValue = GetParameter(dataDocument.DocumentElement.SelectSingleNode(((XmlNode)xPathType.Attributes["groupxpath"]).InnerText), ((XmlNode)xPathType.Attributes["groupattributename"]).InnerText, null);
						}

						if (groupAttributeValue != null)
						{
							groupExists = true;
							// In C# null + string yields the string. So without "grouptext", the
							// group header text is the attribute value alone, e.g. "Axis 3".
							groupText += groupAttributeValue;
						}
					}
					catch(Exception) {}

					// No group text and no group attribute value means no header row for this
					// xpath; its rows join the current groupNr.
					if (groupText != null)
					{
						//Create header item                    
						groupBackColor = ColorConvert.TransformToColor(GetParameter(xPathType, "groupbackcolor", "#FF80FF"));
						groupForeColor = ColorConvert.TransformToColor(GetParameter(xPathType, "groupforecolor", "#000000"));
						groupFontBold = bool.Parse(GetParameter(xPathType, "groupfontbold", "false"));
						groupItem = AddGroupEntry(groupText, groupBackColor, groupForeColor, groupFontBold);
						groupNr++;
						lastGroupSortOrder = SortOrder.None;
						string sorting = GetParameter(xPathType, "groupsortorder", null);
						if (sorting != null)
						{
							if (sorting == "ascending")
								lastGroupSortOrder = SortOrder.Ascending;
							else
								if (sorting == "descending")
								lastGroupSortOrder = SortOrder.Descending;
						}

						// -1 means the group has no column of its own and the comparer keeps the
						// view-wide sort column.
						lastGroupSortColumn = int.Parse(GetParameter(xPathType, "groupsortcolumn", "-1"));
						groupItem.Tag = new ItemComparer(groupNr, true, lastGroupSortOrder, lastGroupSortColumn);
					}
                    
					fontBold = bool.Parse(GetParameter(xPathType, "fontbold", "false"));
					try
					{
						// An xpath node with only whitespace contributes its header, if any, but
						// no rows.
						if (xPathType.InnerText.Trim() == "")
							continue;

						dataList = dataDocument.DocumentElement.SelectNodes(xPathType.InnerText);
						foreach (XmlNode data in dataList)
						{
							item = GetEntry(data);
							// Every data row carries the group number and that group's sort
							// settings in its Tag; ListViewItemComparer reads them from there.
							item.Tag = new ItemComparer(groupNr, false, lastGroupSortOrder, lastGroupSortColumn);
							SetLineFontBold(item, fontBold);
							this.list.Items.Add(item);
						}
					}
					catch (Exception ex)
					{
						ErrorLog.WriteError(ex);
					}
				}

				//show listview or label
				this.showList = true;
				// The label replaces the list only when empty text is configured, no group
				// attribute value was found in any xpath, and no column reports data.
				if (showEmptyListText && !groupExists)
				{
					this.showList = false;
					foreach (ColumnHeaderExt head in this.list.Columns)
					{
						if (head.hasData)
						{
							this.showList = true;
							break;
						}
					}
				}

				this.lblEmptyText.Visible = !showList;
				this.panBoarderMark.Visible = showList;

				if (showList)
				{
					//remove columns where no data is detected
					if (showonlycolumnswithexistingdata)
					{
						// Walks from the last column to the first, so removing a column never
						// shifts the indexes still to be checked.
						for (int i = this.list.Columns.Count-1; i >= 0 && this.list.Columns.Count>0; i--)
						{
							if (!((ColumnHeaderExt)this.list.Columns[i]).hasData)
							{
								ColumnHeader removedColumn = this.list.Columns[i];
								this.list.Columns.RemoveAt(i);
								removedColumn.Dispose();
								// With column 0 gone, each row drops its first subitem. Its text
								// is reset from subitem 0 only where no control is embedded at
								// column 0 of that row.
								if (i == 0)
								{
									//in this case we have to change the whole view
									//because the first column isn't used in embedded controls
									if (this.list.Columns.Count == 0)
										break; //speed up if no columns are left
									int j = 0;
									foreach (ListViewItem listItem in this.list.Items)
									{
										if (list.GetEmbeddedControl(0, j) == null)
											listItem.Text = listItem.SubItems[0].Text;
										listItem.SubItems.RemoveAt(0);
										j++;
									}
									continue;
								}

								// For other columns, the matching subitem of each row is removed
								// so row cells stay aligned with the remaining headers.
								foreach (ListViewItem listItem in this.list.Items)
								{
									listItem.SubItems.RemoveAt(i);
								}
								
							}
						}
					}

					//sort the list
					
					//item tag is used to determine the group

					if (lastSortOrder != SortOrder.None)
					{
						// A None order keeps insertion order: header row, then its rows, in the
						// order of the description's xpaths.
						this.list.ListViewItemSorter = new ListViewItemComparer(lastSortColumn, lastSortOrder);
						this.list.Sort();
					}
				}
			}
			catch (System.NullReferenceException)
			{
				//do nothing. NUllReference exception came up because of the lost item of the group entries
			}
			catch (System.InvalidOperationException)
			{
				//do nothing too
			}
			catch(Exception ex)
			{
				ErrorLog.WriteError(ex);
			}
			finally
			{
				list.ResumeLayout();
			}
		}

		/// <summary>
		/// A column built from one description node. It holds the column width and text, an
		/// optional relative xpath, the attribute names or inner-text mode used by ReadValue, a
		/// read mode and a flag for whether any row filled it.
		/// </summary>
		protected class ColumnHeaderExt : ColumnHeader
		{
			public enum ReadFromMode { NODE = 0, ATTRIBUTE = 1 };
			public enum ReadMode { OBJECT = 0, PARAMETER = 1, PARENT_POSITION = 2 };
			public string xPath;
			public int readMode;
			public int readFrom;
			/// <summary>
			/// Names from "attributename", "attributename_0", "attributename_1", … Any entry
			/// switches readFrom to ATTRIBUTE.
			/// </summary>
			public ArrayList attributeNames =  new ArrayList(1);
			public ArrayList pids = new ArrayList(1);
			public bool hasData = false;

			private Hashtable ml_columnTextes = new Hashtable();

			public ColumnHeaderExt(XmlNode columnNode)
			{
				this.attributeNames = GetColumnMultiEntries(columnNode, "attributename", 2);
				if (attributeNames.Count > 0)
					this.readFrom = (int)ReadFromMode.ATTRIBUTE;
				else
					this.readFrom = (int)ReadFromMode.NODE;

				this.pids = GetColumnMultiEntries(columnNode, "pid", 2);
                
				this.ml_columnTextes = ReadMultiLanguageText(columnNode, "coltext");

				RefreshColumn();
				// A non-numeric colwidth throws here. RefreshColumns logs the error and skips that
				// column.
				this.Width = int.Parse(GetParameter(columnNode, "colwidth", "0"));
				this.xPath = GetParameter(columnNode, "xpath", null); 
				
				// Missing or unknown "readmode" values fall back to PARAMETER.
				switch (GetParameter(columnNode, "readmode", null))
				{
					case "object":
						this.readMode = (int)ReadMode.OBJECT;
						break;
					case "parentposition":
						this.readMode = (int)ReadMode.PARENT_POSITION;
						break;
					case "parameter":
						this.readMode = (int)ReadMode.PARAMETER;
						break;
					default:
						this.readMode = (int)ReadMode.PARAMETER;
						break;
				}

				this.TextAlign = HorizontalAlignment.Left;

				// Subscribes to a long-lived manager, so the handler must be removed in Dispose.
				// RefreshColumns disposes replaced columns for this reason.
				MultiLanguageManager.Instance.languageChanged += new EventHandler(OnLanguageChanged);
			}
			private void OnLanguageChanged(object sender, EventArgs e)
			{
				RefreshColumn();
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing)
					MultiLanguageManager.Instance.languageChanged -= new EventHandler(OnLanguageChanged);
				base.Dispose(disposing);
			}

			private void RefreshColumn()
			{
				string title = CtrlGenericView.GetMultiLanguageString(ml_columnTextes);
				base.Text = title;
			}

			/// <summary>
			/// Collects a base entry and numbered ones, stopping at the first gap. Example:
			/// pid="7", pid_1="8", pid_3="9" gives ["7", "8"]; pid_0 is used only when the plain
			/// name is absent.
			/// </summary>
			protected ArrayList GetColumnMultiEntries(XmlNode columnNode, string identifier, int defaultArraySize)
			{
				ArrayList entries = new ArrayList(defaultArraySize);      

				string entry = GetParameter(columnNode, identifier, null);

				if (entry == null)
				{
					//try to find identifier_0
					entry = GetParameter(columnNode, identifier+"_0", null);
				}

				if (entry != null)
				{
					entries.Add(entry); //is full identifier

					// Caps the numbered entries at index 999.
					for (int i=1; i < 1000; i++)
					{
						entry = GetParameter(columnNode, identifier+"_"+i, null);
					
						if (entry == null)
							break;

						entries.Add(entry);
					}
				}

				return entries;
			}
		}

		
		public override ArrayList GetDataIds()
		{
			return dataIds;
		}

		/// <summary>
		/// Reloads from the shared data section whenever the data behind this view changes.
		/// </summary>
		public override void DataChanged()
		{
			RefreshList();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Builds a slash path of the "name" attributes of the enclosing "obj" elements, outermost
		/// first. Example: a node inside obj name="A", itself inside obj name="B", gives "B/A". The
		/// walk stops at the first ancestor not named "obj".
		/// </summary>
		protected string GetParentPosition(XmlNode node)
		{
			string parentPosition = "";
			for (XmlNode parent = node.ParentNode;
				parent != null && parent.Name == "obj";
				parent = parent.ParentNode)
			{
				parentPosition = ((XmlNode)parent.Attributes["name"]).InnerText+"/"+parentPosition;
			}
            
			if (parentPosition.EndsWith("/"))
				return parentPosition.Substring(0, parentPosition.Length-1);

			return parentPosition;
		}

		/// <summary>
		/// Stored in each row's Tag, not used as a comparer itself. It records the row's group,
		/// whether it is that group's header, and the group's own sort order and column.
		/// </summary>
		protected class ItemComparer
		{
			public int GroupNr;
			public bool IsGroupHeader;
			public SortOrder GroupSortOrder = SortOrder.None;
			public int GroupSortColumn = -1;

			public ItemComparer(int groupNr, bool isGroupHeader)
			{
				this.GroupNr = groupNr;
				this.IsGroupHeader = isGroupHeader;
			}

			public ItemComparer(int groupNr, bool isGroupHeader, SortOrder groupSortOrder, int groupSortColumn)
			{
				this.GroupNr = groupNr;
				this.IsGroupHeader = isGroupHeader;
				this.GroupSortOrder = groupSortOrder;
				this.GroupSortColumn = groupSortColumn;
			}
		}

		/// <summary>
		/// Adds a header row whose subitems are filled with empty strings so it spans all current
		/// columns. A wide label embedded in column 0 shows the text across the row. The label and
		/// the row share the same bold or regular font.
		/// </summary>
		protected ListViewItem AddGroupEntry(string text, Color backColor, Color foreColor, bool bold)
		{
			ListViewItem item = new ListViewItem(text);
			this.list.Items.Add(item);

			item.UseItemStyleForSubItems = true;
			item.BackColor = backColor;
			item.ForeColor = foreColor;
			for (int i = 1; i < list.Columns.Count; i++)
			{
				item.SubItems.Add("");    
			}

			int num = this.list.Items.Count-1;

			Control ctrl2 = new Label();
			ctrl2.Text = text;
			// A width far beyond the list lets the label text run across all columns instead of
			// being clipped at column 0.
			ctrl2.Width = 10000;
			ctrl2.Height = 13;
			ctrl2.BackColor = backColor;
			ctrl2.ForeColor = foreColor;
			Font font = null;

			//control font
			if (bold)
				font = new Font(ctrl2.Font.FontFamily, ctrl2.Font.Size, FontStyle.Bold);
			else 
				font = new Font(ctrl2.Font.FontFamily, ctrl2.Font.Size, FontStyle.Regular);

			ctrl2.Font = font;
			// Mono draws no text in a label shorter than its font.
			ctrl2.Height = Math.Max(ctrl2.Height, ((Label)ctrl2).PreferredHeight);
			
			//item font
			item.Font = font;

			this.list.AddEmbeddedControl(ctrl2, 0, num, System.Windows.Forms.DockStyle.None);

			return item;
		}

		/// <summary>
		/// Copies the headers to an array before clearing, so they can still be disposed after they
		/// leave the list. Disposing them also drops their language event handlers.
		/// </summary>
		protected virtual void RefreshColumns()
		{
			ColumnHeader[] oldColumns = new ColumnHeader[this.list.Columns.Count];
			((ICollection)this.list.Columns).CopyTo(oldColumns, 0);
			this.list.Columns.Clear();
			foreach (ColumnHeader oldColumn in oldColumns)
			{
				oldColumn.Dispose();
			}

			XmlNodeList columnList = XmlDescription.SelectNodes("view/columns/column");
            
			foreach (XmlNode columnNode in columnList)
			{
				try
				{
					ColumnHeaderExt col = new ColumnHeaderExt(columnNode);
					this.list.Columns.Add(col);
				}
				catch(Exception ex)
				{
					ErrorLog.WriteError(ex);
				}
			}
		}


		
		/// <summary>
		/// Applies the column's xpath to the row node when it has one. It then returns the first
		/// present attribute from attributeNames, or the node's inner text. Any exception, such as
		/// the xpath matching nothing, yields null.
		/// </summary>
		protected string ReadValue(XmlNode node, ColumnHeaderExt myColumnHeader)
		{
			string text = null;

			try
			{
				if (myColumnHeader.xPath != null)
				{
					node = node.SelectSingleNode(myColumnHeader.xPath);
				}
                    
				if (myColumnHeader.readFrom == (int)ColumnHeaderExt.ReadFromMode.ATTRIBUTE)
				{
					text = GetAttribute(node, myColumnHeader.attributeNames, null);
				}
				else
					if (myColumnHeader.readFrom == (int)ColumnHeaderExt.ReadFromMode.NODE)
				{
					text = node.InnerText;
				}
			}
			catch(Exception)
			{
			}

			return text;
		}

		/// <summary>
		/// Returns null in this class. RefreshList uses the returned item as the row for each data
		/// node and sets its Tag and font.
		/// </summary>
		protected virtual ListViewItem GetEntry(XmlNode node)
		{
			return null;
		}

		/// <summary>
		/// Orders rows first by group number, then puts a group's header before its rows, then
		/// compares the sort column's text within a group.
		/// </summary>
		public class ListViewItemComparer : IComparer 
		{
			private int col;
			private SortOrder sortOrder = SortOrder.None;


			public ListViewItemComparer()
			{
				col = 0;
			}
			public ListViewItemComparer(int column, SortOrder sortOrder) 
			{
				this.col = column;
				this.sortOrder = sortOrder;
			}

			public int Compare(object x, object y) 
			{
				try
				{
					ListViewItem listViewItemA = (ListViewItem)x;
					ListViewItem listViewItemB = (ListViewItem)y;
					ItemComparer comparerA = (ItemComparer)listViewItemA.Tag;
					ItemComparer comparerB = (ItemComparer)listViewItemB.Tag;

					// Item A's group settings override the comparer's order and column, and the
					// override persists for later comparisons by this instance.
					if (comparerA.GroupSortOrder != SortOrder.None)
						this.sortOrder = comparerA.GroupSortOrder;

					if (sortOrder == SortOrder.None)
						return 0;

					if (comparerA.GroupSortColumn != -1)
						this.col = comparerA.GroupSortColumn;

					int result = comparerA.GroupNr.CompareTo(comparerB.GroupNr);

					//note: this operator only return -1, 0 or 1 that is facultative to fit to MS .NET Framework specification
					if (comparerA.IsGroupHeader & !comparerB.IsGroupHeader && result == 0)
						return -1;
					if (comparerB.IsGroupHeader & !comparerA.IsGroupHeader && result == 0)
						return 1;
					
					if (result != 0)
						return result; //sort groups

					//for items which belongs to the same group

					string strA = listViewItemA.SubItems[col].Text;
					string strB = listViewItemB.SubItems[col].Text;
					if (sortOrder == SortOrder.Ascending) 
					{
                        // Compares with StringExt.CompareStringWithNumbers, giving descending
                        // order by swapping the arguments. Any exception, such as a column index
                        // beyond a row's subitems, makes the pair compare equal.
                        return StringExt.CompareStringWithNumbers(strA, strB, true);
					} 
					else if (sortOrder == SortOrder.Descending) 
					{
                        return StringExt.CompareStringWithNumbers(strB, strA, true);
					}
					return 0;
				}
				catch(Exception) {}
				return 0;
			}
		}

		protected void SetLineFontBold(ListViewItem item, bool bold)
		{
			SetLineFont(item, item.Font.Size, bold);
		}

		protected void SetLineFontSize(ListViewItem item, int size)
		{
			SetLineFont(item, size, item.Font.Bold);
		}

		/// <summary>
		/// Builds one new font from the item's family and current size and assigns it to the item
		/// and each subitem. The size argument is not applied.
		/// </summary>
		protected void SetLineFont(ListViewItem item, float size, bool bold)
		{
			Font font = null;

			if (bold)
				font = new Font(item.Font.FontFamily, item.Font.Size, FontStyle.Bold);
			else 
				font = new Font(item.Font.FontFamily, item.Font.Size, FontStyle.Regular);

			//font size is taken out yet
			item.Font = font;
			for (int i=0;i<item.SubItems.Count;i++)
			{
				item.SubItems[i].Font = font;
			}
		}

		/// <summary>
		/// Returns the attribute's text or the default. A null node or missing attribute gives the
		/// default, since the exception is swallowed.
		/// </summary>
		protected static string GetParameter(XmlNode node, string name, string defaultValue)
		{
			try
			{
				if (node.Attributes[name] != null)
					return ((XmlNode)node.Attributes[name]).InnerText;
			}
			catch{}
			return defaultValue;
		}

		/// <summary>
		/// Looks up the first node matching xPath under node, then that node's attribute. A missing
		/// node or attribute gives the default.
		/// </summary>
		protected static string GetParameter(XmlNode node, string xPath, string name, string defaultValue)
		{
			try
			{
				if (node != null)
				{
					node = node.SelectSingleNode(xPath);
					if (node != null && node.Attributes[name] != null)
						return ((XmlNode)node.Attributes[name]).InnerText;
				}
			}
			catch{}
			return defaultValue;
		}

		/// <summary>
		/// Tries the names in list order and returns the first attribute found. A null node or list
		/// gives the default.
		/// </summary>
		protected static string GetAttribute(XmlNode node, ArrayList names, string defaultValue)
		{
			XmlAttribute attr;
			try
			{
				foreach (string name in names)
				{
					attr = node.Attributes[name];
					if (attr != null)
						return ((XmlNode)attr).InnerText;
				}
			}
			catch (Exception)
			{
			}

			return defaultValue;
		}

		/// <summary>
		/// Default "#FFFFFF" applies when the user file has no genericview/no_value_color entry.
		/// </summary>
		protected virtual void LoadConfig()
		{
			noValueColor = ColorConvert.TransformToColor(
				SettingsManager.UserFile.Get("genericview", "no_value_color", "#FFFFFF"));
		}

		#region MultiLingual
		/// <summary>
		/// Accepts both "title" (stored under key "") and "title.xx" (stored under the upper-cased
		/// suffix). Example: title="Info" title.de="Infos" gives {"": "Info", "DE": "Infos"}.
		/// </summary>
		protected static Hashtable ReadMultiLanguageText(XmlNode node, string name)
		{
			Hashtable ml_texts = new Hashtable();
			string keyName = name + ".";
            
			//the name of the attribute can be title="de" or title.de="de" where de is the language code (=local key)
			foreach (XmlAttribute titleAttr in node.Attributes)
			{					
				if (titleAttr.Name == name 
					|| titleAttr.Name.StartsWith(keyName))
				{
					string localKey = "";
	
					if (titleAttr.Name.StartsWith(keyName))
						localKey = titleAttr.Name.Substring(keyName.Length);
					
					if (!ml_texts.ContainsKey(localKey)) 
					{
						ml_texts.Add(localKey.ToUpper(), titleAttr.InnerText);
					}
				}
			}
			return ml_texts;
		}

		/// <summary>
		/// Tries the full upper-cased language name, then the part before "-", then the "" entry.
		/// Example: "de-AT" tries "DE-AT", then "DE", then "". It returns "" when nothing matches
		/// or on error.
		/// </summary>
		protected static string GetMultiLanguageString(Hashtable hashtable)
		{
			try
			{
				string localKey = MultiLanguageManager.Instance.Language.Name;
				localKey = localKey.ToUpper();
			
				string text = (string)hashtable[localKey];
				
				if (text == null && localKey.IndexOf("-") != -1)
					text = (string)hashtable[localKey.Substring(0, localKey.IndexOf("-"))];

				if (text == null) //if no description for the language found, show default description 
					text = (string)hashtable[""];

				if (text != null)
					return text;
              
				return "";
			}
			catch(Exception ex)
			{
				ErrorLog.WriteError(ex);
			}
			return "";
		}
		#endregion MultiLingual 

		#region events
		/// <summary>
		/// Flips Ascending and Descending. With SortOrder.None the order stays None, so only groups
		/// with their own sort order get reordered.
		/// </summary>
		private void OnColumnClick(object sender, ColumnClickEventArgs e)
		{
			if (lastSortOrder == SortOrder.Ascending)
				lastSortOrder = SortOrder.Descending;
			else
				if (lastSortOrder == SortOrder.Descending)
				lastSortOrder = SortOrder.Ascending;

			this.list.ListViewItemSorter = new ListViewItemComparer(e.Column, lastSortOrder); 
			this.list.Sort();
			lastSortColumn = e.Column;
		}

		//Resize the label
		private void OnResize(object sender, EventArgs e)
		{
			this.lblEmptyText.Size = this.panBoarderMark.Size;
		}

		/// <summary>
		/// Setting Selected to IsItemSelectable undoes the selection at once when items are not
		/// selectable. An empty selection throws and is ignored.
		/// </summary>
		private void OnSelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				((Evberen.Controls.Elements.ListView.ListView)sender).SelectedItems[0].Selected = this.IsItemSelectable;
			}
			catch (Exception){}
		}
		#endregion
		/// <summary>
		/// Reads "refreshevent" (or "refreshevent_0" if absent), then "refreshevent_1",
		/// "refreshevent_2", … until the first missing index, up to 999. Names that
		/// ParseRefreshEvent does not know are skipped, and a later known name still creates the
		/// list.
		/// </summary>
		private void InitDataIds(XmlNode viewNode)
		{
			string refreshEvent = GetParameter(viewNode, "refreshevent", null);

			//there is a new notation for refreshevents since pdinfo version 2.0.2 
			//provides more events in one dataset
			if (refreshEvent == null)
				refreshEvent = GetParameter(viewNode, "refreshevent_0", null);

			if (refreshEvent != null)
			{
				string id = ParseRefreshEvent(refreshEvent);

				if (id != null)
				{
					this.dataIds = new ArrayList(2);
					dataIds.Add(id);
				}
				for (int i=1; i < 1000; i++)
				{
					refreshEvent = GetParameter(viewNode, "refreshevent_"+i, null);

					if (refreshEvent == null)
						break;

					id = ParseRefreshEvent(refreshEvent);

					if (id != null)
					{
						if (this.dataIds == null)
							this.dataIds = new ArrayList(2);
						this.dataIds.Add(id);
					}
				}
			}
		}

		/// <summary>
		/// Maps a refresh event name to the data id it stands for. "all" passes through unchanged;
		/// null and unknown names give null.
		/// </summary>
		private string ParseRefreshEvent(string xmlString)
		{
			switch (xmlString)
			{
				case null:
					return null;
				case "messageloggers":
					return "pdinfo/data/controller/messageloggers";
				case "objectpar":
					return "pdinfo/data/controller/objectpar";
				case "license_lic":
					return "pdinfo/data/controller/license";
				case "sercosconfiginfo":
					return "pdinfo/data/controller/sercosconfiginfo";
				case "connection":
					return "pdinfo/data/connection";
				case "userinfo":
					return "pdinfo/data/userinfo";
				case "plugindata":
					return "pdinfo/data/plugins";
				case "pdinfoproperties":
					return "pdinfo/pdinfoproperties";
				case "all":
					return "all";
				case "connectionlog":
					return "pdinfo/project/connectionlog";
				default:
					return null;
			}
		}
	}
	#endregion protected

}
