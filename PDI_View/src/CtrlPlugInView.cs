/*
 * Shows the controller's object parameters as a tree list. RefreshList copies the object-parameter
 * XML from the manager and turns each obj element into a colored header row. The par elements
 * under each obj become numbered rows, optionally grouped under subfolder rows, and the method
 * recurses through nested obj elements. ShowPageEvent, DataChanged and PreparePrint rebuild both
 * columns and rows, while a language change only retitles the columns. Because every refresh
 * recreates the rows, the selection survives through a Bookmark, which stores the row's full path
 * and finds the matching new row afterwards. Icons are loaded once, at construction, into an image
 * list indexed by upper-cased file name.
 */
namespace PDI_View
{
    using System;
    using System.Drawing;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Xml;
    using System.Reflection;
    using System.IO;

    using PDInfoPlugInBase;
    using PDInfoManager;
    using Evberen.Controls.Elements.TreeListView;
    using Evberen.Controls.Elements.Menu;
    using Evberen.Utility.Printing;
    using Evberen.Utility.Help;

    using Evberen.Utility.Logger;
    using Evberen.Utility.MultiLanguage;
    using Evberen.Utility.Settings;
    using Evberen.Utility.Misc;

    public class CtrlPlugInView : CtrlPlugInBase, IPrintPage, IHelpProvider
    {
        /// <summary>
        /// Prefix of embedded icon resource names; LoadImages skips it plus the following dot to
        /// get the icon key.
        /// </summary>
        private const string EPAS_ICONS_ASSEMBLY_PATH = "PDInfoManager.Resource.Icon_Epas";
        private const int COL_NAME = 0;
        private XmlDocument xmlDoc;

        private System.Drawing.Color listColorDefault;
        private System.Windows.Forms.ColumnHeader colObject;
        private System.Windows.Forms.ColumnHeader colAttribute;
        private System.Windows.Forms.ColumnHeader colValue;
        private System.Windows.Forms.ColumnHeader colComment;

        private System.Windows.Forms.ImageList imageList1;
        private TreeListView list;
        private System.Windows.Forms.ToolTip toolTip1;
        private MLContextMenu contextMenu1;
        private MLMenuItem menuItemExpandCollapse;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Maps a lower-cased logical address or object id to its row; it is filled only while
        /// findLogAddr is set and is emptied at the start of each RefreshList.
        /// </summary>
        private Hashtable logAddrItems = new Hashtable();
        /// <summary>
        /// Maps an upper-cased icon file name such as "DIR.ICO" to its index in imageList1; both
        /// are filled in the same order, so the count before each add is the image's position.
        /// </summary>
        private Hashtable icons = new Hashtable(50);
        /// <summary>
        /// Address requested by the last ShowPageEvent through the "selectlogaddr" parameter, or
        /// null when none was passed.
        /// </summary>
        private String findLogAddr;
        private int dirImageIndex = 0;
        private Bookmark lastSelectedBookmark = null;
        private TreeListViewItem lastSelectedItem = null;
        /// <summary>
        /// True means the next Expand / Collapse All action collapses; it starts false, so the
        /// first use expands everything.
        /// </summary>
        private bool collapse = false;
        private const string UNKNOWN_ICON = "UNKNOWNICON.ICO";

        private Color listColorHeader;
        private Color listColorSubfolder;

        #region Ctor's, Dtor
        public CtrlPlugInView()
        {
            InitializeComponent();

            this.pagename = "view";

            // Has to follow InitializeComponent, which sets ResourceControl to null.
            contextMenu1.ResourceControl = this;

            listColorDefault = list.BackColor;
            // Colors and icons must be ready before any row is built, since GetObjectItem and
            // AddParameters read them.
            LoadConfig();
            LoadImages();
            MultiLanguageManager.Instance.languageChanged += new EventHandler(OnLanguageChanged);
        }
        #endregion

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.colObject = new System.Windows.Forms.ColumnHeader();
            this.colAttribute = new System.Windows.Forms.ColumnHeader();
            this.colValue = new System.Windows.Forms.ColumnHeader();
            this.colComment = new System.Windows.Forms.ColumnHeader();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.list = new TreeListView();
            this.contextMenu1 = new MLContextMenu();
            this.menuItemExpandCollapse = new MLMenuItem();
            this.SuspendLayout();
            // 
            // colObject
            // 
            this.colObject.Text = "Object\\Subfolder\\No.";
            this.colObject.Width = 160;
            // 
            // colAttribute
            // 
            this.colAttribute.Text = "Attribute";
            this.colAttribute.Width = 120;
            // 
            // colValue
            // 
            this.colValue.Text = "Value";
            this.colValue.Width = 400;
            // 
            // colComment
            // 
            this.colComment.Text = "Comment";
            this.colComment.Width = 400;
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // list
            // 
            this.list.Anchor = ((System.Windows.Forms.AnchorStyles.Top|System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right;
            this.list.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                this.colObject,
                                                                                this.colAttribute,
                                                                                this.colValue});
            this.list.ContextMenu = contextMenu1;
            this.list.GridLines = true;
            this.list.Location = new System.Drawing.Point(8, 8);
            this.list.MultiSelect = false;
            this.list.Name = "list";
            this.list.Size = new System.Drawing.Size(608, 384);
            this.list.SmallImageList = this.imageList1;
            this.list.Sorting = System.Windows.Forms.SortOrder.None;
            this.list.TabIndex = 2;
            this.list.BeforeLabelEdit += new Evberen.Controls.Elements.TreeListView.TreeListViewBeforeLabelEditEventHandler(this.OnBeforeLabelEdit);
            this.list.Click += new System.EventHandler(this.OnListClick);
            this.list.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            // 
            // contextMenu1
            // 
            this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                          this.menuItemExpandCollapse});
            this.contextMenu1.ResourceControl = null;
            // 
            // menuItemExpandCollapse
            // 
            this.menuItemExpandCollapse.Index = 0;
            this.menuItemExpandCollapse.Name = "menuItemExpandCollapse";
            this.menuItemExpandCollapse.Url = "contextMenu1.menuItemExpandCollapse";
            this.menuItemExpandCollapse.Text = "Expand / Collapse All";
            this.menuItemExpandCollapse.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // CtrlPlugInView
            // 
            this.Controls.Add(this.list);
            this.Name = "CtrlPlugInView";
            this.Size = new System.Drawing.Size(624, 400);
            this.ResumeLayout(false);

        }
        #endregion

        #region Printing
        /// <summary>
        /// Rebuilds and fully expands the list so the generated HTML holds every row, then returns
        /// true; any exception is logged and false is returned, leaving the list in whatever state
        /// it reached.
        /// </summary>
        public bool PreparePrint(PrintInfo info)
        {
            try
            {
                RefreshColumns();
                RefreshList();
                list.ExpandAll();
                info.Title = MultiLanguageManager.Instance.GetResourceString(this, "displayname");
                info.HTML = Evberen.Utility.Misc.HtmlGenerator.GetHtml(list, "#EBEBEB", false, false);
                return true;
            }
            catch (Exception err)
            {
                ErrorLog.WriteError(err);
            }
            return false;
        }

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

        #region Internals
        /// <summary>
        /// Records the first selected row, or null when nothing is selected, for later bookmarking.
        /// </summary>
        private void SaveLastSelectedItem()
        {
            if (this.list.SelectedItems.Count > 0)
                this.lastSelectedItem = this.list.SelectedItems[0];
            else
                this.lastSelectedItem = null;
        }

        /// <summary>
        /// Toggles between collapsing and expanding the whole tree. Collapsing first bookmarks the
        /// selection by path and scrolls to the first row; expanding reselects the bookmarked row
        /// and ignores any failure in doing so.
        /// </summary>
        private void CollapseExpandList()
        {
            if (this.list.ItemsCount == 0)
                return;

            if (collapse)
            {
                SaveLastSelectedItem();
                lastSelectedBookmark = new Bookmark(lastSelectedItem);

                this.list.CollapseAll();

                if (this.list.Items.Count > 0)
                    this.list.Items[0].EnsureVisible();
            }
            else
            {
                this.list.ExpandAll();

                try { EnsureVisible(lastSelectedBookmark.FindItem(this.list.Items), true); }
                catch (Exception) { }
            }
            collapse = !collapse;
        }

        /// <summary>
        /// Scrolls the item's last child into view before the item itself, so the item ends up
        /// shown together with as many of its children as fit. With select false the item is
        /// deselected rather than left unchanged.
        /// </summary>
        private void EnsureVisible(TreeListViewItem item, bool select)
        {
            if (item == null)
                return;

            if (item.Items.Count > 0)
                item.Items[item.Items.Count - 1].EnsureVisible();

            item.EnsureVisible();

            if (select)
            {
                this.list.TabIndex = 0;
                this.list.Focus();
            }

            item.Selected = select;
        }

        /// <summary>
        /// Reads the header and subfolder row colors from the user settings, defaulting to #c0FFc0
        /// and #d0d0d0.
        /// </summary>
        private void LoadConfig()
        {
            listColorHeader = ColorConvert.TransformToColor(SettingsManager.UserFile.Get("plcconfiguration", "list_color_header", "#c0FFc0"));
            listColorSubfolder = ColorConvert.TransformToColor(SettingsManager.UserFile.Get("plcconfiguration", "list_color_subfolder", "#d0d0d0"));
        }
        #endregion
        #region interface implementation - only for interne qualification
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public override void ShowPageEvent(Hashtable parameters, bool isTop)
        {
            // A missing parameter yields null, which turns off address collection and lookup in
            // RefreshList.
            findLogAddr = parameters["selectlogaddr"] as String;
            RefreshColumns();
            RefreshList();
            this.list.Refresh();
        }

        /// <summary>
        /// Returns the single data id this view depends on.
        /// </summary>
        public override ArrayList GetDataIds()
        {
            ArrayList list = new ArrayList();
            list.Add("pdinfo/data/controller/objectpar");
            return list;
        }

        public override void DataChanged()
        {
            RefreshColumns();
            RefreshList();
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Retitles each existing column from a resource keyed by its index, e.g.
        /// "taskconfigurationcolumn_2" for the third column.
        /// </summary>
        private void RefreshColumns()
        {
            string resString;

            for (int i = 0; i < this.list.Columns.Count; i++)
            {
                resString = MultiLanguageManager.Instance.GetResourceString(this.GetType(),  "taskconfigurationcolumn_" + i.ToString());
                this.list.Columns[i].Text = resString;
            }
        }

        private void RefreshList()
        {
            Cursor backupCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;

            logAddrItems.Clear();
            // The bookmark is taken before the rows are cleared, because the old row objects are
            // discarded and only their path can be matched in the rebuilt tree.
            lastSelectedBookmark = new Bookmark(lastSelectedItem);

            try
            {
                xmlDoc = new XmlDocument();
                // A node from another document must be imported before it can be appended; the
                // deep copy gives the following queries their own snapshot.
                xmlDoc.AppendChild(xmlDoc.ImportNode(Manager.Instance.Data.GetObjectPar(),true));

                if (list.Items.Count > 0)
                    list.Items.Clear();

                // Without an objectpar/obj root, root is null and the next calls throw
                // NullReferenceException, which is caught below without logging and leaves the
                // list empty.
                XmlNode root = xmlDoc.SelectSingleNode("objectpar/obj");
                TreeListViewItem item = GetObjectItem(root);
                list.Items.Add(item);
                AddParameters(item, root);
                
                XmlNodeList lst = root.SelectNodes("obj");
                AddItemsRecursive(item, lst);
            }
            catch (NullReferenceException) { }
            catch (InvalidOperationException) { }
            catch (Exception e)
            {
                ErrorLog.WriteError(e);
            }
            finally
            {
                //Display selected item
                try
                {
                    // A requested address takes precedence over the user's previous selection: its
                    // row is expanded and becomes the new bookmark.
                    if (findLogAddr != null)
                    {
                        TreeListViewItem itemLogAddr = this.GetItemByLogAddr(findLogAddr);
                        if (itemLogAddr != null)
                        {
                            this.lastSelectedItem = itemLogAddr;
                            this.lastSelectedItem.Expand();
                            lastSelectedBookmark = new Bookmark(lastSelectedItem);
                        }
                    }
                    // FindItem returns null when nothing matches, and EnsureVisible then does
                    // nothing.
                    this.EnsureVisible(lastSelectedBookmark.FindItem(this.list.Items), true);
                }
                catch (Exception) { }

                // Restored in finally so the wait cursor does not outlive the refresh, whether it
                // succeeded or failed.
                this.Cursor = backupCursor;
            }
        }

        /// <summary>
        /// Looks up the upper-cased icon1 attribute in icons; a missing attribute, or an unknown
        /// name whose lookup yields null and fails the cast, falls back to UNKNOWN_ICON's index.
        /// </summary>
        private int GetIconIndex(XmlNode objectNode)
        {
            try
            {
                string icon1 = objectNode.Attributes["icon1"].InnerText.ToUpper();
                return (int)icons[icon1];
            }
            catch (Exception)
            {
                return (int)icons[UNKNOWN_ICON]; //icon not found
            }
        }

        /// <summary>
        /// Builds a header row for an obj element: name in the first column, an empty attribute
        /// cell, the objectid in the value column and an empty trailing cell, all in the header
        /// color. The name, id and objectid attributes are required; a missing one throws.
        /// </summary>
        private TreeListViewItem GetObjectItem(XmlNode node)
        {
            int iconIndex = GetIconIndex(node);
            TreeListViewItem item = new TreeListViewItem(node.Attributes["name"].InnerText, iconIndex);
            item.Tag = node.Attributes["id"].InnerText;
			item.ImageIndex = GetIconIndex(node);
            item.SubItems.Add("");
            item.SubItems.Add(node.Attributes["objectid"].InnerText);
            item.SubItems.Add("");

            item.BackColor = listColorHeader;
            for (int i = 0; i < item.SubItems.Count; i++)
				item.SubItems[i].BackColor = listColorHeader;

            AddLogAddrAndItem(node, "id", item);

            return item;
        }

        /// <summary>
        /// Records only while an address is being searched; keys are lower-cased, and for a
        /// duplicate address the first row is kept.
        /// </summary>
        private void AddLogAddrAndItem(XmlNode node, string parameterName, TreeListViewItem item)
        {
            if (this.findLogAddr != null && node.Attributes[parameterName] != null)
            {
                string addr = node.Attributes[parameterName].InnerText.ToLower();
                if (!logAddrItems.ContainsKey(addr))
                    logAddrItems.Add(addr, item);
            }
        }

        private TreeListViewItem GetItemByLogAddr(string logAddr)
        {
            // Lower-cases like AddLogAddrAndItem, so matching ignores case; an unknown address
            // returns null.
            return (TreeListViewItem)logAddrItems[logAddr.ToLower()];
        }

        /// <summary>
        /// Builds a parameter row with empty text, which AddParameters later numbers, then the pid
        /// and the value, converted by fieldtype when that attribute exists. If reading or
        /// converting the value fails, that cell is skipped and the following empty cell lands in
        /// the value column.
        /// </summary>
        private TreeListViewItem GetParameterItem(XmlNode node)
        {
            TreeListViewItem item = new TreeListViewItem("");
            // AddParameters overwrites this tag with the group number, so afterwards the address
            // is reachable only through logAddrItems.
            item.Tag = node.Attributes["logaddr"].InnerText;
            item.SubItems.Add(node.Attributes["pid"].InnerText);

            try
            {
                string text = node.Attributes["value"].InnerText;
                XmlNode fieldType = node.Attributes["fieldtype"];
                if (fieldType != null)
                    text = DataConverter.ConvertValueByFieldtype(fieldType.InnerText, text);
                item.SubItems.Add(text);
            }
            catch (Exception) { }

            item.SubItems.Add("");
            AddLogAddrAndItem(node, "logaddr", item);

            return item;
        }

        /// <summary>
        /// Collects icon files from the embedded resources and, when a path is set, from the
        /// external ConfigFiles folder; each entry's flag tells whether its key is a resource name
        /// (true) or a file path (false).
        /// </summary>
        private void LoadImages()
        {
            imageList1.Images.Clear();
            icons.Clear();
            ImageList imgList = new ImageList();

            Assembly assembly = typeof(Manager).Assembly;

            string externPath = null;
            if (Global.ExternalResourcePath != null)
                externPath = Global.ExternalResourcePath + "\\Epas\\ConfigFiles";

            Hashtable allFiles = PDInfoManager.Helper.Resource.ResourceHandler.GetAllFilesAndFilterDuplicates(externPath, assembly, EPAS_ICONS_ASSEMBLY_PATH, false);
            // Example: "PDINFOMANAGER.RESOURCE.ICON_EPAS.DIR.ICO" becomes "DIR.ICO" once the
            // prefix and its dot are skipped.
            int stripIndex = EPAS_ICONS_ASSEMBLY_PATH.Length + 1;

            foreach (string key in allFiles.Keys)
            {
                string icoFile = key;
                string name = icoFile.ToUpper();
                // Only .ico files are used; the check ignores case because name is upper-cased.
                if (name.EndsWith(".ICO"))
                {
                    Stream stream = null;
                    if ((bool)allFiles[key])
                        stream = assembly.GetManifestResourceStream(key);
                    else
                        stream = new FileStream(key, FileMode.Open, FileAccess.Read);

                    Bitmap bm = new Bitmap(stream);
                    imageList1.Images.Add(bm);
                    if ((bool)allFiles[key])
                        icons.Add(name.Substring(stripIndex), icons.Count);
                    else
                        icons.Add(name.Substring(name.LastIndexOf(@"\") + 1), icons.Count);
                }
            }

            // Subfolder rows use DIR.ICO when present, otherwise the unknown icon.
            dirImageIndex = icons.ContainsKey("DIR.ICO") ? (int)icons["DIR.ICO"] : (int)icons[UNKNOWN_ICON];
        }

        /// <summary>
        /// Adds the par children of node under itemA, ordered by their group attribute, which
        /// defaults to 1; a non-numeric value makes int.Parse throw out to RefreshList.
        /// </summary>
        private void AddParameters(TreeListViewItem itemA, XmlNode node)
        {
            XmlNodeList lst = node.SelectNodes("par");
            if (lst != null)
            {
                ArrayList sort = new ArrayList(20);

                foreach (XmlNode item in lst)
                {
                    XmlNode attrGroup = item.Attributes["group"];
                    int group = 1;
                    if (attrGroup != null)
                        group = int.Parse(attrGroup.InnerText);

                    TreeListViewItem itemB = GetParameterItem(item);
                    itemB.Tag = group;
                    sort.Add(itemB);
                }

                //bubblesort 
                for (int i = 0; i < sort.Count - 1; i++)
                {
                    for (int k = 0; k < sort.Count - 1 - i; k++)
                    {
                        TreeListViewItem one = (TreeListViewItem)sort[k];
                        TreeListViewItem two = (TreeListViewItem)sort[k + 1];

                        // Swapping only when the group is strictly smaller keeps the sort stable,
                        // so parameters within one group keep their document order.
                        if ((int)two.Tag < (int)one.Tag)
                        {
                            TreeListViewItem temp = one;
                            sort[k] = two;
                            sort[k + 1] = temp;
                        }
                    }
                }
        
                //add sorted items
                int oldgroup = -1;
                // Counts the distinct groups seen so far; it picks the subfolder title attribute
                // and is not the group value. For groups 1, 1, 3 the subfolders are titled from
                // group0 and group1.
                int newgroup = 0;
                // Row number inside the current group, restarting at 1 for each group.
                int pos = 1;
                TreeListViewItem itempr = null;

                for (int i = 0; i < sort.Count; i++)
                {
                    TreeListViewItem item = (TreeListViewItem)sort[i];
                    int tmp = (int)item.Tag;
                    if (oldgroup != tmp)
                    {
                        // When countgroups is absent or "0", rows go directly under the object row
                        // without subfolders.
                        if (Evberen.Utility.Misc.XmlHelper.GetAttribute(node, "countgroups", "0") == "0")
                        {
                            itempr = null;
                        }
                        else
                        {
                            // The title attribute must exist for every distinct group, or reading
                            // InnerText from the missing attribute throws.
                            itempr = new TreeListViewItem(node.Attributes["group" + newgroup.ToString()].InnerText, dirImageIndex);

                            itempr.BackColor = listColorSubfolder;

                            // Two extra cells are added so the subfolder color spans the first
                            // three columns.
                            for (int k = 0; k < 2; k++)
                            {
                                itempr.SubItems.Add("");

                                itempr.SubItems[k + 1].BackColor = listColorSubfolder;
                            }

                            itemA.Items.Add(itempr);
                        }
                        newgroup++;
                        pos = 1;
                    }

                    // The number replaces the empty first-column text, e.g. 1, 2, 3 within a
                    // group.
                    item.Text = pos.ToString();

                    if (itempr != null)
                        itempr.Items.Add(item);
                    else
                        itemA.Items.Add(item);

                    oldgroup = tmp;
                    pos++;
                }
            }
        }

        /// <summary>
        /// Depth-first: each obj element gets its header row, then its parameters, then its own
        /// nested obj elements, mirroring the XML hierarchy.
        /// </summary>
        private void AddItemsRecursive(TreeListViewItem parent, XmlNodeList nodes)
        {
            if (nodes == null || parent == null)
                return;

            foreach (XmlNode node in nodes)
            {
                TreeListViewItem item = this.GetObjectItem(node);
                parent.Items.Add(item);
                AddParameters(item, node);

                XmlNodeList lst = node.SelectNodes("obj");
                AddItemsRecursive(item, lst);
            }
        }
        #endregion

        #region Eventhandlers
        private void btnTest_Click(object sender, System.EventArgs e)
        {
            this.LoadImages();
            this.xmlDoc = new XmlDocument();

            this.xmlDoc = new XmlDocument();
            Assembly thisassembly = typeof(Manager).Assembly;
            Stream stream = thisassembly.GetManifestResourceStream("PDInfoManager.Test.PDInfo_test.xml");
            this.xmlDoc.Load(stream);

            RefreshColumns();
            RefreshList();
        }

        private void OnBeforeLabelEdit(object sender, Evberen.Controls.Elements.TreeListView.TreeListViewBeforeLabelEditEventArgs e)
        {
            // Only column index 3 may be edited; every other label edit is cancelled.
            if (e.ColumnIndex != 3)
                e.Cancel = true;
        }

        /// <summary>
        /// Shows the hovered cell's text as the tooltip, prefixed with the parent's full path in
        /// brackets. Any exception, such as a cell index beyond the row's cells, clears the
        /// tooltip.
        /// </summary>
        private void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                TreeListViewItem item;
                int subItemIndex = this.list.GetSubItemAt(e.X, e.Y, out item);
                if (item != null)
                {
                    string tip = item.SubItems[subItemIndex].Text;
                    string tipHead = "";
                    if (item.Parent != null)
                        tipHead = tipHead + "[" + item.Parent.FullPath + "] ";

                    tip = tipHead + tip;
                    toolTip1.SetToolTip(this.list, tip);
                }
                else
                    toolTip1.SetToolTip(this.list, null);
            }
            catch (Exception) 
            {
                toolTip1.SetToolTip(this.list, null);
            }
        }

        private void menuItem1_Click(object sender, System.EventArgs e)
        {
            CollapseExpandList();
        }

        /// <summary>
        /// Keeps lastSelectedItem current so the next refresh or collapse can bookmark it.
        /// </summary>
        private void OnListClick(object sender, EventArgs e)
        {
            SaveLastSelectedItem();
        }

        /// <summary>
        /// Only the column titles are refreshed here; rows are not rebuilt.
        /// </summary>
        private void OnLanguageChanged(object sender, System.EventArgs e)
        {
            RefreshColumns();
        }
        #endregion

        #region helper class
        /// <summary>
        /// Remembers a row by FullPath so the equivalent row can be found after the rows are
        /// recreated.
        /// </summary>
        protected class Bookmark
        {
            public string path;
            private bool isOk;

            /// <summary>
            /// A null item makes FullPath throw; the bookmark is then marked unusable and FindItem
            /// returns null.
            /// </summary>
            public Bookmark(TreeListViewItem item)
            {
                isOk = false;
                try
                {
                    path = item.FullPath;
                    isOk = true;
                }
                catch (Exception){}
            }

            /// <summary>
            /// Preorder depth-first search; the first row whose FullPath matches wins, so rows with
            /// identical paths resolve to the earliest one.
            /// </summary>
            public TreeListViewItem FindItem(TreeListViewItemCollection items)
            {
                if (!isOk)
                    return null;

                foreach (TreeListViewItem item in items)
                {
                    if (item.FullPath == path)
                        return item;

                    TreeListViewItem subitem = FindItem(item.Items);

                    if (subitem != null)
                        return subitem;
                }

                return null;
            }
        }
        #endregion

        public override void HelpRequestedExt(object sender, Evberen.Utility.Help.HelpEventArgsExt helpEventArgsExt)
        {
        }
    }
}
