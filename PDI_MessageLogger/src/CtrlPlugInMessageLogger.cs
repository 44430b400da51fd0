/*
 * Shows controller message loggers in a two-level tree list: one header row per logger and,
 * beneath it, one row per entry, built from the XML document the data manager returns. DataChanged
 * drives each rebuild through RefreshColumns and RefreshList. RefreshList first reloads the
 * colored mark lines from the data manager so that AddMessageLogger can paint the matching
 * entries. The mark lines start from configuration, are edited through the owner-drawn Mark lines
 * submenu, and pass back and forth as XML through SaveMarkLines and RefreshMarkLines. Context menu
 * actions act on the cell under the last mouse-down position, and a Bookmark carries the selected
 * row across rebuilds and collapses. PreparePrint renders the same tree as HTML, with one table
 * per logger.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Evberen.Utility.MultiLanguage;
using Evberen.Utility.Misc;
using Evberen.Utility.Printing;
using Evberen.Utility.Help;
using PDInfoGUIServices.Communication;
using PDInfoGUIServices.OpenSave;
using Evberen.Utility.Logger;
using Evberen.Controls.Elements.Menu;
using Evberen.Controls.Elements.TreeListView;
using Evberen.Controls.Forms;
using System.Configuration;

namespace PDI_MessageLogger
{
	/// <summary>
	/// Generalansicht der MA
	/// </summary>
	public class CtrlPlugInMessageLogger : PDInfoPlugInBase.CtrlPlugInBase, IPrintPage, IHelpProvider
	{
		/// <summary>
		/// Number of cells per row that GetEntryItem and GetMessageLoggerHeaderItem paint with the
		/// row color, matching the ten designer columns, where column 0 is the tree column. The
		/// same constant is also used as the 10-pixel width of the color swatch in the mark-line
		/// menu.
		/// </summary>
		private const int COUNT_COLS = 10;

		//<!--Index zur Spalte der Messageloggers-->
		private const int COL_NR = 1;

		//<!--Index zur Spalte des Code der Diagnosemeldung (c, x, a, p)-->
		private const int COL_DIAG_CODE = 6;

		//<!--Index zur Spalte des Comments-->
		private const int COL_COMMENT = 9;

        /// <summary>
        /// Used by GetFormattedTimestamp for header rows and printed logger headers;
        /// DateTime.ToString takes the day and month names from the current culture.
        /// </summary>
        protected const string TIMESTAMP_FORMAT = "ddd dd.MMM yyyy HH:mm:ss";


		/// <summary>
		/// Captured on every mouse down in the list, right clicks included. The context menu
		/// handlers, which run later, hit-test this position to find the cell that was clicked.
		/// </summary>
		protected int listMousePosX;//Maus x Pos im Datagrid
		protected int listMousePosY;//Maus y Pos im Datagrid
        /// <summary>
        /// Configuration section read in LoadConfig under the key pagename; it holds the three list
        /// colors and the numbered marklinecolor_, marklinecolindex_ and marklinetesttext_ entries.
        /// </summary>
        private IDictionary configTable;
		private Color listColorHeader;			// Backcolor for logger headers in message logger list
		private Color listColorAlternate;		// Backcolor for alternate entries in message logger list
		private Color listColorControllerstart;		// Backcolor for controller start entries or reset entries in message logger list
		/// <summary>
		/// Mark-line definitions. Each item's position in this list is also its Index in the Mark
		/// lines submenu, which OnClickMenuItemColored uses to map a click back to its entry;
		/// RefreshMarkLines replaces the contents on every list rebuild.
		/// </summary>
		private ArrayList menuItemsColored = new ArrayList(10);//List of the choose colors
		/// <summary>
		/// Taken before each rebuild or collapse so that the same row can be found again among the
		/// newly created items.
		/// </summary>
		private Bookmark lastSelectedBookmark = null;//Letzte selektierte Zeile in der Liste
		/// <summary>
		/// Updated on each list click; RefreshList builds its Bookmark from this row.
		/// </summary>
		private TreeListViewItem lastSelectedItem = null;
		private XmlDocument xmlDoc;
		/// <summary>
		/// True means the next Expand/Collapse action collapses the tree; CollapseExpandList flips
		/// the flag after each action.
		/// </summary>
		private bool collapse = false;
		/// <summary>
		/// Set by the update, load and remove actions so that the next RefreshList collapses all
		/// loggers instead of restoring the selection.
		/// </summary>
		private bool collapseListIsRequired = false;
		private ColumnHeader colNo;
		private ColumnHeader colTimestamp;
		private ColumnHeader colType;
		private ColumnHeader colObject;
		private ColumnHeader colInstance;
		private ColumnHeader colDiagCode;
		private ColumnHeader colExtDiagnosis;
		private ColumnHeader colMessage;
		private ColumnHeader colComment;
		private ToolTip toolTip1;
		private ImageList imageList1;
		private ColumnHeader colMessageLogger;
		private TreeListView list;
		private MLContextMenu contextMenu1;
		private MLMenuItem menuItemLoadFromFile;
		private MLMenuItem menuItemSep_0;
		private MLMenuItem menuItemExpandCollapse;
		private MLMenuItem menuItem1;
		private MLMenuItem menuItem3;
		private MLMenuItem menuItemUpdateMLfromController;
		private MLMenuItem menuItemSaveMLtoFile;
		private MLMenuItem menuItemHelpDiagnosisCode;
		private MLMenuItem menuItemEditComment;
		private MLMenuItem menuItemRemoveFromList;
		private MLMenuItem menuItemSep_1;
		private MLMenuItem menuItemMarkLines;
		private MLMenuItem menuItemSep_2;
		private MLMenuItem subMenuItemColoredSep_0;
		private MLMenuItem subMenuItemColoredUnselectThis;
		private MLMenuItem subMenuItemColoredUnselectAll;
		private System.Windows.Forms.MenuItem menuItemHelpSeparator;
		private System.ComponentModel.IContainer components;

		//<!--Konstruktor-->
		public CtrlPlugInMessageLogger()
		{

			// Der Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();

			// Must be set before LoadConfig, which uses it as the configuration section name;
			// UpdateMessageLoggerStart also builds its plugin address from it.
			pagename = "messagelogger";

			// InitializeComponent leaves the menu's ResourceControl null; it is set to this
			// control only after the menu is attached to the list.
			this.list.ContextMenu = this.contextMenu1;
			this.contextMenu1.ResourceControl = this;
            
			// The order matters. LoadConfig fills menuItemsColored from configuration,
			// RefreshMenuMarkLine places those items in the submenu, and SaveMarkLines publishes
			// them to the data manager, where RefreshMarkLines reads them back on every
			// RefreshList. Any mark lines the data manager already held are overwritten here with
			// the configured ones.
			LoadConfig();
			RefreshMenuMarkLine(menuItemMarkLines);//Menu der Markzeilen aktualisieren
			SaveMarkLines();

			// A language change only relocalizes the column captions; the row contents keep their
			// text until the next rebuild.
			MultiLanguageManager.Instance.languageChanged += new EventHandler(OnLanguageChanged);
		}

		/// <summary>
		/// One colored entry of the Mark lines submenu, together with its rule: an entry row is
		/// painted lineColor when its attribute for columnIndex has exactly the text testValue.
		/// Inactive items keep their color and still appear in the menu, but they match nothing.
		/// </summary>
		protected class MenuItemColored : MLMenuItem
		{
			public Color lineColor;
			public string testValue;
			public int columnIndex;
			public bool isActive = false;

			/// <summary>
			/// isActive becomes true only when the column parses to a non-negative integer and both
			/// strings are non-null. For test value "Error" and column "3", columnIndex is 3 and
			/// the item is active. A null or non-numeric column throws inside the try, leaving
			/// columnIndex 0 and isActive false.
			/// </summary>
			public MenuItemColored(string lineColor,string testValue,string columnIndex)
			{
				this.lineColor=ColorConvert.TransformToColor(lineColor);
				this.testValue=testValue;
				try
				{
					this.columnIndex = int.Parse(columnIndex);
					if (lineColor!=null && testValue!=null && this.columnIndex>=0) isActive = true;
				}
				catch (Exception){}
			}
		}

		/// <summary>
		/// Designer layout: the ten list columns and the context menu, whose Index values fix the
		/// menu order. The help entry and its separator start hidden; contextMenu1_Popup shows
		/// them.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.colMessageLogger = new System.Windows.Forms.ColumnHeader();
			this.colNo = new System.Windows.Forms.ColumnHeader();
			this.colTimestamp = new System.Windows.Forms.ColumnHeader();
			this.colType = new System.Windows.Forms.ColumnHeader();
			this.colObject = new System.Windows.Forms.ColumnHeader();
			this.colInstance = new System.Windows.Forms.ColumnHeader();
			this.colDiagCode = new System.Windows.Forms.ColumnHeader();
			this.colExtDiagnosis = new System.Windows.Forms.ColumnHeader();
			this.colMessage = new System.Windows.Forms.ColumnHeader();
			this.colComment = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.list = new Evberen.Controls.Elements.TreeListView.TreeListView();
			this.contextMenu1 = new Evberen.Controls.Elements.Menu.MLContextMenu();
			this.menuItemHelpDiagnosisCode = new Evberen.Controls.Elements.Menu.MLMenuItem();
			this.menuItemEditComment = new Evberen.Controls.Elements.Menu.MLMenuItem();
			this.menuItemSep_0 = new Evberen.Controls.Elements.Menu.MLMenuItem();
			this.menuItemUpdateMLfromController = new Evberen.Controls.Elements.Menu.MLMenuItem();
			this.menuItem3 = new Evberen.Controls.Elements.Menu.MLMenuItem();
			this.menuItemLoadFromFile = new Evberen.Controls.Elements.Menu.MLMenuItem();
			this.menuItemSaveMLtoFile = new Evberen.Controls.Elements.Menu.MLMenuItem();
			this.menuItem1 = new Evberen.Controls.Elements.Menu.MLMenuItem();
			this.menuItemRemoveFromList = new Evberen.Controls.Elements.Menu.MLMenuItem();
			this.menuItemSep_1 = new Evberen.Controls.Elements.Menu.MLMenuItem();
			this.menuItemMarkLines = new Evberen.Controls.Elements.Menu.MLMenuItem();
			this.subMenuItemColoredSep_0 = new Evberen.Controls.Elements.Menu.MLMenuItem();
			this.subMenuItemColoredUnselectThis = new Evberen.Controls.Elements.Menu.MLMenuItem();
			this.subMenuItemColoredUnselectAll = new Evberen.Controls.Elements.Menu.MLMenuItem();
			this.menuItemSep_2 = new Evberen.Controls.Elements.Menu.MLMenuItem();
			this.menuItemExpandCollapse = new Evberen.Controls.Elements.Menu.MLMenuItem();
			this.menuItemHelpSeparator = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// colMessageLogger
			// 
			this.colMessageLogger.Text = "MessageLogger";
			this.colMessageLogger.Width = 100;
			// 
			// colNo
			// 
			this.colNo.Text = "No.";
			this.colNo.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.colNo.Width = 40;
			// 
			// colTimestamp
			// 
			this.colTimestamp.Text = "Timestamp";
			this.colTimestamp.Width = 160;
			// 
			// colType
			// 
			this.colType.Text = "Type";
			// 
			// colObject
			// 
			this.colObject.Text = "Object";
			// 
			// colInstance
			// 
			this.colInstance.Text = "Instance";
			// 
			// colDiagCode
			// 
			this.colDiagCode.Text = "Diag. code";
			this.colDiagCode.Width = 100;
			// 
			// colExtDiagnosis
			// 
			this.colExtDiagnosis.Text = "Ext. diagnose";
			this.colExtDiagnosis.Width = 100;
			// 
			// colMessage
			// 
			this.colMessage.Text = "Message";
			this.colMessage.Width = 160;
			// 
			// colComment
			// 
			this.colComment.Text = "Comment";
			this.colComment.Width = 200;
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// list
			// 
			this.list.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
			this.list.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.colMessageLogger,
        this.colNo,
        this.colTimestamp,
        this.colType,
        this.colObject,
        this.colInstance,
        this.colDiagCode,
        this.colExtDiagnosis,
        this.colMessage,
        this.colComment});
			this.list.Location = new System.Drawing.Point(8, 8);
			this.list.MultiSelect = false;
			this.list.Name = "list";
			this.list.Size = new System.Drawing.Size(608, 384);
			this.list.SmallImageList = this.imageList1;
			this.list.Sorting = System.Windows.Forms.SortOrder.None;
			this.list.TabIndex = 0;
			this.list.BeforeLabelEdit += new Evberen.Controls.Elements.TreeListView.TreeListViewBeforeLabelEditEventHandler(this.OnBeforeLabelEdit);
			this.list.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
			this.list.AfterLabelEdit += new Evberen.Controls.Elements.TreeListView.TreeListViewLabelEditEventHandler(this.OnAfterLabelEdit);
			this.list.Click += new System.EventHandler(this.OnListClick);
			this.list.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
        this.menuItemHelpDiagnosisCode,
        this.menuItemHelpSeparator,
        this.menuItemEditComment,
        this.menuItemSep_0,
        this.menuItemUpdateMLfromController,
        this.menuItem3,
        this.menuItemLoadFromFile,
        this.menuItemSaveMLtoFile,
        this.menuItem1,
        this.menuItemRemoveFromList,
        this.menuItemSep_1,
        this.menuItemMarkLines,
        this.menuItemSep_2,
        this.menuItemExpandCollapse});
			this.contextMenu1.ResourceControl = null;
			this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
			// 
			// menuItemHelpDiagnosisCode
			// 
			this.menuItemHelpDiagnosisCode.Index = 0;
			this.menuItemHelpDiagnosisCode.Name = "menuItemHelpDiagnosisCode";
			this.menuItemHelpDiagnosisCode.Url = "contextMenu1.menuItemHelpDiagnosisCode";
			this.menuItemHelpDiagnosisCode.Text = "Help";
			this.menuItemHelpDiagnosisCode.Visible = false;
			this.menuItemHelpDiagnosisCode.Click += new System.EventHandler(this.menuItemHelpDiagnosisCode_Click);
			// 
			// menuItemEditComment
			// 
			this.menuItemEditComment.Index = 2;
			this.menuItemEditComment.Name = "menuItemEditComment";
			this.menuItemEditComment.Url = "contextMenu1.menuItemEditComment";
			this.menuItemEditComment.Text = "Edit Comment";
			this.menuItemEditComment.Click += new System.EventHandler(this.menuItemEditComment_Click);
			// 
			// menuItemSep_0
			// 
			this.menuItemSep_0.Index = 3;
			this.menuItemSep_0.Name = "Unnamed";
			this.menuItemSep_0.Text = "-";
			// 
			// menuItemUpdateMLfromController
			// 
			this.menuItemUpdateMLfromController.Index = 4;
			this.menuItemUpdateMLfromController.Name = "menuItemUpdateMLfromController";
			this.menuItemUpdateMLfromController.Url = "contextMenu1.menuItemUpdateMLfromController";
			this.menuItemUpdateMLfromController.Text = "Update messagelogger from controller";
			this.menuItemUpdateMLfromController.Click += new System.EventHandler(this.menuItemUpdateMLfromController_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 5;
			this.menuItem3.Name = "Unnamed";
			this.menuItem3.Text = "-";
			// 
			// menuItemLoadFromFile
			// 
			this.menuItemLoadFromFile.Index = 6;
			this.menuItemLoadFromFile.Name = "menuItemLoadFromFile";
			this.menuItemLoadFromFile.Url = "contextMenu1.menuItemLoadFromFile";
			this.menuItemLoadFromFile.Text = "Load messagelogger from file";
			this.menuItemLoadFromFile.Click += new System.EventHandler(this.menuItemLoadFromFile_Click);
			// 
			// menuItemSaveMLtoFile
			// 
			this.menuItemSaveMLtoFile.Index = 7;
			this.menuItemSaveMLtoFile.Name = "menuItemSaveMLtoFile";
			this.menuItemSaveMLtoFile.Url = "contextMenu1.menuItemSaveMLtoFile";
			this.menuItemSaveMLtoFile.Text = "Save selected messagelogger to file";
			this.menuItemSaveMLtoFile.Click += new System.EventHandler(this.menuItemSaveMLtoFile_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 8;
			this.menuItem1.Name = "Unnamed";
			this.menuItem1.Text = "-";
			// 
			// menuItemRemoveFromList
			// 
			this.menuItemRemoveFromList.Index = 9;
			this.menuItemRemoveFromList.Name = "menuItemRemoveFromList";
			this.menuItemRemoveFromList.Url = "contextMenu1.menuItemRemoveFromList";
			this.menuItemRemoveFromList.Text = "Remove messagelogger from list";
			this.menuItemRemoveFromList.Click += new System.EventHandler(this.menuItemRemoveFromList_Click);
			// 
			// menuItemSep_1
			// 
			this.menuItemSep_1.Index = 10;
			this.menuItemSep_1.Name = "Unnamed";
			this.menuItemSep_1.Text = "-";
			// 
			// menuItemMarkLines
			// 
			this.menuItemMarkLines.Index = 11;
			this.menuItemMarkLines.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
        this.subMenuItemColoredSep_0,
        this.subMenuItemColoredUnselectThis,
        this.subMenuItemColoredUnselectAll});
			this.menuItemMarkLines.Name = "menuItemMarkLines";
			this.menuItemMarkLines.Url = "contextMenu1.menuItemMarkLines";
			this.menuItemMarkLines.Text = "Mark lines";
			// 
			// subMenuItemColoredSep_0
			// 
			this.subMenuItemColoredSep_0.Index = 0;
			this.subMenuItemColoredSep_0.Name = "Unnamed";
			this.subMenuItemColoredSep_0.Text = "-";
			// 
			// subMenuItemColoredUnselectThis
			// 
			this.subMenuItemColoredUnselectThis.Index = 1;
			this.subMenuItemColoredUnselectThis.Name = "subMenuItemColoredUnselectThis";
			this.subMenuItemColoredUnselectThis.Url = "contextMenu1.menuItemMarkLines.subMenuItemColoredUnselectThis";
			this.subMenuItemColoredUnselectThis.Text = "unselect this";
			this.subMenuItemColoredUnselectThis.Click += new System.EventHandler(this.subMenuItemColoredUnselectThis_Click);
			// 
			// subMenuItemColoredUnselectAll
			// 
			this.subMenuItemColoredUnselectAll.Index = 2;
			this.subMenuItemColoredUnselectAll.Name = "subMenuItemColoredUnselectAll";
			this.subMenuItemColoredUnselectAll.Url = "contextMenu1.menuItemMarkLines.subMenuItemColoredUnselectAll";
			this.subMenuItemColoredUnselectAll.Text = "unselect all";
			this.subMenuItemColoredUnselectAll.Click += new System.EventHandler(this.subMenuItemColoredUnselectAll_Click);
			// 
			// menuItemSep_2
			// 
			this.menuItemSep_2.Index = 12;
			this.menuItemSep_2.Name = "Unnamed";
			this.menuItemSep_2.Text = "-";
			// 
			// menuItemExpandCollapse
			// 
			this.menuItemExpandCollapse.Index = 13;
			this.menuItemExpandCollapse.Name = "menuItemExpandCollapse";
			this.menuItemExpandCollapse.Url = "contextMenu1.menuItemExpandCollapse";
			this.menuItemExpandCollapse.Text = "Expand/Collapse All";
			this.menuItemExpandCollapse.Click += new System.EventHandler(this.menuItemCollapse_Click);
			// 
			// menuItemHelpSeparator
			// 
			this.menuItemHelpSeparator.Index = 1;
			this.menuItemHelpSeparator.Text = "-";
			this.menuItemHelpSeparator.Visible = false;
			// 
			// CtrlPlugInMessageLogger
			// 
			this.Controls.Add(this.list);
			this.Name = "CtrlPlugInMessageLogger";
			this.Size = new System.Drawing.Size(624, 400);
			this.ResumeLayout(false);

		}

		public override void ShowPageEvent(Hashtable parameters, bool isTop)
		{
		}

		//<!--refrehlt auf die Daten des Controllers-->
		public override System.Collections.ArrayList GetDataIds()
		{
			// The single data id this page asks for; DataChanged rebuilds the page from that data.
			System.Collections.ArrayList ids = new System.Collections.ArrayList();
			ids.Add("pdinfo/data/controller/messageloggers");
			return ids;
		}

		//<!--event wird nach abholung neuer daten aufgerufen-->
		public override void DataChanged()
		{
			// Column captions are refreshed before the rows; RefreshList then also reloads the
			// mark lines before building the rows.
			RefreshColumns();//Spaltenköpfe aktualisieren
			RefreshList();//Liste aktualisieren
		}

		private void LoadConfig()
		{
			// If the section is missing, GetConfig returns null, and the indexing on the next line
			// throws out of the constructor.
			configTable = (IDictionary)ConfigurationSettings.GetConfig(pagename);
			listColorHeader = ColorConvert.TransformToColor((string)configTable["list_color_header"]);
			listColorAlternate = ColorConvert.TransformToColor((string)configTable["list_color_alternate"]);
			listColorControllerstart = ColorConvert.TransformToColor((string)configTable["list_color_controllerstart"]);

			// Mark lines are read as numbered key triples, starting at 0 and counting up. The
			// first missing marklinecolor_ key ends the list, so with keys _0, _1 and _3 only two
			// lines are loaded. A missing column or test text only makes that line inactive.
			int i = 0;
			string configColor = (string)configTable["marklinecolor_"+i];
			while (configColor != null) 
			{
					string configCol = (string)configTable["marklinecolindex_"+i];
					string configTestText = (string)configTable["marklinetesttext_"+i];
          menuItemsColored.Add(new MenuItemColored(configColor, configTestText, configCol));

					i++;
					configColor = (string)configTable["marklinecolor_"+i];
			}
		}

    //<!--Aktualisiert die Markzeilen-->
    private void RefreshMenuMarkLine(MenuItem parentMenu)
    {
      // Removing the previous colored items first, together with their handlers, keeps repeated
      // refreshes from stacking duplicate items and event subscriptions.
      RemoveMenuMarkLineSubItems(parentMenu);//Verfügbare Einträge löschen
      // The loop walks backwards and inserts each item at position 0, so the colored items end up
      // in list order ahead of the separator and the two unselect entries. Index is set to the
      // list position so that a click can be mapped back to menuItemsColored.
      for(int i=menuItemsColored.Count-1; i>=0; i--)
      {
        MenuItemColored item = (MenuItemColored)menuItemsColored[i];
        item.Index = i;
        item.OwnerDraw = true;
        item.Text = "";
        item.DrawItem += new DrawItemEventHandler(OnDrawMenuItemColored);
        item.Click += new EventHandler(OnClickMenuItemColored);
        item.MeasureItem += new MeasureItemEventHandler(OnMeasureMenuItemColored);
        parentMenu.MenuItems.Add(0, item);
      }
    }

    //<!--Entfernt die farbigen Markzeilen aus dem Menu-->
    private void RemoveMenuMarkLineSubItems(MenuItem parentMenu)
    {
      // The loop runs backwards so that RemoveAt does not shift items still to be visited; the
      // exact type test leaves the separator and the unselect entries in place.
      for(int i=parentMenu.MenuItems.Count-1; i>=0; i--)
      {
        MenuItem item = parentMenu.MenuItems[i];
        if (item.GetType() == typeof(MenuItemColored))
        {
          item.DrawItem -= new DrawItemEventHandler(OnDrawMenuItemColored);
          item.Click -= new EventHandler(OnClickMenuItemColored);
          item.MeasureItem -= new MeasureItemEventHandler(OnMeasureMenuItemColored);
          parentMenu.MenuItems.RemoveAt(i);
        }
      }
    }

    //Gibt benutzte Ressourcen frei
    protected override void Dispose(bool disposing)
    {
      if(disposing)
      {
        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }

		/// <summary>
		/// Serializes the mark lines as a marklines element with one markline child per item. Each
		/// child always carries color; only active items also get testtext and colindex. An
		/// inactive item therefore comes back from RefreshMarkLines without a column, which keeps
		/// it inactive.
		/// </summary>
		private void SaveMarkLines()
		{
			XmlDocument d = new XmlDocument();
			XmlNode node = d.CreateElement("marklines");
			d.AppendChild(node);
			for(int i=0; i<menuItemsColored.Count; i++)
			{
				MenuItemColored item = (MenuItemColored)menuItemsColored[i];
				XmlNode subNode = d.CreateElement("markline");
				XmlAttribute attrib = d.CreateAttribute("color");
				Color c  = item.lineColor;
				attrib.InnerText = ColorConvert.TransformToHtml(c);
				subNode.Attributes.Append(attrib);
				if (item.isActive) 
				{
					attrib = d.CreateAttribute("testtext");
					string testText  = item.testValue;
					attrib.InnerText = testText;
					subNode.Attributes.Append(attrib);

					attrib = d.CreateAttribute("colindex");
					int i2  = item.columnIndex;
					attrib.InnerText = i2.ToString();
					subNode.Attributes.Append(attrib);
				}
				node.AppendChild(subNode);
			}

			// Stores the document in the shared data manager. RefreshMarkLines reads it back on
			// the next list rebuild, so this call must come before RefreshList whenever the mark
			// lines change.
			PDInfoManager.Manager.Instance.Data.SetMessageLoggerMarkLines(d.DocumentElement);
		}

    //<!--Markzeilen auffrischen-->
    private void RefreshMarkLines()
    {
			// With nothing stored in the data manager, the current items are kept unchanged.
			XmlNode markLines = PDInfoManager.Manager.Instance.Data.GetMessageLoggerMarkLines();
			if (markLines == null) return;

      // Removes index 0 once for each item, which empties the list; new MenuItemColored objects
      // are then built from the stored XML.
      for(int i=menuItemsColored.Count-1; i>=0; i--)
      {
        menuItemsColored.RemoveAt(0);
      }

			// A failure while reading stops the rebuild and keeps only the items added so far.
			try 
			{
				XmlNodeList nodes = markLines.SelectNodes("markline");				
				foreach(XmlNode node in nodes) 
				{	
					string col = XmlHelper.GetAttribute(node,"color",null);
					string colindex = XmlHelper.GetAttribute(node,"colindex",null);
					string testxt = XmlHelper.GetAttribute(node,"testtext",null);
          // Uses the same constructor as the configuration path, so a markline without colindex
          // yields an inactive item.
          menuItemsColored.Add(new MenuItemColored(col, testxt, colindex));
				}
			}
			catch (Exception) {}

    }

	private void RefreshColumns()
	{
		// Captions come from the resource keys messageloggercolumn_0 upward, indexed by column
		// position.
		for (int i=0; i< list.Columns.Count; i++) 
		{
			string text = MultiLanguageManager.Instance.GetResourceString(this.GetType(),"messageloggercolumn_"+i);
			list.Columns[i].Text = text;
		}
	}

		//<!--Aktualisiert die angezeigten MA-Daten-->
		private void RefreshList()
		{
            // Built from the row selected at the last list click, before the items are cleared.
            // With no such row the bookmark is invalid and nothing is reselected.
            lastSelectedBookmark = new Bookmark(this.lastSelectedItem);

			// Mark lines are reloaded before the rows are built because AddMessageLogger colors
			// each entry from menuItemsColored.
			RefreshMarkLines();
			RefreshMenuMarkLine(menuItemMarkLines);//Menu der Markzeilen aktualisieren
			Cursor prevCursor = this.Cursor;
			this.Cursor = Cursors.WaitCursor;
			try
			{
				try 
				{
					xmlDoc = PDInfoManager.Manager.Instance.Data.GetMessageLoggers();
					if(list.Items.Count > 0)
						list.Items.Clear();
					XmlNode root = xmlDoc.DocumentElement;
					TreeListViewItem t;

					TreeListViewItem all = new TreeListViewItem("Messageloggers",0);
					XmlNodeList nodes = root.SelectNodes("messagelogger");
					// Headers are numbered from 1 in document order. This number in column 1 is
					// what Bookmark, the tooltip and the printed header use to identify a logger.
					int i = 1;
					foreach(XmlNode nodeMessageLogger in nodes) 
					{	
						t = GetMessageLoggerHeaderItem(nodeMessageLogger);
						t.SubItems[0].Text = "Logger";
						t.SubItems[COL_NR].Text = i.ToString();
						list.Items.Add(t);
						AddMessageLogger(nodeMessageLogger, t);
						i++;
					}

				} catch(NullReferenceException) {
					//<!--Fehlerbehandlung-->
				} catch(InvalidOperationException) {
					//<!--Fehlerbehandlung-->
				}
				catch (Exception e)
				{
					// Only exceptions other than NullReferenceException and
					// InvalidOperationException reach the error log; those two are dropped
					// silently and leave the list as far as it was built.
					ErrorLog.WriteError(e);
				}
			}
			finally
			{	
				// After an update, load or remove, the tree is collapsed and collapse is reset to
				// false, so the next Expand/Collapse click expands. Otherwise the bookmarked row
				// is searched for among the new items and reselected, and any failure there is
				// ignored.
				if (collapseListIsRequired) 
				{
					collapseListIsRequired = false;
					list.CollapseAll();
					collapse = false;
				} 
				else
				{
					try
					{
						EnsureVisible(lastSelectedBookmark.FindItem(list.Items),true);
					}
					catch (Exception){}
				}
				
				this.Cursor = prevCursor;
			}
		}

		private void AddMessageLogger(XmlNode messageLogger, TreeListViewItem parent)
		{
			XmlNodeList entries = messageLogger.SelectNodes("entries/entry");
			if (entries == null) return;
			
			int j=0;
			// Entries are added from last to first, and j counts the rows added. The last entry in
			// the document therefore gets the window color, the one before it the alternate color,
			// and so on.
			for(int i=entries.Count-1; i>=0; i--) 
			{	
				XmlNode node = entries[i];
				Color c = (j++)%2==0?SystemColors.Window:listColorAlternate;
				
				/* Color Logic */
				bool foundColor = false;

				// The attribute at position attr is compared with mark lines whose columnIndex is
				// attr+1, since column 0 is the tree column. This pairing holds only while the
				// entry's attributes appear in column order. The first active mark line that
				// matches overrides the alternating color. Example: a line with columnIndex 3 and
				// test value "Error" colors an entry whose third attribute has the text "Error".
				for (int attr=0; attr < node.Attributes.Count && !foundColor; attr++)
				{
					string testValue = node.Attributes[attr].InnerText;
					for (int m = 0; m < menuItemsColored.Count && !foundColor; m++) 
					{
						MenuItemColored item = (MenuItemColored)menuItemsColored[m];
						if (item.isActive)
						{
							if (item.columnIndex == attr+1 && item.testValue == testValue) 
							{
								c = item.lineColor;
								foundColor = true;
							}
						}
					}
				} 

        // An entry that cannot be turned into a row is logged and skipped; the remaining entries
        // of the logger are still added.
        try
        {
          TreeListViewItem t = GetEntryItem(node, c);
          parent.Items.Add(t);
        }
        catch (Exception e)
        {
          ErrorLog.WriteError(e);
        }
      }
    }

		/// <summary>
		/// Reads the attributes No, Timestamp, Type, Object, Instance, Code, Message1 and Message2
		/// into columns 1 to 8, then adds an empty comment cell at COL_COMMENT. If any of these
		/// attributes is missing, the call throws and AddMessageLogger catches it. Comment and
		/// MarkupLine are optional; MarkupLine sets the checkbox and must parse as a Boolean.
		/// </summary>
		private TreeListViewItem GetEntryItem(XmlNode node, Color color)
		{
			TreeListViewItem item = new TreeListViewItem("");
			// Entry rows keep the raw timestamp text as Tag. When a logger's ticks are needed,
			// GetHeader walks up and the header's Tag is parsed instead.
			item.Tag = node.Attributes["Timestamp"].InnerText;
			item.EnsureVisible();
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
			if (comment!= null)
				item.SubItems[9].Text = comment.InnerText;

			XmlNode markupLineNode = node.Attributes["MarkupLine"];
			if (markupLineNode != null) item.Checked = bool.Parse(markupLineNode.InnerText);
			else item.Checked = false;

			for (int i=0; i<COUNT_COLS; i++)
				item.SubItems[i].BackColor = color;

			return item;
		}

		
		/// <summary>
		/// The header timestamp is a tick count; non-numeric text or a value outside DateTime's
		/// range throws.
		/// </summary>
		protected static string GetFormattedTimestamp(string timestamp)
		{
            long ticks = long.Parse(timestamp);
            DateTime dateTime = new DateTime(ticks);
            return dateTime.ToString(TIMESTAMP_FORMAT);
		}

		//<!--Item der Monitoring Logger-->
		private TreeListViewItem GetMessageLoggerHeaderItem(XmlNode node)
		{
			// Headers store the raw timestamp attribute in Tag, which
			// getSelectedMessageloggerTimestamp, the comment handlers and PreparePrint parse as
			// ticks. Column 2 shows the formatted value, and column 1 is left empty here for
			// RefreshList to fill with the logger number.
			Color color = listColorHeader;

			TreeListViewItem t = new TreeListViewItem("",1);
			t.BackColor = color;

			string timestamp = node.Attributes["timestamp"].InnerText;
			t.Tag = timestamp;
			t.SubItems.Add("");
			t.SubItems.Add(GetFormattedTimestamp(timestamp));
			// Pads the row with empty cells so that column COL_COMMENT (9) exists before the
			// comment is assigned.
			for (int i=2; i<COUNT_COLS; i++)
				t.SubItems.Add("");

			XmlNode comment = node.Attributes["Comment"];
			if (comment != null)
				t.SubItems[9].Text = (string)comment.InnerText;

			XmlNode markupLineNode = node.Attributes["MarkupLine"];
			if (markupLineNode != null) t.Checked = bool.Parse(markupLineNode.InnerText);
			else t.Checked = false;

			for (int i=0; i<COUNT_COLS; i++)
				t.SubItems[i].BackColor = color;

			return t;
		}

		/// <summary>
		/// Records the clicked row for the next Bookmark; with no selection it is cleared, so no
		/// row is restored.
		/// </summary>
		private void SaveLastSelectedItem()
		{
			if (this.list.SelectedItems.Count > 0)
				this.lastSelectedItem = this.list.SelectedItems[0];
			else
				this.lastSelectedItem = null;
		}

		//<!--Listansicht aufklappen, zuklappen-->
		private void CollapseExpandList()
		{
			// With an empty list nothing is toggled and the collapse flag stays unchanged.
			if (this.list.ItemsCount == 0) return;
			if (collapse)
			{
				// Before collapsing, the current selection is bookmarked so that a later expand
				// can reselect it.
				SelectedTreeListViewItemCollection selectedItems = this.list.SelectedItems;
				if (selectedItems.Count > 0)
					this.lastSelectedItem = selectedItems[0];

				lastSelectedBookmark = new Bookmark(this.lastSelectedItem);
				this.list.CollapseAll();
			}
			else
			{
				this.list.ExpandAll();
				try 
				{
					EnsureVisible(lastSelectedBookmark.FindItem(list.Items),true);
				}
				catch (Exception){}
			}
			collapse = !collapse;
		}

		private void UpdateMessageLoggerStart()
		{
            // Starts the UpdateMessagelogger command, with this page's plugin path as both address
            // arguments.
            GUIComManager.Instance.DoCommunication(ExecuteCom.UpdateMessagelogger,
                "plugin/" + pagename, "plugin/" + pagename);
		}

		/// <summary>
		/// Returns the tick count of the logger containing the selected row, whether a header or an
		/// entry is selected. Returns -1 when nothing is selected or the header Tag does not parse.
		/// </summary>
		private long getSelectedMessageloggerTimestamp()
		{
			//Ausgewählte Zeile ermitteln
			try 
			{
				TreeListViewItem selectedItem = list.SelectedItems[0];
                TreeListViewItem item = GetHeader(selectedItem);
                return long.Parse((string)item.Tag);
			}
			catch (Exception)
			{		
			}
			return -1;
		}

        /// <summary>
        /// Walks up to the top-level row; for a header it returns the header itself, which lets the
        /// comment handlers tell headers from entries.
        /// </summary>
        private TreeListViewItem GetHeader(TreeListViewItem item)
        {
            while (item.Parent != null)
                item = item.Parent;

            return item;
        }

		//<!--Makiert die geklickte Zeile-->
		private void EnsureVisible(TreeListViewItem item, bool select)
		{
			// A null item comes from a bookmark that matched nothing, and it is ignored. Each
			// ancestor is made visible first so that nested rows can be revealed.
			if (item == null) return;
			TreeListViewItem[] items = item.ParentsInHierarch;
			foreach (TreeListViewItem item2 in items)
			{
				item2.EnsureVisible();
			}
			item.Selected = select;
			item.EnsureVisible();
		}

		//<!--Konstruktor-Load-->
		private void CtrlPlugInMessageLogger_Load(object sender, System.EventArgs e)
		{
		}

		//<!--End Private Functions-->

		// (Control)-Events

		private void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try 
			{
				int col;
				TreeListViewItem item;
				// Hit-tests the cell under the pointer. Entry rows get a bracketed prefix with the
				// parent's path, the logger number and the entry number, followed by the cell
				// text; headers show only the cell text. Any failure clears the tooltip.
				col = list.GetSubItemAt(e.X, e.Y, out item);
				if (item != null) 
				{
					string text = item.SubItems[col].Text;
					string tip = "";
					if (item.Parent != null) 
					{
						tip = tip + "[" + item.Parent.FullPath + " " + 
							item.Parent.SubItems[1].Text + "/" +
							item.SubItems[1].Text + "] ";
					}
					tip = tip + text;
					toolTip1.SetToolTip(list, tip);
				}
				else
				{
					toolTip1.SetToolTip(list, null);
				}
			}
			catch (Exception){
				toolTip1.SetToolTip(list, null);
			}
		}

		private void OnBeforeLabelEdit(object sender, Evberen.Controls.Elements.TreeListView.TreeListViewBeforeLabelEditEventArgs e)
		{
			// Only the comment column can be edited in place; an edit in any other column is
			// cancelled.
			if (e.ColumnIndex != COL_COMMENT) e.Cancel = true;
		}

		private void OnAfterLabelEdit(object sender, Evberen.Controls.Elements.TreeListView.TreeListViewLabelEditEventArgs e)
		{
			try 
			{
				string comment = e.Label;
				SelectedTreeListViewItemCollection items = this.list.SelectedItems;
				TreeListViewItem item = items[0];
				// A non-empty comment checks the row; an empty comment leaves the checkbox as it
				// is.
				if (comment != "")
					item.Checked = true;
				TreeListViewItem entry = GetHeader(item);
				// The header's Tag holds the logger's tick count, which together with the number
				// identifies the row in SetMessageLoggerComment. Any failure, such as no selected
				// row, is ignored and the comment is not stored.
				long ticks = long.Parse(((ListViewItem)entry).Tag.ToString());
				// For a header, column 1 holds the logger number rather than an entry number,
				// so -1 is passed for headers, as in menuItemEditComment.
				int number = int.Parse(item.SubItems[COL_NR].Text);
				if (entry == item) number = -1;
				PDInfoManager.Manager.Instance.Data.SetMessageLoggerComment(ticks, number, comment, item.Checked);
			}		
			catch (Exception){}
		}

		private void cmdLoad_Click(object sender, System.EventArgs e)
		{
			UpdateMessageLoggerStart();
		}

		private void menuItemCollapse_Click(object sender, System.EventArgs e)
		{
			CollapseExpandList();
		}

		private void menuItemUpdateMLfromController_Click(object sender, System.EventArgs e)
		{
			// The collapse is requested before the update starts, so the rebuild that follows the
			// new data collapses the tree.
			collapseListIsRequired = true;
			UpdateMessageLoggerStart();
		}

		private void menuItemSaveMLtoFile_Click(object sender, System.EventArgs e)
		{
			try 
			{
				// -1 means no logger could be resolved from the selection, so the user is asked to
				// select one and no file dialog opens.
				long ticks = getSelectedMessageloggerTimestamp();
				if (ticks == -1) 
				{
					string msgSelectMessagelogger = MultiLanguageManager.Instance.GetResourceString(this,"msg_SelectMessageLogger");
					EvberenMessageBox.Show(this,msgSelectMessagelogger,MultiLanguageManager.Instance.GetResourceString(this,"displayname"));
				}
				else
				{
					PDIFileDialog fd = new PDIFileDialog();
					fd.Filter = fd.FilterMessageLogerFiles;
                    if(fd.ShowSaveFileDialog(this) == DialogResult.OK)
					{
						PDInfoManager.Manager.Instance.SaveMessageLogger(ticks,fd.FileName);
					}
				}
			} 
			catch (Exception) 
			{
			}
			
		}

		private void menuItemLoadFromFile_Click(object sender, System.EventArgs e)
		{
			try 
			{
				PDIFileDialog fd = new PDIFileDialog();
				fd.Filter = fd.FilterMessageLogerFiles;
                if(fd.ShowOpenFileDialog(this) == DialogResult.OK)
				{
					// Set before loading so that the rebuild after the load collapses the tree; a
					// failure to load is logged.
					collapseListIsRequired = true;
					PDInfoManager.Manager.Instance.LoadMessageLogger(fd.FileName);
				}
			} 
			catch (Exception ex) 
			{
				ErrorLog.WriteError(ex);
			}
		}

		/// <summary>
		/// Opens the comment dialog prefilled with the current comment. On OK the cell is updated
		/// directly, and the comment is stored through the data manager with the header's ticks and
		/// the number from column 1, or -1 for a header row.
		/// </summary>
		private void menuItemEditComment_Click(object sender, System.EventArgs e)
		{
			try 
			{
				SelectedTreeListViewItemCollection items = this.list.SelectedItems;
				TreeListViewItem item = items[0];
				string comment = item.SubItems[COL_COMMENT].Text;
				FrmComment frmComment = new FrmComment(comment);
				frmComment.ShowDialog(this);
				if (frmComment.DialogResult == DialogResult.OK)
				{
					comment = frmComment.Content;
					item.SubItems[COL_COMMENT].Text = comment;
					if (comment != "")
							item.Checked = true;
					TreeListViewItem entry = GetHeader(item);
					long ticks = long.Parse(((ListViewItem)entry).Tag.ToString());
					int number = int.Parse(item.SubItems[COL_NR].Text);
					if (entry == item) number = -1;
					PDInfoManager.Manager.Instance.Data.SetMessageLoggerComment(ticks, number, comment, item.Checked);
				}
			}			
			catch (Exception){}
		}

		private void menuItemRemoveFromList_Click(object sender, System.EventArgs e)
		{
			try 
			{
				long ticks = getSelectedMessageloggerTimestamp();
				if (ticks == -1) 
				{
					string msgSelectMessagelogger = MultiLanguageManager.Instance.GetResourceString(this.GetType(),"msg_SelectMessageLogger");
					EvberenMessageBox.Show(this,msgSelectMessagelogger,MultiLanguageManager.Instance.GetResourceString(this,"displayname"));
				}
				else
				{
					// The collapse is requested before removal, so the rebuild that follows shows
					// the remaining loggers collapsed.
					collapseListIsRequired = true;
					PDInfoManager.Manager.Instance.Data.RemoveMessageLogger(ticks);
				}
			} 
			catch (Exception) 
			{
			}
		}

		//<!--MenuItem Funktionen-->
		//<!--Zeilengröße berechnen-->
		private void OnMeasureMenuItemColored(object sender, MeasureItemEventArgs e)
		{
			// Fixed size of each colored submenu row: 200 by 17 pixels.
			e.ItemHeight = 17;
			e.ItemWidth  = 200;
		}

		//<!--Gefärbte Zeilen zeichnen-->
		private void OnDrawMenuItemColored(object sender, DrawItemEventArgs e)
		{
			// Paints a colored menu item in three steps: a background fill inset by 1 pixel, then
			// a color swatch inset by 3 pixels and 10 pixels wide, then, for active items only,
			// the text "column caption=test value" 15 pixels from the left. The caption is read
			// from the list's current column header, so it follows the language.
			Font font = this.list.Font;
			try 
			{
				MenuItemColored item = (MenuItemColored)sender;
				SolidBrush textBrush    = new SolidBrush(SystemColors.MenuText);
				SolidBrush textureBrush = new SolidBrush(SystemColors.Menu);
				SolidBrush colorBrush   = new SolidBrush(item.lineColor);
				using(SolidBrush disposeTextBrush    = textBrush,
								 disposeTextureBrush = textureBrush,
								 disposeColorBrush   = colorBrush)
				{
					// For any state other than exactly Selected or NoAccelerator, the text and
					// background switch to the highlight colors.
					if (e.State != DrawItemState.Selected && e.State != DrawItemState.NoAccelerator) 
					{
					
						textBrush.Dispose();
						textureBrush.Dispose();
						textBrush    = new SolidBrush(SystemColors.HighlightText);
						textureBrush = new SolidBrush(SystemColors.Highlight);
					}

					// Hintergrundfarbe färben
					Rectangle rect =  e.Bounds;
					rect.X+=1;
					rect.Y+=1;
					rect.Height -= 1;
					rect.Width -= 1;
					e.Graphics.FillRectangle(textureBrush, rect);

					// Beispielfarblinie zeichnen
					rect = e.Bounds;
					rect.X+=3;
					rect.Y+=3;
					rect.Height -= 6;
					rect.Width = COUNT_COLS;
					e.Graphics.FillRectangle(colorBrush, rect);

					// Text in die Zeile schreiben
					if (item.isActive) 
					{
						// A columnIndex outside the list's columns throws here; the catch then
						// skips the text while the fills already drawn remain.
						string text = list.Columns[item.columnIndex].Text + "=" + item.testValue;
						e.Graphics.DrawString(text,font,textBrush,e.Bounds.Left + 15, e.Bounds.Top + 2);
					}
				}
			}
			catch (Exception){}
		}

		//<!--Markzeile auf der Loggertabelle setzen -->
		private void OnClickMenuItemColored(object sender, EventArgs e)
		{
			try 
			{
				int col;
				TreeListViewItem item;
				// Uses the position of the last mouse down, which is the click that opened the
				// context menu, not the menu click itself. Header rows and the tree column are
				// ignored.
				col = list.GetSubItemAt(listMousePosX, listMousePosY, out item);

				if (item != null) 
				{
					if (item.Parent == null) return;
				
					if (col == 0) 
					{
						return;
					}

					string val = item.SubItems[col].Text;
					// The menu Index equals the item's position in menuItemsColored because
					// RefreshMenuMarkLine assigned it.
					int i = ((MenuItem)sender).Index;
					MenuItemColored mItem = (MenuItemColored)menuItemsColored[i];
					mItem.columnIndex = col;
					mItem.testValue = val;
					mItem.isActive = true;

					// SaveMarkLines must come first: RefreshList reloads the mark lines from the
					// data manager and would otherwise discard this change.
					SaveMarkLines();
					RefreshColumns();
					RefreshList();
					// After the rebuild the tree is expanded and the selection is cleared so that
					// the new coloring is visible.
					list.ExpandAll();
					item.EnsureVisible();
					
					foreach(TreeListViewItem listItem in list.SelectedItems) 
					{
						listItem.Selected = false;
					}
				}
			}
			catch (Exception){}
		}

		//<!--Mausposition abfragen und Zeile setzen-->
		private void OnMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			listMousePosX = e.X;
			listMousePosY = e.Y;

		}

		//<!--lösche Farbselektion der selektierten Zeile-->
		private void subMenuItemColoredUnselectThis_Click(object sender, System.EventArgs e)
		{
			int wasteCol;
			TreeListViewItem item;
			// Deactivates the first mark line whose color equals the clicked row's background,
			// then saves and rebuilds. If two mark lines share a color, only the first is
			// affected; header rows are ignored.
			wasteCol = list.GetSubItemAt(listMousePosX, listMousePosY, out item);
			
			if (item != null) 
			{
				if (item.Parent == null) return;

				Color cc = item.BackColor;
				foreach (MenuItemColored mic in menuItemsColored) 
				{
					if (mic.lineColor == cc) 
					{
						mic.isActive = false;
						break;
					}
				}
        SaveMarkLines();
				RefreshColumns();
				RefreshList();
			}

		}

		//<!--Lösche alle Farben aus der LoggerTabelle-->
		private void subMenuItemColoredUnselectAll_Click(object sender, System.EventArgs e)
		{
			// Inactive lines lose their column and test value when saved, so the data manager
			// keeps only their colors.
			foreach (MenuItemColored mic in menuItemsColored) 
			{
				mic.isActive = false;
			}
      SaveMarkLines();
      RefreshColumns();
			RefreshList();
		}

		private void OnListClick(object sender, System.EventArgs e)
		{
			SaveLastSelectedItem();
		}

		private void menuItemHelpDiagnosisCode_Click(object sender, EventArgs e)
		{
			// Sends F1 to raise a help request; HelpRequestedExt then supplies the selected row's
			// diagnosis code as the keyword.
			SendKeys.Send("{F1}");
		}

		//Sprache hat sich geändert =>Updaten des Tabelleninhlats für die geänderte Sprache
		private void OnLanguageChanged(object sender, EventArgs e)
		{
			RefreshColumns();
		}

    /// <summary>
    /// Builds a small two-cell HTML table with the logger number and the date on the header's
    /// background color; PreparePrint places one before each logger's entry table.
    /// </summary>
    protected string GetHtmlHeader(int loggerNumber, string date, Color backColor)
    {
      string sBackColor = ColorConvert.TransformToHtml(backColor);
      string htmlText = null;
      htmlText = 
        "<table style=\"border-collapse: collapse;\" bordercolor=\"#cccccc\" width=\"16%\" border=\"1\" cellpadding=\"2\" cellspacing=\"0\">" + Environment.NewLine +
        "  <tr bgcolor=\"" + sBackColor + "\">" + Environment.NewLine +
        "    <td width=\"100%\" nowrap> <font color=\"#000000\">" + Environment.NewLine +
        "      <b>Logger No.: " + loggerNumber.ToString() + "</b></font></td>" + Environment.NewLine +
        "    <td width=\"100%\" nowrap> <font color=\"#000000\"><b>" + Environment.NewLine +
        date + Environment.NewLine +
        "     </b></font></td>" + Environment.NewLine +
        "  </tr>" + Environment.NewLine +
        " </table>";
      return htmlText;
    }


    #region IPrintPage Interface
    //<!--Implementation of IPrintPage-->
    public bool PreparePrint(PrintInfo info)
		{
			try
			{
        // Rebuilds from the current data first so that the printout matches the stored loggers.
        RefreshColumns();//Spaltennamen aktualisieren
        RefreshList();//Loggerdaten aktualisieren
        
        info.Title = MultiLanguageManager.Instance.GetResourceString(this, "displayname");
        ListView lastListView = null;
        for (int iMessageLogger = 0; iMessageLogger < list.Items.Count; iMessageLogger++)
        {
          TreeListViewItem messageLoggerItem = (TreeListViewItem)list.Items[iMessageLogger];
          // Top-level rows are the logger headers, whose Tag is the raw timestamp string. Each
          // header flushes the previous logger's table before starting its own.
          if (messageLoggerItem.Tag.GetType() == typeof(string))
          {
            if (lastListView != null)
            {
              info.HTML += HtmlGenerator.GetHtml(lastListView, "#EBEBEB", false, false);
              info.HTML += "<br>";
            }
            // The printed number iMessageLogger+1 equals the number RefreshList put in column 1,
            // since both count top-level rows from 1.
            info.HTML += this.GetHtmlHeader(iMessageLogger + 1, GetFormattedTimestamp((string)messageLoggerItem.Tag),
              messageLoggerItem.BackColor);
            lastListView = new TreeListView();
            // Column 0, the tree column, is dropped from both the headers and each cloned row so
            // that the remaining cells line up in the printed table.
            for (int i = 1; i < this.list.Columns.Count; i++)
              lastListView.Columns.Add((ColumnHeader)this.list.Columns[i].Clone());
            for (int i = 0; i < messageLoggerItem.Items.Count; i++)
            {
              ListViewItem printItem = (ListViewItem)messageLoggerItem.Items[i].Clone();
              printItem.SubItems.RemoveAt(0);
              lastListView.Items.Add(printItem);
            }
          }
        }
        // The last logger's table is written after the loop, because a table is flushed only when
        // the next header is met.
        if (lastListView != null)
        {
          info.HTML += HtmlGenerator.GetHtml(lastListView, "#EBEBEB", false, false);
        }
				return true;
			}
			catch (Exception ex)
			{
				ErrorLog.WriteError(ex);
			}
			// Returns false when preparation failed; the exception has already been logged.
			return false;

		}
    #endregion
		private void contextMenu1_Popup(object sender, System.EventArgs e)
		{
			// Updating from the controller is disabled while the data shown comes from a file.
			menuItemUpdateMLfromController.Enabled = !PDInfoManager.Manager.Instance.DataLoadedFromFile;

			try 
			{
				// The help entry and its separator are hidden first and shown again only when the
				// right click hit a non-tree cell of an entry row.
				menuItemHelpDiagnosisCode.Visible = false;
				menuItemHelpSeparator.Visible = false;
				int col;
				TreeListViewItem item;
				col = list.GetSubItemAt(listMousePosX, listMousePosY, out item);

				if (item != null) 
				{
					if (item.Parent == null) return;
				
					if (col == 0) 
					{
						return;
					}

					string val = item.SubItems[col].Text;
					string colName = this.list.Columns[col].Text;
					string testTxt = colName + "=" + val;
					// The context menu restores the caption from the string table before each popup,
					// so only the current marker text follows it.
					menuItemMarkLines.Text = menuItemMarkLines.Text + " (" + testTxt +")";
					menuItemHelpDiagnosisCode.Visible = true;
					menuItemHelpSeparator.Visible = true;
				}
			}
			catch (Exception){}
		}

		#region IPrinint-Implement
    public string PrintPageName
    {
      get
      {
        return MultiLanguageManager.Instance.GetResourceString(this, "displayname");
      }
    }

    public int PrintRank
    {
      get
      {
        return 100;
      }
    }

    public bool IsHeaderPage
    {
      get
      {
        return false;
      }
    }
		#endregion

        #region IHelpProvider Members

        /// <summary>
        /// Supplies the help keyword from the selected row's diagnosis code, using characters 1 to
        /// 3; for a code "c1234" the keyword is "123". A code shorter than four characters throws,
        /// the exception is ignored, and the help request keeps its own parameters.
        /// </summary>
        public override void HelpRequestedExt(object sender, HelpEventArgsExt helpEventArgsExt)
        {
            try
            {
                if (this.list.SelectedItems.Count > 0)
                {
                    TreeListViewItem item = list.SelectedItems[0];
                    string code = item.SubItems[COL_DIAG_CODE].Text;

                    helpEventArgsExt.Command = System.Windows.Forms.HelpNavigator.KeywordIndex;
                    helpEventArgsExt.Param = code.Substring(1,3);
                    helpEventArgsExt.ParameterChanged = true;

                }
            }
            catch
            {
            }

        }
        #endregion

        /// <summary>
        /// Identifies a row by the text in column 1 of the row and, for entries, by the same column
        /// of its parent header. After a rebuild, the row with the same logger number and entry
        /// number is found again.
        /// </summary>
        protected class Bookmark
        {
            // Bookmark position.
            public string numberMessageLogger;
            public string numberEntry;
            public string timestamp;
            public bool isHeader;

            // Indicates whether this Bookmark is valid.
            private bool isOk;

            /// <summary>
            /// A null item throws on SubItems, which leaves isOk false so that FindItem returns
            /// null.
            /// </summary>
            public Bookmark(TreeListViewItem item)
            {
                isOk = false;

                try
                {
                    // Bookmark the event.
                    numberEntry = item.SubItems[1].Text;

                    // Bookmark the parent MessageLogger if applicable
                    if (item.Parent != null)
                    {
                        numberMessageLogger = item.Parent.SubItems[1].Text;
                        isHeader = false;
                    }
                    else
                    {
                        isHeader = true;
                    }

                    // Store Timestamp
                    timestamp = item.SubItems[2].Text;

                    isOk = true;

                }
                catch (Exception) { }
            }

            // Find the event referred to by the Bookmark.
            public TreeListViewItem FindItem(TreeListViewItemCollection items)
            {
                // Bookmark is invalid, so we can't look up the event.
                if (!isOk)
                    return null;

                // Searches the items and their children depth-first and returns the first match.
                foreach (TreeListViewItem item in items)
                {
                    if (!isHeader && item.Parent != null &&
                        item.Parent.SubItems[1].Text == numberMessageLogger &&
                        item.SubItems[1].Text == numberEntry)
                        return item;

                    if (isHeader && item.Parent == null &&
                        item.SubItems[1].Text == numberMessageLogger)
                        return item;

                    TreeListViewItem found = FindItem(item.Items);
                    if (found != null)
                        return found;
                }

                return null;
            }
        }
    }
}
