/*
 * Shows XML data in a list view whose columns, rows, group headers, sorting and titles all come
 * from an XML view description. CreateView reads the description's root element to pick a subclass
 * by "showtype", set the data root, refresh event ids, per-language titles, print rank and initial
 * sort. RefreshList gets a data node from the Manager singleton according to RootMode, or takes
 * one from UpdateData. It rebuilds the columns from "view/columns/column" and, for each
 * "view/xpaths/xpath" entry, adds an optional group header row and one row per matching data node
 * built by the subclass's GetEntry. Each row is tagged with an ItemComparer record, so
 * ListViewItemComparer keeps headers ahead of their rows and sorts only within groups. Texts are
 * looked up in hashtables keyed by upper-case language codes, with fallbacks to the bare language
 * and to the unqualified entry.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;
using System.Xml;

using Evberen.Controls.Elements.ListView;
using Evberen.Utility.MultiLanguage;
using Evberen.Utility.Misc;

using PDInfoManager;


namespace PDI_General {
	/// <summary>
	/// Zusammenfassung für CtrlGenericView.
	/// </summary>
	public class CtrlGenericView : PDInfoPlugInBase.CtrlPlugInBase, Evberen.Utility.Printing.IPrintPage, PDInfoPlugInBase.ISpecialHeadline {
        /// <summary>
        /// PDInfo Manager data describes the main root
        /// </summary>
        public const int ROOT_MODE_PDINFO = 0;
        /// <summary>
        /// Objectpar data describes the main root
        /// </summary>
        public const int ROOT_MODE_OBJECTPAR = 1;
        /// <summary>
        /// Selects the node that the parameterless RefreshList fetches: GetRoot for
        /// ROOT_MODE_PDINFO, GetObjectPar for ROOT_MODE_OBJECTPAR. Any other value refreshes with a
        /// null node, which only clears the list and rebuilds the columns.
        /// </summary>
        public int RootMode = ROOT_MODE_PDINFO;

        /// <summary>
        /// The view description; its document element is the "view" node whose attributes and
        /// "showoptions", "columns" and "xpaths" children drive CreateView and RefreshList.
        /// </summary>
        protected XmlDocument xmlDescription;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Hosts the list view; Init takes the list from its ListView property, and RefreshList
		/// shows either this panel or lblEmptyText, never both.
		/// </summary>
		protected Evberen.Controls.Elements.ListView.ListViewPanel panBoarderMark;
		protected Evberen.Controls.Elements.ListView.ListView list;

		/// <summary>
		/// Data paths mapped by ParseRefreshEvent from the page's refresh event attributes; stays
		/// null when none map, and GetDataIds returns it as is.
		/// </summary>
		protected System.Collections.ArrayList dataIds = null;
	
		/// <summary>
		/// Replaced during Init by LoadConfig from the user settings file.
		/// </summary>
		protected System.Drawing.Color noValueColor = Color.LightGray;
	
		/// <summary>
		/// Each table maps an upper-case language code to a text, with "" for the attribute without
		/// a language suffix; CreateView fills them and GetMultiLanguageString reads them.
		/// </summary>
		protected System.Collections.Hashtable ml_titles = null;
		protected System.Collections.Hashtable ml_printTitles = null;
		protected System.Collections.Hashtable ml_emptyListTexts = null;

        protected System.Windows.Forms.Label lblEmptyText;
        /// <summary>
        /// True only when the page has at least one "emptylisttext" attribute. showList records
        /// whether the last RefreshList chose the list over the empty label, and PreparePrint
        /// prints accordingly.
        /// </summary>
        protected bool showEmptyListText = false;
        protected bool showList = false;

        /// <summary>
        /// When false, OnSelectedIndexChanged deselects every row the user selects.
        /// </summary>
        protected bool IsItemSelectable = false;

        protected int ViewPrintRank = 0;
        
        protected System.Collections.IDictionary configTable;

        /// <summary>
        /// Sort state shared by CreateView (initial values from "sortorder"/"sortcolumn"),
        /// RefreshList (re-applied after each rebuild) and OnColumnClick (toggled and updated).
        /// CreateView resets the order to None unless "sortorder" is given.
        /// </summary>
        protected System.Windows.Forms.SortOrder lastSortOrder = SortOrder.Descending;
        protected int lastSortColumn = 0;

	    /// <summary>
	    /// Leaves the description null; CreateView uses this constructor through the subclasses and
	    /// sets the description and all page settings afterwards.
	    /// </summary>
	    public CtrlGenericView() : base() {
            InitializeComponent();

            Init();
	    }
        /// <summary>
        /// Stores the description before Init, but titles, data ids and sort settings are only read
        /// by CreateView, not here.
        /// </summary>
        public CtrlGenericView(XmlDocument xmlDescription) : base() {
            InitializeComponent();

            XmlDescription = xmlDescription;

            Init();
        }

        public Evberen.Controls.Elements.ListView.ListView List {
            get { return list; }
        }

        /// <summary>
        /// Returns the print title, which CreateView copies from the "title" texts when the page
        /// has no "printtitle".
        /// </summary>
        public string PrintPageName {
            get {
                return PrintTitle;
            }
        }
        public bool IsHeaderPage {
            get {
                return false;
            }
        }
        public int PrintRank {
            get {
                return ViewPrintRank;
            }
        }

        /// <summary>
        /// Init clears the name to "" during construction, so the value CreateView sets from the
        /// "name" attribute afterwards is the one that stays.
        /// </summary>
        private string Pagename {
            get {
                return pagename;
            }
            set {
                pagename = value;
            }
        }

        /// <summary>
        /// These texts are resolved for the current language on every read, so a language change
        /// shows up the next time they are read.
        /// </summary>
        protected string Title {
            get {
                return GetMultiLanguageString(ml_titles);
            }
        }
        protected string PrintTitle {
            get {
                return GetMultiLanguageString(ml_printTitles);
            }
        }
        protected string EmptyListText {
            get {
                return GetMultiLanguageString(ml_emptyListTexts);
            }
        }

        public XmlDocument XmlDescription {
            get { return xmlDescription; }
			set {
            	xmlDescription = value;
			}
        }

        public bool AutosizeLastColumn {
            get {
                return list.AutosizeLastColumn;
            }
            set {
                list.AutosizeLastColumn = value;
            }
        }

        #region Vom Komponenten-Designer generierter Code


		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung.
		/// </summary>
		private void InitializeComponent()
		{
			panBoarderMark = new ListViewPanel();
			lblEmptyText = new Label();
			SuspendLayout();
			panBoarderMark.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
			panBoarderMark.BackColor = Color.FromArgb(235, 235, 235);
			panBoarderMark.ForeColor = SystemColors.ControlText;
			panBoarderMark.Location = new Point(8, 8);
			panBoarderMark.Name = "panBoarderMark";
			panBoarderMark.Size = new Size(608, 384);
			panBoarderMark.TabIndex = 0;
			lblEmptyText.Location = new Point(0, 0);
			lblEmptyText.Name = "lblEmptyText";
			lblEmptyText.TabIndex = 1;
			lblEmptyText.Text = "No data to show in this view";
			lblEmptyText.Visible = false;
			Controls.Add(panBoarderMark);
			Controls.Add(lblEmptyText);
			Name = "CtrlGenericView";
			Size = new Size(624, 400);
			ResumeLayout(false);
		}
		#endregion

	    /// <summary>
	    /// Factory for a view from a description: "object" and "parameter" read from the objectpar
	    /// root, "generic" from the pdinfo root. An unknown or missing "showtype" leaves view null
	    /// and the first use throws. That exception, like a missing "name" or a non-numeric or
	    /// non-boolean attribute, is caught and makes the method return null instead of a partly
	    /// set up view.
	    /// </summary>
	    public static CtrlGenericView CreateView( XmlDocument xmlDescription ) {
	        try {
                XmlNode pageNode = xmlDescription.DocumentElement;
                CtrlGenericView view = null;

                switch( ((XmlNode) pageNode.Attributes["showtype"]).InnerText ) {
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
                }

                // Refresh ids are read from the same root element that holds the title, sort and
                // print attributes.
                view.InitDataIds( pageNode );
                view.Pagename = ((XmlNode) pageNode.Attributes["name"]).InnerText;
                view.xmlDescription = xmlDescription;
                view.ml_titles = ReadMultiLanguageText( pageNode, "title" );
                view.ml_printTitles = ReadMultiLanguageText( pageNode, "printtitle" );
                // Without any "printtitle" attribute every title language is copied, e.g.
                // title="Info" title.de="Infos" gives the same two print titles.
                if( view.ml_printTitles.Count == 0 ) {
                    foreach( string lang in view.ml_titles.Keys ) {
                        view.ml_printTitles.Add(lang, view.ml_titles[lang]);
                    }
                }
                view.ViewPrintRank = Int32.Parse(GetParameter(pageNode, "printrank", "0"));
                view.ml_emptyListTexts = ReadMultiLanguageText( pageNode, "emptylisttext" );
                view.showEmptyListText = view.ml_emptyListTexts.Count > 0;

                // An unrecognised "sortorder" value leaves the order at None, but "sortcolumn" is
                // still read whenever the attribute exists.
                view.lastSortOrder = SortOrder.None;
                string sortorder = GetParameter(pageNode, "sortorder", null);
                if (sortorder != null) {
                    switch (sortorder) {
                        case "ascending":
                            view.lastSortOrder = SortOrder.Ascending;
                            break;

                        case "descending":
                            view.lastSortOrder = SortOrder.Descending;
                            break;
                        default:
                            break;
                    }
                    view.lastSortColumn = Int32.Parse(GetParameter(pageNode, "sortcolumn", "0"));
                }

                // Reads "isitemselectable" from the "showoptions" child element; a missing element
                // or attribute gives "false".
                view.IsItemSelectable = Boolean.Parse(GetParameter(pageNode, "showoptions", "isitemselectable", "false"));

                return view;
            }
            catch(Exception) {
            }

            return null;
        }

        #region PDInfoPlugInBase.ISpecialHeadline Mitglieder

        /// <summary>
        /// Also sets the empty label's text for the current language, so the label follows the
        /// language each time the host asks for the headline.
        /// </summary>
        public string GetHeadlineText() {
            lblEmptyText.Text = EmptyListText;
            return Title;
        }

        #endregion

        #region IPrintPage Members

        /// <summary>
        /// Refreshes from the Manager data first, so the printout reflects the current data, not
        /// what was last shown. The list HTML uses the panel's background colour (235,235,235 is
        /// #EBEBEB). Errors are logged and reported as false.
        /// </summary>
        public bool PreparePrint(Evberen.Utility.Printing.PrintInfo info) {
            try {
                RefreshList();

                info.Title = Title;
                if( showList ) {
                    info.HTML = HtmlGenerator.GetHtml(list, "#EBEBEB", false, true);
                }
                else {
                    info.HTML = "<table width=\"100%\" border=\"0\"><tr align=\"left\" valign=\"middle\"><td>" + EmptyListText + "</td></tr></table>";
                }
                return true;
            }
            catch( Exception e ) {
                Evberen.Utility.Logger.ErrorLog.WriteError( e );
            }
            return false;
        }
        #endregion   

        #region PDInfoPlugInBase.CtrlPlugInBase Mitglieder

        /// <summary>
        /// Refreshes with a node supplied by the caller instead of the one RootMode selects.
        /// </summary>
        public void UpdateData(XmlNode dataNode) {
            RefreshList(dataNode);
        }

        #endregion
        
        #region implement PDInfoPlugInBase.IPlugInPage
        
        /// <summary>
        /// Sets up the list: at most one selected row, reorderable columns, full-row selection,
        /// grid lines and tooltips. It also wires resize and column-click handling and loads the
        /// user colour setting.
        /// </summary>
        protected void Init() {
            pagename = "";

            list = panBoarderMark.ListView;
            list.MultiSelect = false;
            list.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);
            list.AllowColumnReorder = true;
            list.ColumnIndexOfPreText = 0;
            list.FullRowSelect = true;
            list.GridLines = true;
            list.ShowTooltip = true;

            // The label covers the same area as the panel so either one fills the view; OnResize
            // keeps the sizes equal.
            lblEmptyText.Size = panBoarderMark.Size;
            lblEmptyText.TextAlign = ContentAlignment.MiddleCenter;

            Resize +=new EventHandler(OnResize);

            LoadConfig();

            list.ColumnClick +=new ColumnClickEventHandler(OnColumnClick);
        }

        /// <summary>
        /// Picks the data node according to RootMode and passes it to the full refresh.
        /// </summary>
        protected virtual void RefreshList() {
            XmlNode node = null;

            if(RootMode == ROOT_MODE_PDINFO) {
                node = Manager.Instance.Data.GetRoot();
            }
            else if( RootMode == ROOT_MODE_OBJECTPAR ) {
                node = Manager.Instance.Data.GetObjectPar();
            }
            else {
                node = null;
            }

            RefreshList( node );
        }

        /// <summary>
        /// Rebuilds the whole list: columns first, then group headers and rows per xpath entry,
        /// then decides between list and empty label, drops empty columns if configured and
        /// re-applies the last sort. Layout is suspended throughout and always resumed in finally,
        /// including after the early return for a null node.
        /// </summary>
        protected virtual void RefreshList( XmlNode dataNode ) {
            list.SuspendLayout();
            try {	
                // Rows are only cleared when there are any; RefreshColumns replaces all columns
                // regardless.
                if (list.Items.Count > 0) {
                    list.Clear();
                }

                RefreshColumns();

                XmlNode options = XmlDescription.DocumentElement.SelectSingleNode("showoptions");
                // GetParameter returns the default when there is no "showoptions" element, so the
                // option is off unless stated.
                bool showonlycolumnswithexistingdata = Boolean.Parse(GetParameter(options, "showonlycolumnswithexistingdata", "false"));
			
                if( dataNode == null ) {
                    return;
                }
			
                // Importing into a fresh document makes the data node its root element, so the
                // description's xpaths are evaluated against this subtree alone, with absolute
                // paths starting at the data node's own name.
                XmlDocument dataDocument = new XmlDocument();
                dataDocument.AppendChild(dataDocument.ImportNode(dataNode, true));

                bool hasGroupData = false;

                // Starts at -1 so rows before any header get group -1 and the first header gets 0.
                // Only headers increment it, e.g. header, rows, xpath without group, header gives
                // groups 0, 0, 0, 1. Rows of an xpath without a header join the previous group.
                int groupCounter = -1;
                SortOrder groupSortOrder = lastSortOrder;
                int groupSortColumn = lastSortColumn;

                XmlNodeList xpaths = XmlDescription.SelectNodes("view/xpaths/xpath");
                foreach( XmlNode xpath in xpaths ) {

                    // The group sort order is reset for every xpath entry, while groupSortColumn
                    // only changes when a header is added.
                    groupSortOrder = SortOrder.None;

                    // "grouptext" is a fixed prefix, and the "groupattributename" attribute of the
                    // node found by "groupxpath" is appended. If either attribute is missing the
                    // lookup throws and is ignored, leaving just the prefix. Without a prefix,
                    // appending to null yields the looked-up value alone.
                    string groupTextOutput = GetParameter( xpath, "grouptext", null );
                    try {
                        string groupText = null;
                        groupText = GetParameter( dataDocument.SelectSingleNode(xpath.Attributes["groupxpath"].InnerText), xpath.Attributes["groupattributename"].InnerText, null );
                        if( groupText != null ) {
                            hasGroupData = true;
                            groupTextOutput += groupText;
                        }
                    }
                    catch( Exception ) {
                    }

                    // A header row is added whenever either part produced text, e.g.
                    // grouptext="Axis " plus a looked-up "3" gives "Axis 3".
                    if( groupTextOutput != null ) {
                        Color groupBackColor = ColorConvert.TransformToColor(  GetParameter( xpath, "groupbackcolor", "#FF80FF" ) );
                        Color groupForeColor = ColorConvert.TransformToColor(  GetParameter( xpath, "groupforecolor", "#000000" ) );
                        bool groupFontBold = Boolean.Parse( GetParameter( xpath, "groupfontbold", "false" ) );

                        ListViewItem groupItem = AddGroupEntry( groupTextOutput, groupBackColor, groupForeColor, groupFontBold );

                        groupCounter++;
                        
                        groupSortOrder = SortOrder.None;
                        string gso = GetParameter(xpath, "groupsortorder", null);
                        if (gso != null) {
                            switch (gso) {
                                case "ascending":
                                    groupSortOrder = SortOrder.Ascending;
                                    break;

                                case "descending":
                                    groupSortOrder = SortOrder.Descending;
                                    break;
                                default:
                                    break;
                            }
                        }
                        // -1 means the comparer keeps its own sort column for this group.
                        groupSortColumn = Int32.Parse(GetParameter(xpath, "groupsortcolumn", "-1"));

                        groupItem.Tag = new ItemComparer(groupCounter, true, groupSortOrder, groupSortColumn);
                    }

                    bool fontBold = Boolean.Parse( GetParameter( xpath, "fontbold", "false" ) );

                    try {
                        // An entry with empty xpath text only contributes its group header and no
                        // rows.
                        if( xpath.InnerText.Trim() == "" ) {
                            continue;
                        }

                        // Each matching node becomes a row through the virtual GetEntry, which the
                        // base class leaves returning null. An exception is logged, and the loop
                        // goes on with the next xpath entry, keeping the rows already added.
                        XmlNodeList dataNodes = dataDocument.SelectNodes( xpath.InnerText );
                        foreach( XmlNode n in dataNodes ) {
                            ListViewItem item = GetEntry(n);
                            item.Tag = new ItemComparer(groupCounter, false, groupSortOrder, groupSortColumn);

                            SetLineFontBold( item, fontBold );

                            list.Items.Add( item );
                        }
                    }
                    catch( Exception e ) {
                        Evberen.Utility.Logger.ErrorLog.WriteError( e );
                    }                
                }

                // The list is shown unless empty text is configured, no group value was found in
                // the data and no column's hasData flag is set. In that case the label replaces
                // the panel.
                showList = true;

                if( showEmptyListText && !hasGroupData ) {
                    showList = false;
                    foreach( ColumnHeaderExt columnHeader in list.Columns ) {
                        if( columnHeader.hasData ) {
                            showList = true;
                            break;
                        }
                    }
                }
                lblEmptyText.Visible = !showList;
                panBoarderMark.Visible = showList;

                if( showList ) {

                    if( showonlycolumnswithexistingdata ) {
                        // Runs from the last column down so removals don't shift columns not yet
                        // checked, and stops once no column is left.
                        for( int columnCounter = list.Columns.Count-1; columnCounter >= 0 && list.Columns.Count > 0; columnCounter-- ) {
                            if( !((ColumnHeaderExt) list.Columns[columnCounter]).hasData ) {
                                ColumnHeader removedColumn = list.Columns[columnCounter];
                                list.Columns.RemoveAt( columnCounter );
                                removedColumn.Dispose();
                                // Column 0 needs its own handling because the row's own text sits
                                // in the first subitem. Rows with an embedded control there, such
                                // as group header labels, keep their text. The continue skips the
                                // general subitem removal below.
                                if( columnCounter == 0 ) {
                                    // If no column is left, the rows' subitems are left as they
                                    // are.
                                    if( list.Columns.Count == 0 ) {
                                        break;
                                    }
                                    int itemCount = 0;
                                    foreach( ListViewItem item in list.Items ) {
                                        if( list.GetEmbeddedControl(0, itemCount) == null ) {
                                            item.Text = item.SubItems[0].Text;
                                        }
                                        item.SubItems.RemoveAt(0);

                                        itemCount++;
                                    }
                                    continue;
                                }
                                foreach( ListViewItem item in list.Items ) {
                                    item.SubItems.RemoveAt( columnCounter );
                                }
                            }
                        }
                    }

                    // Re-applies the sort kept from CreateView or the last column click; nothing
                    // is sorted while the order is None.
                    if( lastSortOrder != SortOrder.None && lastSortColumn >= 0 ) {
                        list.ListViewItemSorter = new ListViewItemComparer( lastSortColumn, lastSortOrder );
                        list.Sort();
                    }
                }

            }
            catch( System.NullReferenceException ) {
            }
            catch( System.InvalidOperationException ) {
 
            }		
            catch( System.Exception e ) {
                Evberen.Utility.Logger.ErrorLog.WriteError( e );
            }

            finally { 
                list.ResumeLayout(); 
            } 
        }

        /// <summary>
        /// Maps a short refresh event name to a data path; "all" passes through unchanged and an
        /// unknown name gives null, which InitDataIds drops.
        /// </summary>
        private string ParseRefreshEvent( string xmlString ) {
            if( xmlString == null ) return null;
 
            switch( xmlString ) {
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
            }
            return null;
        }

        /// <summary>
        /// Reads "refreshevent" or else "refreshevent_0", then "refreshevent_1", "_2" and so on up
        /// to "_999", stopping at the first missing index. E.g. refreshevent="objectpar" and
        /// refreshevent_1="connection" give the controller objectpar path and the connection path.
        /// The numbered ones are only read when one of the first two exists, and an unknown name is
        /// skipped without ending the loop.
        /// </summary>
        private void InitDataIds( XmlNode viewNode ) {
            string refreshevent = GetParameter( viewNode, "refreshevent", null );
            if( refreshevent == null ) {
                refreshevent = GetParameter( viewNode, "refreshevent_0", null );
            }

            if( refreshevent != null ) {

                string id = ParseRefreshEvent( refreshevent );
                if( id != null ) {
                    dataIds = new ArrayList(2);
                    dataIds.Add( id );
                }

                for( int refreshEventCounter=1; refreshEventCounter < 1000; refreshEventCounter++ ) {
                    refreshevent = GetParameter( viewNode, "refreshevent" + "_" + refreshEventCounter.ToString(), null );
                    if( refreshevent == null ) {
                        break;
                    }

                    id = ParseRefreshEvent( refreshevent );
                    if( id != null ) {
                        if( dataIds == null ) {
                            dataIds = new ArrayList(2);
                        }
                        dataIds.Add( id );
                    }                    
                }
            }
        }

        /// <summary>
        /// Walks up through consecutive ancestors named "obj" and joins their "name" attributes
        /// from the top down. E.g. a node inside obj "b" inside obj "a" gives "a/b". The walk stops
        /// at the first other ancestor, and the result is "" when the parent isn't an "obj".
        /// </summary>
        protected string GetParentPosition( XmlNode node ) {
            string path = "";

            XmlNode parent = node.ParentNode;
            while( parent != null && parent.Name == "obj" ) {
                path = parent.Attributes["name"].InnerText + "/" + path;

                parent = parent.ParentNode;
            }
            if( path.EndsWith("/") ) {
                return path.Substring(0, path.Length-1);
            }

            return path;
        }

        #endregion
	    #region implement PDInfoPlugInBase.CtrlPlugInBase
        public override ArrayList GetDataIds() {
            return dataIds;
        }
        
        /// <summary>
        /// Refetches the node chosen by RootMode and rebuilds the list.
        /// </summary>
        public override void DataChanged() {
            RefreshList();
        }
        #endregion

		/// <summary> 
		/// Bereinigen der verwendeten Ressourcen.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if( components != null ) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        
        /// <summary>
        /// Appends a header row with blank subitems for the remaining columns, so the columns must
        /// already be built, as RefreshList ensures. It then embeds a label in column 0 of that new
        /// last row so the header text and colours can run past the first column.
        /// </summary>
        protected ListViewItem AddGroupEntry( String text, Color backColor, Color foreColor, bool bold ) {                
            ListViewItem item = new ListViewItem( text );

            list.Items.Add(item);

            item.UseItemStyleForSubItems = true;
            item.BackColor = backColor;
            item.ForeColor = foreColor;
            
            for( int columnCounter=1; columnCounter < list.Columns.Count; columnCounter++ ) {
                item.SubItems.Add( "" );
            }

            Control lbl = new Label();
            lbl.Text = text;
            // A large width keeps the header text from being cut at the first column's edge.
            lbl.Width = 10000;
            lbl.Height = 13; // If this and the font size property are set to bigger values, the row will be too big
            lbl.BackColor = backColor;
            lbl.ForeColor = foreColor;

            Font labelFont = null;
            if( bold ) {
                labelFont = new Font(lbl.Font.FontFamily, lbl.Font.Size, FontStyle.Bold);
            }
            else {
                labelFont = new Font(lbl.Font.FontFamily, lbl.Font.Size, FontStyle.Regular);
            }
            lbl.Font = labelFont;
            item.Font = labelFont;
            int lblline = list.Items.Count-1;
            list.AddEmbeddedControl(lbl, 0, lblline, DockStyle.None);

            return item;
        }	

        /// <summary>
        /// A column built from one column description node; besides the header text it records
        /// where a cell value comes from for ReadValue and the row-building subclasses.
        /// </summary>
        protected class ColumnHeaderExt : ColumnHeader {

            /// <summary>
            /// Optional path applied to the row node before the value is read; null reads from the
            /// row node itself.
            /// </summary>
            public string xPath;

            /// <summary>
            /// Holds a ReadMode value; a missing or unknown "readmode" defaults to PARAMETER.
            /// </summary>
            public int readMode;
            public enum ReadMode {
                OBJECT,
                PARAMETER,
                PARENT_POSITION
            }

            /// <summary>
            /// ATTRIBUTE when at least one "attributename" entry exists, otherwise NODE (inner
            /// text).
            /// </summary>
            public int readFrom;
            public enum ReadFromMode {
                NODE,
                ATTRIBUTE
            }

            /// <summary>
            /// Candidate attribute names in declaration order; GetAttribute returns the first one
            /// present on the node.
            /// </summary>
            public ArrayList attributeNames = new ArrayList(1);
            public ArrayList pids = new ArrayList(1);

            /// <summary>
            /// RefreshList reads this to decide between list and empty label and which columns to
            /// drop when "showonlycolumnswithexistingdata" is set.
            /// </summary>
            public bool hasData = false;

            const int DEFAULT_ARRAYSIZE = 2;

            Hashtable ml_columnTextes = new Hashtable();

            /// <summary>
            /// A non-numeric "colwidth" throws here, and RefreshColumns then logs and skips this
            /// column. The header subscribes to language changes so its text follows the language.
            /// Disposing unsubscribes again, since a delegate for the same instance and method
            /// matches the earlier one.
            /// </summary>
            public ColumnHeaderExt( XmlNode columnNode ) {
                attributeNames = GetColumnMultiEntries( columnNode, "attributename", DEFAULT_ARRAYSIZE );
                if( attributeNames.Count > 0 ) {
                    readFrom = (int) ReadFromMode.ATTRIBUTE;
                }
                else {
                    readFrom = (int) ReadFromMode.NODE;
                }
                pids = GetColumnMultiEntries( columnNode, "pid", DEFAULT_ARRAYSIZE);
                ml_columnTextes = ReadMultiLanguageText( columnNode, "coltext" );
                RefreshColumn();
                Width = Int32.Parse(GetParameter( columnNode, "colwidth", "0" ));
                xPath = GetParameter( columnNode, "xpath", null );
                switch( GetParameter( columnNode, "readmode", null ) ) {
                    case "object":
                        readMode = (int) ReadMode.OBJECT;
                        break;
                    case "parameter":
                        readMode = (int) ReadMode.PARAMETER;
                        break;
                    case "parentposition":
                        readMode = (int) ReadMode.PARENT_POSITION;
                        break;
                    default:
                        readMode = (int) ReadMode.PARAMETER;
                        break;
                }

                TextAlign = HorizontalAlignment.Left;

                MultiLanguageManager.Instance.languageChanged += new EventHandler(OnLanguageChanged);
            }

            private void OnLanguageChanged(object sender, EventArgs e) {
                RefreshColumn();
            }

            protected override void Dispose( bool disposing ) {
                if( disposing ) {
                    MultiLanguageManager.Instance.languageChanged -= new EventHandler(OnLanguageChanged);
                }
                base.Dispose( disposing );
            }

            private void RefreshColumn() {
                string columnText = GetMultiLanguageString( ml_columnTextes );

                Text = columnText;
            }

            /// <summary>
            /// Uses the numbering scheme of InitDataIds: "name" or "name_0", then "name_1" up to
            /// "name_999", stopping at the first gap. E.g. attributename="value"
            /// attributename_1="val" gives ["value", "val"]. If neither of the first two exists,
            /// the list is empty.
            /// </summary>
            protected ArrayList GetColumnMultiEntries( XmlNode columnNode, string identifier, int defaultArraySize ) {

                ArrayList ids = new ArrayList(defaultArraySize);
                string id = GetParameter( columnNode, identifier, null );
                if( id == null ) {
                    id = GetParameter( columnNode, identifier + "_0", null );
                }
                if( id != null ) {

                    ids.Add( id );

                    for( int pidCounter=1; pidCounter < 1000; pidCounter++ ) {
                        id = GetParameter( columnNode, identifier + "_" + pidCounter.ToString(), null );
                        if( id == null ) {
                            break;
                        }

                        ids.Add( id );				
                    }

                }

                return ids;
            }
        }

        /// <summary>
        /// Not a comparer itself but the Tag record on every row: its group number, whether it is
        /// the header, and the group's own sort order and column.
        /// </summary>
        protected class ItemComparer {
            public int GroupNr = -1;
            public bool IsGroupHeader = false;

            public SortOrder GroupSortOrder = SortOrder.None;
            public int GroupSortColumn = -1;

            /// <summary>
            /// Leaves the group sort settings at None and -1, so the comparer's own order and
            /// column apply.
            /// </summary>
            public ItemComparer(int groupNr, bool isGroupHeader) {
                GroupNr = groupNr;
                IsGroupHeader = isGroupHeader;
            }
            public ItemComparer(int groupNr, bool isGroupHeader, SortOrder groupSortOrder, int groupSortColumn) {
                GroupNr = groupNr;
                IsGroupHeader = isGroupHeader;
                GroupSortOrder = groupSortOrder;
                GroupSortColumn = groupSortColumn;
            }
        }
        
        /// <summary>
        /// Orders rows so groups keep their order by GroupNr whichever direction is chosen. Within
        /// a group the header comes first and rows are compared on one column's text. A group sort
        /// override taken from x is written into this comparer's own fields and stays for later
        /// comparisons by the same instance. With order None, or on any exception such as a missing
        /// tag or column, items count as equal.
        /// </summary>
        public class ListViewItemComparer : System.Collections.IComparer {
            private int col;
            private SortOrder sortOrder = SortOrder.None;
            public ListViewItemComparer() {
                col = 0;
            }
            public ListViewItemComparer(int column, SortOrder sortOrder) {
                col = column;
                this.sortOrder = sortOrder;
            }
            public int Compare(object x, object y) {
                try {
                    ListViewItem itemX = (ListViewItem) x;
                    ListViewItem itemY = (ListViewItem) y;

                    ItemComparer cIX = itemX.Tag as ItemComparer;
                    ItemComparer cIY = itemY.Tag as ItemComparer;
                    if( cIX.GroupSortOrder != SortOrder.None ) {
                        sortOrder = cIX.GroupSortOrder;
                    }
                    if (sortOrder == SortOrder.None) {
                        return 0;
                    }
                    if( cIX.GroupSortColumn != -1 ) {
                        col = cIX.GroupSortColumn;
                    }

                    // E.g. a header and a row of group 1 give -1, and a row of group 0 against any
                    // item of group 1 gives -1.
                    int groupCompare = cIX.GroupNr.CompareTo(cIY.GroupNr);
                    if( cIX.IsGroupHeader && !cIY.IsGroupHeader && groupCompare == 0 ) {
                        return -1;
                    }
                    if( !cIX.IsGroupHeader && cIY.IsGroupHeader && groupCompare == 0 ) {
                        return 1;
                    }
                    if( groupCompare != 0 ) {
                        return groupCompare;
                    }

                    string strX = itemX.SubItems[col].Text;
                    string strY = itemY.SubItems[col].Text;

                    // perform a two-string compare where the string is compared by parts first
                    // when both parts are numeric a numerical compare is performed
                    if (sortOrder == SortOrder.Ascending)
                        return StringExt.CompareStringWithNumbers(strX, strY, true);
                    else if (sortOrder == SortOrder.Descending)
                        return StringExt.CompareStringWithNumbers(strY, strX, true);
                    return 0;
                }
                catch( Exception ) {                    
                }
                return 0;
            }
        }

        /// <summary>
        /// Old columns are copied out before clearing so they can be disposed after removal, which
        /// also ends their language subscriptions. A column node that fails to build is logged and
        /// skipped, so later columns move one place left.
        /// </summary>
        protected void RefreshColumns() {
            ColumnHeader[] oldColumns = new ColumnHeader[list.Columns.Count];
            ((ICollection) list.Columns).CopyTo( oldColumns, 0 );
            list.Columns.Clear();
            foreach( ColumnHeader oldColumn in oldColumns ) {
                oldColumn.Dispose();
            }

            XmlNodeList columns = XmlDescription.SelectNodes( "view/columns/column" );

            foreach( XmlNode columnNode in columns ) {

                try {
                    ColumnHeaderExt myColumnHeader = new ColumnHeaderExt( columnNode );

                    list.Columns.Add( myColumnHeader );
                }
                catch( Exception e ) {
                    Evberen.Utility.Logger.ErrorLog.WriteError( e );
                }
            }
        }

        /// <summary>
        /// If the column's xPath matches nothing, reading from the null node throws and is ignored,
        /// giving null; ATTRIBUTE mode also gives null when none of the names exists.
        /// </summary>
        protected string ReadValue( XmlNode node, ColumnHeaderExt myColumnHeader ) {
            string value = null;

            try {
                if( myColumnHeader.xPath != null ) {
                    node = node.SelectSingleNode( myColumnHeader.xPath );
                }

                if( myColumnHeader.readFrom == (int) ColumnHeaderExt.ReadFromMode.ATTRIBUTE ) {
                    value = GetAttribute( node, myColumnHeader.attributeNames, null );
                }
                else if( myColumnHeader.readFrom == (int) ColumnHeaderExt.ReadFromMode.NODE ) {
                    value = node.InnerText;
                }
            }
            catch( Exception ) {
            }

            return value;
        }

        /// <summary>
        /// Subclasses build the row for one data node; the base returns null.
        /// </summary>
        protected virtual ListViewItem GetEntry( XmlNode node ) {

            return null;
        }

        /// <summary>
        /// Keeps the size and changes only the weight; SetLineFontSize below keeps the weight and
        /// changes only the size.
        /// </summary>
        protected void SetLineFontBold(ListViewItem item, bool bold) {
            SetLineFont( item, item.Font.Size, bold );
        }
        protected void SetLineFontSize(ListViewItem item, int size) {
            SetLineFont( item, size, item.Font.Bold );
        }
        /// <summary>
        /// One new font, regular or bold only, is set on the item and each subitem, since subitems
        /// carry their own fonts. Other styles such as italic are not kept.
        /// </summary>
        protected void SetLineFont(ListViewItem item, float size, bool bold) {
            Font releveantFont = null;
            if( bold ) {
                releveantFont = new Font(item.Font.FontFamily, size, FontStyle.Bold);
            }
            else {
                releveantFont = new Font(item.Font.FontFamily, size, FontStyle.Regular);
            }

            item.Font = releveantFont;
            for( int columnCounter=0; columnCounter < item.SubItems.Count; columnCounter++ ) {
                item.SubItems[columnCounter].Font = releveantFont;
            }
        }

        /// <summary>
        /// Returns the attribute's text, or the default when the node is null or the attribute is
        /// missing.
        /// </summary>
        protected static string GetParameter( XmlNode node, string name, string defaultValue ) {
            try {
                return node.Attributes[name].InnerText;
            }
            catch( Exception ) {
                // DO NOT WRITE ANY MESSAGE LOG;
            
            }

            return defaultValue;
        }

        /// <summary>
        /// Same as above after first selecting the child node by xPath, e.g. "showoptions".
        /// </summary>
        protected static string GetParameter( XmlNode node, string xPath, string name, string defaultValue ) {
            try {
                return node.SelectSingleNode( xPath ).Attributes[name].InnerText;
            }
            catch( Exception ) {
                // DO NOT WRITE ANY MESSAGE LOG;

            }

            return defaultValue;
        }
        
        /// <summary>
        /// E.g. names ["value", "val"] on a node with only "val" returns val's text; no match or a
        /// null node gives the default.
        /// </summary>
        protected static string GetAttribute( XmlNode node, ArrayList names, string defaultValue ) {
            try {

                foreach( string name in names ) {
                    XmlAttribute xmlAtt = node.Attributes[name];
                    if( xmlAtt != null ) {
                        return xmlAtt.InnerText;
                    }
                }
            }
            catch( Exception ) {
                // DO NOT WRITE ANY MESSAGE LOG;
            
            }

            return defaultValue;
        }
        
        /// <summary>
        /// Reads "no_value_color" in section "genericview" of the user settings, defaulting to
        /// "#FFFFFF".
        /// </summary>
        protected virtual void LoadConfig() {
            noValueColor = ColorConvert.TransformToColor(Evberen.Utility.Settings.SettingsManager.UserFile.Get("genericview", "no_value_color", "#FFFFFF"));
        }

        /// <summary>
        /// Toggles between Ascending and Descending. A None order, used when no "sortorder" was
        /// configured, stays None, so only groups with their own sort order get reordered. The
        /// clicked column is stored so the next RefreshList sorts the same way.
        /// </summary>
        private void OnColumnClick(object sender, ColumnClickEventArgs e) {
            if ( lastSortOrder == SortOrder.Ascending ) {
                lastSortOrder = SortOrder.Descending;
            }
            else if( lastSortOrder == SortOrder.Descending ) {
                lastSortOrder = SortOrder.Ascending;
            }

            Evberen.Controls.Elements.ListView.ListView myListView = sender as Evberen.Controls.Elements.ListView.ListView;
            if( myListView != null ) {
                myListView.ListViewItemSorter = new ListViewItemComparer(e.Column, lastSortOrder);
                myListView.Sort();
            }

            lastSortColumn = e.Column;
        }

        /// <summary>
        /// Collects the attribute "name" under key "" and each "name.xx" under the upper-cased
        /// suffix. E.g. title="Info" title.de="Infos" gives {"": "Info", "DE": "Infos"}.
        /// </summary>
        protected static System.Collections.Hashtable ReadMultiLanguageText( XmlNode node, string name ) {
            System.Collections.Hashtable hashtable = new System.Collections.Hashtable();

            string startwith = name + ".";

            foreach( XmlAttribute attrib in node.Attributes ) {
                if( attrib.Name == name || attrib.Name.StartsWith(startwith) ) {
                    string language = "";
                    if( attrib.Name.StartsWith(startwith) ) {
                        language = attrib.Name.Substring(startwith.Length);
                    }
                    if( !hashtable.ContainsKey(language) ) {
                        hashtable.Add( language.ToUpper(), attrib.InnerText );
                    }
                }
            }

            return hashtable;
        }

        /// <summary>
        /// Tries the upper-cased current language name, then the part before "-", then "". E.g.
        /// "de-AT" tries "DE-AT", "DE", "". When none match, or on an error (logged), it returns
        /// "".
        /// </summary>
        protected static string GetMultiLanguageString( System.Collections.Hashtable hashtable ) {

            try {
                string language = MultiLanguageManager.Instance.Language.Name;
                language = language.ToUpper();

                string retString = null;
                retString = (string) hashtable[language];
                if( retString == null ) {
                    if( language.IndexOf("-") != -1 ) {
                        // Systemsprache: Umwandeln von Sprache-Land in nur Sprache
                        retString = (string) hashtable[language.Substring(0, language.IndexOf("-"))];
                    }
                    if( retString == null ) {
                        // Standard versuchen
                        retString = (string) hashtable[""];
                    }
                }
                if( retString != null ) {
                    return retString;
                }
            }
            catch( Exception e ) {
                Evberen.Utility.Logger.ErrorLog.WriteError( e );
            }

            return "";
        }

        /// <summary>
        /// Keeps the empty label covering the same area as the list panel.
        /// </summary>
        private void OnResize(object sender, EventArgs e) {
            lblEmptyText.Size = panBoarderMark.Size;
        }

        /// <summary>
        /// Sets the selected row's state to IsItemSelectable, which undoes the selection when
        /// selecting isn't allowed. When no row is selected, for example after that deselection
        /// fires this event again, the index throws and is ignored.
        /// </summary>
        private void OnSelectedIndexChanged(object sender, EventArgs e) {
            try {
                ((System.Windows.Forms.ListView) sender).SelectedItems[0].Selected = IsItemSelectable;
            }
            catch( Exception ) {
            }
        }


    }
}
