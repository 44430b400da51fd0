/*
 * Lets the user choose which columns a column set shows and in what order, and create or delete
 * sets in that set's parent collection. The combo box lists the collection's set names. Selecting
 * a name writes the right-hand list back into the previously shown set, then loads the chosen set.
 * The right-hand list holds the set's columns in display order, with each width kept in the item's
 * Tag. The left-hand list holds every data element that is not hidden and not already used. Edits
 * live only in the list controls until SaveCurrentListToCurrentColumnset copies them into the set,
 * which it never does for read-only sets.
 */
#region using

using System;
using System.Windows.Forms;


using Evberen.Utility.MultiLanguage;

using Evberen.Netmanage.Core;
using Evberen.Netmanage.Core.Controller;
using Evberen.Netmanage.Core.Reference;
using Evberen.Netmanage.Core.List;
#endregion
namespace Evberen.Netmanage.Controls
{
    public class FrmSelectColumns : System.Windows.Forms.Form
    {
        /// <summary>
        /// Supplies NetmanagePreferences, which gives the data elements and their default widths;
        /// it stays null with the parameterless constructor, and then RefreshAllLists does nothing.
        /// </summary>
        private Evberen.Netmanage.Core.CoreEntry coreEntry;
        /// <summary>
        /// Taken from the edited set's ParentCollection; the combo box names come from it, and sets
        /// created or deleted here are written to it.
        /// </summary>
        private Evberen.Netmanage.Core.List.ListColumnSetCollection listColumnSetCollection;

        private GlacialComponents.Controls.GlacialList listCurrentColumns;
        private Evberen.Controls.Elements.XPButton btnUp;
        private Evberen.Controls.Elements.XPButton btnDown;
        private Evberen.Controls.Elements.XPButton btnCancel;
        private GlacialComponents.Controls.GlacialList listPossibleColumns;
        private Evberen.Controls.Elements.XPButton btnRemove;
        private Evberen.Controls.Elements.XPButton btnAdd;
        private System.Windows.Forms.Label lblTemplateList;
        private System.Windows.Forms.Label lblCurrentList;
        private System.Windows.Forms.GroupBox grpColumnSetDefinition;
        private System.Windows.Forms.ComboBox cmbListColumnSets;
        private Evberen.Controls.Elements.XPButton btnOK;
        private System.Windows.Forms.ImageList imageList1;
        private Evberen.Controls.Elements.XPButton btnCopyColumnSet;
        private Evberen.Controls.Elements.XPButton btnRemoveColumnSet;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The set shown in the right-hand list and the target of every save; it is replaced each
        /// time the combo box selection loads another set.
        /// </summary>
        private Evberen.Netmanage.Core.List.ListColumnSet currentListColumnSet;
        /// <summary>
        /// Stays false until RefreshAllLists has filled the right-hand list from a real set, so the
        /// first combo box selection does not save the empty list and wipe out the set's columns.
        /// </summary>
        bool currentColumnListWasLoaded = false;

        /// <summary>
        /// Deletes the sets stored under the two fixed names "All" and "Default" from the
        /// collection.
        /// </summary>
        private void RemoveDefaultColumns()
        {
            listColumnSetCollection.Remove("All");
            listColumnSetCollection.Remove("Default");
        }

        /// <summary>
        /// Builds the default set and the all-columns set from preferences and marks both
        /// read-only, so the dialog disables editing for them and never saves into them; each is
        /// stored under its own Name, replacing any entry with that name.
        /// </summary>
        private void AddDefaultColumns()
        {
            NetmanagePreferences np = coreEntry.NetmanagePreferences;

            ListColumnSet def = listColumnSetCollection.GetDefaultListColumnSet(np);
            def.ReadOnly = true;
            listColumnSetCollection[def.Name] = def;

            ListColumnSet all = listColumnSetCollection.GetAllListColumnSet(np);
            all.ReadOnly = true;
            listColumnSetCollection[all.Name] = all;
        }

        /// <summary>
        /// Linear, case-sensitive search of the right-hand list by first sub-item text; returns the
        /// first matching position, or -1 when none matches.
        /// </summary>
        private int getIndex(string name)
        {
            for (int i = 0; i < listCurrentColumns.Items.Count; i++)
            {
                if (listCurrentColumns.Items[i].SubItems[0].Text == name)
                {
                    return i;
                }
            }
            return -1;
        }


        /// <summary>
        /// At run time the designer's placeholder rows are cleared, so both lists start empty until
        /// a set is loaded.
        /// </summary>
        public FrmSelectColumns()
        {
            InitializeComponent();


            #region if !designingMode fill listbox
            if (!this.DesignMode)
            {
                listPossibleColumns.Items.Clear();
                listPossibleColumns.Refresh();

                listCurrentColumns.Items.Clear();
                listCurrentColumns.Refresh();
            }
            #endregion
        }

        /// <summary>
        /// RefreshColumnSetCollectionList selects index 0, which fires the combo handler and loads
        /// the alphabetically first set. Selecting the passed set's name afterwards loads that set.
        /// If its name is missing, the first listed set stays current instead of the passed one.
        /// Any exception is swallowed, including a null set, so the form can open only partly
        /// filled.
        /// </summary>
        public FrmSelectColumns(
            Evberen.Netmanage.Core.CoreEntry coreEntry,
            ListColumnSet listColumnSet)
            : this()
        {
            try
            {
                this.coreEntry = coreEntry;
                this.currentListColumnSet = listColumnSet;
                this.listColumnSetCollection = listColumnSet.ParentCollection;
                //--------------------
                this.RefreshColumnSetCollectionList();

                // The index refers to the sorted combo box order, because Sorted is true.
                int idx = cmbListColumnSets.Items.IndexOf(listColumnSet.Name);

                if (idx >= 0)
                {
                    cmbListColumnSets.SelectedIndex = idx;
                }

                //--------------------

                //--------------------
                MultiLanguageManager.Instance.RegisterControl(this);
                //--------------------
            }
            catch
            {
                //don't show error msg... it annoys user
            }
        }

        /// <summary>
        /// gets/sets ListColumnSet that will be edited
        /// </summary>
        public ListColumnSet ListColumnSet
        {
            get
            {
                return this.currentListColumnSet;
            }
            // Reloads both lists for the new set, but changes neither the combo box selection nor
            // any saved data.
            set
            {
                this.currentListColumnSet = value;
                RefreshAllLists();
            }
        }


        /// <summary>
        /// Rebuilds the names and keeps the old selected index when it is still in range, otherwise
        /// falls back to 0; for example, old index 3 with only 2 names selects 0. Because the names
        /// are sorted, the same index can now point to a different name, and setting it triggers
        /// the combo handler that loads that set.
        /// </summary>
        private void RefreshColumnSetCollectionList()
        {
            int index = cmbListColumnSets.SelectedIndex;
            cmbListColumnSets.Items.Clear();

            cmbListColumnSets.Items.AddRange(listColumnSetCollection.GetNames());

            if (cmbListColumnSets.Items.Count > 0)
            {
                if (index >= 0 && index < cmbListColumnSets.Items.Count)
                {
                    cmbListColumnSets.SelectedIndex = index;
                }
                else
                {
                    cmbListColumnSets.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// fills current List and available Treeview with node fields
        /// </summary>
        private void RefreshAllLists()
        {
            // Both coreEntry and a set are needed; if either is missing, the lists keep their
            // current contents.
            if (coreEntry == null)
            {
                return;
            }

            if (currentListColumnSet == null)
            {
                return;
            }

            //--------------------------------------------------
            listCurrentColumns.Items.Clear();

            GlacialComponents.Controls.GLItem item;

            foreach (ListColumn lc in
                currentListColumnSet.ListColumns)
            {
                item = listCurrentColumns.Items.Add(lc.Name);
                // The width is stored as a boxed int; SaveCurrentListToCurrentColumnset casts it
                // back with (int).
                item.Tag = lc.Width;
            }
            //--------------------------------------------------

            //--------------------------------------------------
            listPossibleColumns.Items.Clear();
            foreach (DataElement de in this.coreEntry.NetmanagePreferences.DataElements)
            {
                if (!de.HideInList)
                {
                    if (getIndex(de.Name) == -1)
                    {
                        // The argument is an assignment expression, so it evaluates to the string
                        // de.Name and the string overload of Add is used; these items get no width
                        // Tag until btnAdd_Click moves them across.
                        listPossibleColumns.Items.Add(new GlacialComponents.Controls.GLItem().Text = de.Name);
                    }
                }
            }

            // The stored sort state is reset before sorting by name, so every refresh starts the
            // sort from the same state.
            listPossibleColumns.Columns[0].LastSortState = GlacialComponents.Controls.SortDirections.SortDescending;
            listPossibleColumns.SortColumn(0);
            //--------------------------------------------------


            listPossibleColumns.Refresh();
            listCurrentColumns.Refresh();

            currentColumnListWasLoaded = true;
        }

        #region Component Designer generated code
        //------------------------------------------------------------------------------
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The right-hand list is saved here only when DialogResult is OK, which
            // btnAccept_Click sets just before saving. Unregistering pairs with the
            // RegisterControl call in the constructor.
            if (disposing)
            {
                // The list is saved on disposal only when the dialog was accepted.
                if (this.DialogResult == DialogResult.OK)
                {
                    SaveCurrentListToCurrentColumnset();
                }

                //--------------------
                MultiLanguageManager.Instance.UnRegisterControl(this);
                //--------------------

                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer layout. Double-clicking the left list adds columns and double-clicking the
        /// right list removes them; the placeholder rows appear only in the designer.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            GlacialComponents.Controls.GLColumn glColumn2 = new GlacialComponents.Controls.GLColumn();
            GlacialComponents.Controls.GLItem glItem1 = new GlacialComponents.Controls.GLItem();
            GlacialComponents.Controls.GLSubItem glSubItem1 = new GlacialComponents.Controls.GLSubItem();
            GlacialComponents.Controls.GLSubItem glSubItem2 = new GlacialComponents.Controls.GLSubItem();
            GlacialComponents.Controls.GLItem glItem2 = new GlacialComponents.Controls.GLItem();
            GlacialComponents.Controls.GLSubItem glSubItem3 = new GlacialComponents.Controls.GLSubItem();
            GlacialComponents.Controls.GLSubItem glSubItem4 = new GlacialComponents.Controls.GLSubItem();
            GlacialComponents.Controls.GLItem glItem3 = new GlacialComponents.Controls.GLItem();
            GlacialComponents.Controls.GLSubItem glSubItem5 = new GlacialComponents.Controls.GLSubItem();
            GlacialComponents.Controls.GLSubItem glSubItem6 = new GlacialComponents.Controls.GLSubItem();
            GlacialComponents.Controls.GLItem glItem4 = new GlacialComponents.Controls.GLItem();
            GlacialComponents.Controls.GLSubItem glSubItem7 = new GlacialComponents.Controls.GLSubItem();
            GlacialComponents.Controls.GLSubItem glSubItem8 = new GlacialComponents.Controls.GLSubItem();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmSelectColumns));
            GlacialComponents.Controls.GLColumn glColumn1 = new GlacialComponents.Controls.GLColumn();
            GlacialComponents.Controls.GLItem glItem5 = new GlacialComponents.Controls.GLItem();
            GlacialComponents.Controls.GLSubItem glSubItem9 = new GlacialComponents.Controls.GLSubItem();
            GlacialComponents.Controls.GLItem glItem6 = new GlacialComponents.Controls.GLItem();
            GlacialComponents.Controls.GLSubItem glSubItem10 = new GlacialComponents.Controls.GLSubItem();
            GlacialComponents.Controls.GLItem glItem7 = new GlacialComponents.Controls.GLItem();
            GlacialComponents.Controls.GLSubItem glSubItem11 = new GlacialComponents.Controls.GLSubItem();
            this.listCurrentColumns = new GlacialComponents.Controls.GlacialList();
            this.btnUp = new Evberen.Controls.Elements.XPButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnDown = new Evberen.Controls.Elements.XPButton();
            this.btnOK = new Evberen.Controls.Elements.XPButton();
            this.btnCancel = new Evberen.Controls.Elements.XPButton();
            this.listPossibleColumns = new GlacialComponents.Controls.GlacialList();
            this.btnRemove = new Evberen.Controls.Elements.XPButton();
            this.btnAdd = new Evberen.Controls.Elements.XPButton();
            this.lblTemplateList = new System.Windows.Forms.Label();
            this.lblCurrentList = new System.Windows.Forms.Label();
            this.grpColumnSetDefinition = new System.Windows.Forms.GroupBox();
            this.cmbListColumnSets = new System.Windows.Forms.ComboBox();
            this.btnCopyColumnSet = new Evberen.Controls.Elements.XPButton();
            this.btnRemoveColumnSet = new Evberen.Controls.Elements.XPButton();
            this.grpColumnSetDefinition.SuspendLayout();
            this.SuspendLayout();
            // 
            // listCurrentColumns
            // 
            this.listCurrentColumns.AllowColumnResize = true;
            this.listCurrentColumns.AllowMultiselect = true;
            this.listCurrentColumns.AlternateBackground = System.Drawing.Color.LightBlue;
            this.listCurrentColumns.AlternatingColors = true;
            this.listCurrentColumns.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.listCurrentColumns.AutoHeight = true;
            this.listCurrentColumns.BackColor = System.Drawing.Color.White;
            this.listCurrentColumns.BackgroundStretchToFit = true;
            glColumn2.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
            glColumn2.CheckBoxes = false;
            glColumn2.ExternalComparer = null;
            glColumn2.ImageIndex = -1;
            glColumn2.IpSort = false;
            glColumn2.Name = "colName";
            glColumn2.NumericSort = false;
            glColumn2.Text = "Name";
            glColumn2.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            glColumn2.Width = 195;
            this.listCurrentColumns.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
            glColumn2});
            this.listCurrentColumns.ControlStyle = GlacialComponents.Controls.GLControlStyles.XP;
            this.listCurrentColumns.FullRowSelect = true;
            this.listCurrentColumns.GridColor = System.Drawing.Color.LightGray;
            this.listCurrentColumns.GridLines = GlacialComponents.Controls.GLGridLines.gridBoth;
            this.listCurrentColumns.GridLineStyle = GlacialComponents.Controls.GLGridLineStyles.gridSolid;
            this.listCurrentColumns.GridTypes = GlacialComponents.Controls.GLGridTypes.gridOnExists;
            this.listCurrentColumns.HeaderHeight = 22;
            this.listCurrentColumns.HeaderVisible = true;
            this.listCurrentColumns.HeaderWordWrap = false;
            this.listCurrentColumns.HotColumnTracking = false;
            this.listCurrentColumns.HotItemTracking = false;
            this.listCurrentColumns.HotTrackingColor = System.Drawing.Color.LightGray;
            this.listCurrentColumns.HoverEvents = false;
            this.listCurrentColumns.HoverTime = 1;
            this.listCurrentColumns.ImageList = null;
            this.listCurrentColumns.ItemHeight = 17;
            glItem1.BackColor = System.Drawing.Color.White;
            glItem1.ForeColor = System.Drawing.Color.Black;
            glItem1.RowBorderColor = System.Drawing.Color.Black;
            glItem1.RowBorderSize = 0;
            glSubItem1.BackColor = System.Drawing.Color.Empty;
            glSubItem1.Checked = false;
            glSubItem1.ForceText = false;
            glSubItem1.ForeColor = System.Drawing.Color.Black;
            glSubItem1.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            glSubItem1.ImageIndex = -1;
            glSubItem1.Text = "aaaa";
            glSubItem2.BackColor = System.Drawing.Color.Empty;
            glSubItem2.Checked = false;
            glSubItem2.ForceText = false;
            glSubItem2.ForeColor = System.Drawing.Color.Black;
            glSubItem2.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            glSubItem2.ImageIndex = -1;
            glSubItem2.Text = "";
            glItem1.SubItems.AddRange(new GlacialComponents.Controls.GLSubItem[] {
            glSubItem1,
            glSubItem2});
            glItem1.Text = "aaaa";
            glItem2.BackColor = System.Drawing.Color.White;
            glItem2.ForeColor = System.Drawing.Color.Black;
            glItem2.RowBorderColor = System.Drawing.Color.Black;
            glItem2.RowBorderSize = 0;
            glSubItem3.BackColor = System.Drawing.Color.Empty;
            glSubItem3.Checked = false;
            glSubItem3.ForceText = false;
            glSubItem3.ForeColor = System.Drawing.Color.Black;
            glSubItem3.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            glSubItem3.ImageIndex = -1;
            glSubItem3.Text = "bbbbbbb";
            glSubItem4.BackColor = System.Drawing.Color.Empty;
            glSubItem4.Checked = false;
            glSubItem4.ForceText = false;
            glSubItem4.ForeColor = System.Drawing.Color.Black;
            glSubItem4.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            glSubItem4.ImageIndex = -1;
            glSubItem4.Text = "";
            glItem2.SubItems.AddRange(new GlacialComponents.Controls.GLSubItem[] {
            glSubItem3,
            glSubItem4});
            glItem2.Text = "bbbbbbb";
            glItem3.BackColor = System.Drawing.Color.White;
            glItem3.ForeColor = System.Drawing.Color.Black;
            glItem3.RowBorderColor = System.Drawing.Color.Black;
            glItem3.RowBorderSize = 0;
            glSubItem5.BackColor = System.Drawing.Color.Empty;
            glSubItem5.Checked = false;
            glSubItem5.ForceText = false;
            glSubItem5.ForeColor = System.Drawing.Color.Black;
            glSubItem5.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            glSubItem5.ImageIndex = -1;
            glSubItem5.Text = "ccccccccc";
            glSubItem6.BackColor = System.Drawing.Color.Empty;
            glSubItem6.Checked = false;
            glSubItem6.ForceText = false;
            glSubItem6.ForeColor = System.Drawing.Color.Black;
            glSubItem6.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            glSubItem6.ImageIndex = -1;
            glSubItem6.Text = "";
            glItem3.SubItems.AddRange(new GlacialComponents.Controls.GLSubItem[] {
            glSubItem5,
            glSubItem6});
            glItem3.Text = "ccccccccc";
            glItem4.BackColor = System.Drawing.Color.White;
            glItem4.ForeColor = System.Drawing.Color.Black;
            glItem4.RowBorderColor = System.Drawing.Color.Black;
            glItem4.RowBorderSize = 0;
            glSubItem7.BackColor = System.Drawing.Color.Empty;
            glSubItem7.Checked = false;
            glSubItem7.ForceText = false;
            glSubItem7.ForeColor = System.Drawing.Color.Black;
            glSubItem7.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            glSubItem7.ImageIndex = -1;
            glSubItem7.Text = "ddddddddddd";
            glSubItem8.BackColor = System.Drawing.Color.Empty;
            glSubItem8.Checked = false;
            glSubItem8.ForceText = false;
            glSubItem8.ForeColor = System.Drawing.Color.Black;
            glSubItem8.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            glSubItem8.ImageIndex = -1;
            glSubItem8.Text = "";
            glItem4.SubItems.AddRange(new GlacialComponents.Controls.GLSubItem[] {
            glSubItem7,
            glSubItem8});
            glItem4.Text = "ddddddddddd";
            this.listCurrentColumns.Items.AddRange(new GlacialComponents.Controls.GLItem[] {
            glItem1,
            glItem2,
            glItem3,
            glItem4});
            this.listCurrentColumns.ItemWordWrap = false;
            this.listCurrentColumns.Location = new System.Drawing.Point(265, 96);
            this.listCurrentColumns.Name = "listCurrentColumns";
            this.listCurrentColumns.Selectable = true;
            this.listCurrentColumns.SelectedTextColor = System.Drawing.Color.White;
            this.listCurrentColumns.SelectionColor = System.Drawing.Color.DarkBlue;
            this.listCurrentColumns.ShowBorder = true;
            this.listCurrentColumns.ShowFocusRect = false;
            this.listCurrentColumns.Size = new System.Drawing.Size(200, 384);
            this.listCurrentColumns.SortType = GlacialComponents.Controls.SortTypes.InsertionSort;
            this.listCurrentColumns.SuperFlatHeaderColor = System.Drawing.Color.White;
            this.listCurrentColumns.TabIndex = 0;
            this.listCurrentColumns.Text = "this.listCurrentColumns";
            this.listCurrentColumns.Click += new System.EventHandler(this.listCurrentColumns_Click);
            this.listCurrentColumns.DoubleClick += new System.EventHandler(this.OnList_DoubleClick);
            // 
            // btnUp
            // 
            this.btnUp.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.btnUp.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnUp.ImageIndex = 0;
            this.btnUp.ImageList = this.imageList1;
            this.btnUp.Location = new System.Drawing.Point(480, 240);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(32, 32);
            this.btnUp.TabIndex = 1;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth16Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(24, 24);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btnDown
            // 
            this.btnDown.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.btnDown.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnDown.ImageIndex = 1;
            this.btnDown.ImageList = this.imageList1;
            this.btnDown.Location = new System.Drawing.Point(480, 280);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(32, 32);
            this.btnDown.TabIndex = 1;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnOK
            // 
            this.btnOK.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(328, 504);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(88, 24);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.Click += new System.EventHandler(this.btnAccept_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(424, 504);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 24);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // listPossibleColumns
            // 
            this.listPossibleColumns.AllowColumnResize = true;
            this.listPossibleColumns.AllowMultiselect = true;
            this.listPossibleColumns.AlternateBackground = System.Drawing.Color.LightBlue;
            this.listPossibleColumns.AlternatingColors = true;
            this.listPossibleColumns.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.listPossibleColumns.AutoHeight = true;
            this.listPossibleColumns.BackColor = System.Drawing.Color.White;
            this.listPossibleColumns.BackgroundStretchToFit = true;
            glColumn1.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
            glColumn1.CheckBoxes = false;
            glColumn1.ExternalComparer = null;
            glColumn1.ImageIndex = -1;
            glColumn1.IpSort = false;
            glColumn1.Name = "Column1";
            glColumn1.NumericSort = false;
            glColumn1.Text = "Name";
            glColumn1.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            glColumn1.Width = 195;
            this.listPossibleColumns.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
            glColumn1});
            this.listPossibleColumns.ControlStyle = GlacialComponents.Controls.GLControlStyles.XP;
            this.listPossibleColumns.FullRowSelect = true;
            this.listPossibleColumns.GridColor = System.Drawing.Color.LightGray;
            this.listPossibleColumns.GridLines = GlacialComponents.Controls.GLGridLines.gridVertical;
            this.listPossibleColumns.GridLineStyle = GlacialComponents.Controls.GLGridLineStyles.gridSolid;
            this.listPossibleColumns.GridTypes = GlacialComponents.Controls.GLGridTypes.gridOnExists;
            this.listPossibleColumns.HeaderHeight = 22;
            this.listPossibleColumns.HeaderVisible = true;
            this.listPossibleColumns.HeaderWordWrap = false;
            this.listPossibleColumns.HotColumnTracking = false;
            this.listPossibleColumns.HotItemTracking = false;
            this.listPossibleColumns.HotTrackingColor = System.Drawing.Color.LightGray;
            this.listPossibleColumns.HoverEvents = false;
            this.listPossibleColumns.HoverTime = 1;
            this.listPossibleColumns.ImageList = null;
            this.listPossibleColumns.ItemHeight = 17;
            glItem5.BackColor = System.Drawing.Color.White;
            glItem5.ForeColor = System.Drawing.Color.Black;
            glItem5.RowBorderColor = System.Drawing.Color.Black;
            glItem5.RowBorderSize = 0;
            glSubItem9.BackColor = System.Drawing.Color.Empty;
            glSubItem9.Checked = false;
            glSubItem9.ForceText = false;
            glSubItem9.ForeColor = System.Drawing.Color.Black;
            glSubItem9.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            glSubItem9.ImageIndex = -1;
            glSubItem9.Text = "aaaaaa";
            glItem5.SubItems.AddRange(new GlacialComponents.Controls.GLSubItem[] {
            glSubItem9});
            glItem5.Text = "aaaaaa";
            glItem6.BackColor = System.Drawing.Color.White;
            glItem6.ForeColor = System.Drawing.Color.Black;
            glItem6.RowBorderColor = System.Drawing.Color.Black;
            glItem6.RowBorderSize = 0;
            glSubItem10.BackColor = System.Drawing.Color.Empty;
            glSubItem10.Checked = false;
            glSubItem10.ForceText = false;
            glSubItem10.ForeColor = System.Drawing.Color.Black;
            glSubItem10.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            glSubItem10.ImageIndex = -1;
            glSubItem10.Text = "bbbbbbbb";
            glItem6.SubItems.AddRange(new GlacialComponents.Controls.GLSubItem[] {
            glSubItem10});
            glItem6.Text = "bbbbbbbb";
            glItem7.BackColor = System.Drawing.Color.White;
            glItem7.ForeColor = System.Drawing.Color.Black;
            glItem7.RowBorderColor = System.Drawing.Color.Black;
            glItem7.RowBorderSize = 0;
            glSubItem11.BackColor = System.Drawing.Color.Empty;
            glSubItem11.Checked = false;
            glSubItem11.ForceText = false;
            glSubItem11.ForeColor = System.Drawing.Color.Black;
            glSubItem11.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            glSubItem11.ImageIndex = -1;
            glSubItem11.Text = "ccccccccc";
            glItem7.SubItems.AddRange(new GlacialComponents.Controls.GLSubItem[] {
            glSubItem11});
            glItem7.Text = "ccccccccc";
            this.listPossibleColumns.Items.AddRange(new GlacialComponents.Controls.GLItem[] {
            glItem5,
            glItem6,
            glItem7});
            this.listPossibleColumns.ItemWordWrap = false;
            this.listPossibleColumns.Location = new System.Drawing.Point(17, 96);
            this.listPossibleColumns.Name = "listPossibleColumns";
            this.listPossibleColumns.Selectable = true;
            this.listPossibleColumns.SelectedTextColor = System.Drawing.Color.White;
            this.listPossibleColumns.SelectionColor = System.Drawing.Color.DarkBlue;
            this.listPossibleColumns.ShowBorder = true;
            this.listPossibleColumns.ShowFocusRect = false;
            this.listPossibleColumns.Size = new System.Drawing.Size(200, 384);
            this.listPossibleColumns.SortType = GlacialComponents.Controls.SortTypes.InsertionSort;
            this.listPossibleColumns.SuperFlatHeaderColor = System.Drawing.Color.White;
            this.listPossibleColumns.TabIndex = 2;
            this.listPossibleColumns.Text = "this.listPossibleColumns";
            this.listPossibleColumns.Click += new System.EventHandler(this.listPossibleColumns_Click);
            this.listPossibleColumns.DoubleClick += new System.EventHandler(this.OnListTemplates_DoubleClick);
            // 
            // btnRemove
            // 
            this.btnRemove.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.btnRemove.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnRemove.ImageIndex = 2;
            this.btnRemove.ImageList = this.imageList1;
            this.btnRemove.Location = new System.Drawing.Point(225, 280);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(32, 32);
            this.btnRemove.TabIndex = 1;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.btnAdd.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnAdd.ImageIndex = 3;
            this.btnAdd.ImageList = this.imageList1;
            this.btnAdd.Location = new System.Drawing.Point(225, 240);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(32, 32);
            this.btnAdd.TabIndex = 1;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // lblTemplateList
            // 
            this.lblTemplateList.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblTemplateList.Location = new System.Drawing.Point(16, 80);
            this.lblTemplateList.Name = "lblTemplateList";
            this.lblTemplateList.Size = new System.Drawing.Size(152, 16);
            this.lblTemplateList.TabIndex = 4;
            this.lblTemplateList.Text = "Possible Columns:";
            this.lblTemplateList.Click += new System.EventHandler(this.lblTemplateList_Click);
            // 
            // lblCurrentList
            // 
            this.lblCurrentList.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblCurrentList.Location = new System.Drawing.Point(264, 80);
            this.lblCurrentList.Name = "lblCurrentList";
            this.lblCurrentList.Size = new System.Drawing.Size(152, 16);
            this.lblCurrentList.TabIndex = 4;
            this.lblCurrentList.Text = "Current Columns:";
            // 
            // grpColumnSetDefinition
            // 
            this.grpColumnSetDefinition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.grpColumnSetDefinition.Controls.Add(this.cmbListColumnSets);
            this.grpColumnSetDefinition.Controls.Add(this.btnCopyColumnSet);
            this.grpColumnSetDefinition.Controls.Add(this.btnRemoveColumnSet);
            this.grpColumnSetDefinition.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpColumnSetDefinition.Location = new System.Drawing.Point(16, 16);
            this.grpColumnSetDefinition.Name = "grpColumnSetDefinition";
            this.grpColumnSetDefinition.Size = new System.Drawing.Size(496, 48);
            this.grpColumnSetDefinition.TabIndex = 5;
            this.grpColumnSetDefinition.TabStop = false;
            this.grpColumnSetDefinition.Text = "Column Sets:  ";
            // 
            // cmbListColumnSets
            // 
            this.cmbListColumnSets.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.cmbListColumnSets.Location = new System.Drawing.Point(10, 18);
            this.cmbListColumnSets.Name = "cmbListColumnSets";
            this.cmbListColumnSets.Size = new System.Drawing.Size(277, 21);
            this.cmbListColumnSets.Sorted = true;
            this.cmbListColumnSets.TabIndex = 6;
            this.cmbListColumnSets.SelectedIndexChanged += new System.EventHandler(this.cmbListColumnSets_SelectedIndexChanged);
            // 
            // btnCopyColumnSet
            // 
            this.btnCopyColumnSet.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.btnCopyColumnSet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCopyColumnSet.Location = new System.Drawing.Point(304, 16);
            this.btnCopyColumnSet.Name = "btnCopyColumnSet";
            this.btnCopyColumnSet.Size = new System.Drawing.Size(88, 24);
            this.btnCopyColumnSet.TabIndex = 5;
            this.btnCopyColumnSet.Text = "New...";
            this.btnCopyColumnSet.Click += new System.EventHandler(this.btnNewColumnSet_Click);
            // 
            // btnRemoveColumnSet
            // 
            this.btnRemoveColumnSet.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.btnRemoveColumnSet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveColumnSet.Location = new System.Drawing.Point(400, 16);
            this.btnRemoveColumnSet.Name = "btnRemoveColumnSet";
            this.btnRemoveColumnSet.Size = new System.Drawing.Size(88, 24);
            this.btnRemoveColumnSet.TabIndex = 5;
            this.btnRemoveColumnSet.Text = "&Delete";
            this.btnRemoveColumnSet.Click += new System.EventHandler(this.btnRemoveColumnSet_Click);
            // 
            // FrmSelectColumns
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(522, 542);
            this.Controls.Add(this.grpColumnSetDefinition);
            this.Controls.Add(this.listPossibleColumns);
            this.Controls.Add(this.btnUp);
            this.Controls.Add(this.listCurrentColumns);
            this.Controls.Add(this.btnDown);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.lblTemplateList);
            this.Controls.Add(this.lblCurrentList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSelectColumns";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select columns...";
            this.Load += new System.EventHandler(this.FrmSelectColumns_Load);
            this.grpColumnSetDefinition.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        //------------------------------------------------------------------------------
        private void btnAccept_Click(object sender, System.EventArgs e)
        {
            // The result is set first so that Dispose also sees OK.
            this.DialogResult = DialogResult.OK;
            SaveCurrentListToCurrentColumnset();
            this.Close();
        }

        //------------------------------------------------------------------------------
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Pending list edits are discarded, but saves already made by switching sets or
            // pressing New remain in the collection objects.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        //------------------------------------------------------------------------------
        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Each pass moves the first remaining selection to the end of the right-hand list,
                // using the data element's DefaultColumnWidth as the width. The loop depends on
                // RemoveAt also clearing that item from SelectedIndicies. Any exception stops the
                // move silently, and items already moved stay moved.
                while (listPossibleColumns.SelectedIndicies.Count > 0)
                {
                    int index = (int)listPossibleColumns.SelectedIndicies[0];
                    GlacialComponents.Controls.GLItem glItemSelected = listPossibleColumns.Items[index];

                    GlacialComponents.Controls.GLItem glItemToAdd = new GlacialComponents.Controls.GLItem();
                    string itemText = glItemSelected.SubItems[0].Text;
                    glItemToAdd.SubItems[0].Text = itemText;
                    glItemToAdd.Tag = coreEntry.NetmanagePreferences.GetDataElement(itemText).DefaultColumnWidth;

                    listCurrentColumns.Items.Add(glItemToAdd);

                    listPossibleColumns.Items.RemoveAt(index);
                    listPossibleColumns.Refresh();
                    listCurrentColumns.Refresh();
                }
            }
            catch (Exception)
            {
            }
        }

        //------------------------------------------------------------------------------
        private void btnUp_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Only the first selected item moves. With nothing selected the lookup fails and
                // the catch turns the click into a no-op.
                int index = (int)listCurrentColumns.SelectedIndicies[0];

                if (index > 0)
                {
                    // Swaps neighbours, for example the items at 2 and 1 when index is 2; the top
                    // item stays put.
                    GlacialComponents.Controls.GLItem temp = listCurrentColumns.Items[index - 1];
                    listCurrentColumns.Items[index - 1] = listCurrentColumns.Items[index];
                    listCurrentColumns.Items[index] = temp;

                    listCurrentColumns.Refresh();
                }
            }
            catch (Exception)
            {
            }
        }

        //------------------------------------------------------------------------------
        private void btnDown_Click(object sender, System.EventArgs e)
        {
            try
            {
                int index = (int)listCurrentColumns.SelectedIndicies[0];
                // The last item cannot move down.
                if (index < listCurrentColumns.Items.Count - 1)
                {
                    GlacialComponents.Controls.GLItem temp = listCurrentColumns.Items[index + 1];
                    listCurrentColumns.Items[index + 1] = listCurrentColumns.Items[index];
                    listCurrentColumns.Items[index] = temp;
                    listCurrentColumns.Refresh();
                }
            }
            catch (Exception)
            {
            }
        }

        //------------------------------------------------------------------------------
        //------------------------------------------------------------------------------
        private void FrmSelectColumns_Load(object sender, System.EventArgs e)
        {
        }

        //------------------------------------------------------------------------------
        private void btnRemove_Click(object sender, System.EventArgs e)
        {
            try
            {
                while (listCurrentColumns.SelectedIndicies.Count > 0)
                {
                    // The loop stops once Count is 1 or less, so removal always leaves at least
                    // one column.
                    if (listCurrentColumns.Count <= 1)
                    {
                        break;
                    }

                    int selectedIndex = (int)listCurrentColumns.SelectedIndicies[0];
                    GlacialComponents.Controls.GLItem glItemSelected = listCurrentColumns.Items[selectedIndex];
                    // The moved-back item carries only its name; its width is dropped, and
                    // re-adding it later gives the default width again.
                    GlacialComponents.Controls.GLItem glItemToAdd = new GlacialComponents.Controls.GLItem();
                    string itemText = glItemSelected.SubItems[0].Text;
                    glItemToAdd.SubItems[0].Text = itemText;

                    listPossibleColumns.Items.Add(glItemToAdd);

                    listCurrentColumns.Items.RemoveAt(selectedIndex);

                    // Re-sorting after each insert keeps the returned names in alphabetical order.
                    listPossibleColumns.SortColumn(0);
                    listPossibleColumns.Refresh();
                    listCurrentColumns.Refresh();
                }
            }
            catch (Exception)
            {
            }
        }

        //------------------------------------------------------------------------------
        private void OnListTemplates_DoubleClick(object sender, System.EventArgs e)
        {

            // Reuses the button handler; sender and arguments are ignored.
            btnAdd_Click(this, null);
        }

        //------------------------------------------------------------------------------
        private void OnList_DoubleClick(object sender, System.EventArgs e)
        {

            btnRemove_Click(this, null);
        }

        //------------------------------------------------------------------------------
        private void cmbListColumnSets_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int index = cmbListColumnSets.SelectedIndex;
            if (index < 0)
            {
                return;
            }

            // The list shown so far belongs to the previous set, so it is written there before
            // being replaced.
            if (currentColumnListWasLoaded)
            {
                SaveCurrentListToCurrentColumnset();
            }

            string columnSetToLoad = cmbListColumnSets.Items[index].ToString();

            ListColumnSet lcs = listColumnSetCollection[columnSetToLoad];
            // A name with no matching set leaves the display unchanged, although the previous list
            // has already been saved.
            if (lcs == null)
            {
                return;
            }

            this.currentListColumnSet = lcs;
            RefreshControls();
            RefreshAllLists();
        }

        private void RefreshControls()
        {
            // The New button stays enabled, so a read-only set can still be copied into an
            // editable one.
            bool isReadOnly = currentListColumnSet.ReadOnly;

            btnRemoveColumnSet.Enabled = !isReadOnly;
            listPossibleColumns.Enabled = !isReadOnly;
            listCurrentColumns.Enabled = !isReadOnly;
            btnUp.Enabled = !isReadOnly;
            btnDown.Enabled = !isReadOnly;
            btnAdd.Enabled = !isReadOnly;
            btnRemove.Enabled = !isReadOnly;
        }

        //------------------------------------------------------------------------------
        private void SaveCurrentListToCurrentColumnset()
        {
            if (this.currentListColumnSet.ReadOnly)
            {
                return;
            }

            // The set is rebuilt from scratch in displayed order. A name the controller rejects
            // with FieldDoesntExistException is added as a user-defined column, using the name as
            // both arguments.
            currentListColumnSet.Clear();
            ListColumn lc;

            foreach (GlacialComponents.Controls.GLItem item in listCurrentColumns.Items)
            {
                lc = null;

                //--------------------
                try
                {
                    lc = currentListColumnSet.AddControllerColumn(item.SubItems[0].Text);
                }
                catch (ControllerDefinition.FieldDoesntExistException)
                {
                    //try the add userdefined column
                    lc = currentListColumnSet.AddUserDefinedColumn(item.SubItems[0].Text, item.SubItems[0].Text);
                }
                //--------------------

                lc.Title = item.SubItems[0].Text;
                // Tag holds the width set by RefreshAllLists or btnAdd_Click.
                lc.Width = (int)item.Tag;
            }
        }

        //------------------------------------------------------------------------------
        private void btnRemoveColumnSet_Click(object sender, System.EventArgs e)
        {
            string name = currentListColumnSet.Name;

            string msg = MultiLanguageManager.Instance.GetResourceString(this,
                "msg_questionremovecolumncollection");

            string title = MultiLanguageManager.Instance.GetResourceString(this,
                "msg_questionremovecolumncollectiontitle");

            // The set name is filled into the localized message, and Button2 makes Cancel the
            // default.
            DialogResult result = MessageBox.Show(this,
                string.Format(msg, name),
                title,
                MessageBoxButtons.OKCancel,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button2);

            if (result == DialogResult.OK)
            {
                listColumnSetCollection.Remove(name);

                // The previous entry is selected, for example deleting index 3 selects 2. That
                // fires the combo handler, which saves the right-hand list into the deleted set
                // object before loading the new one.
                int idx = cmbListColumnSets.SelectedIndex;

                //if this isn't the first item... select the previous item
                if (idx > 0)
                {
                    idx--;
                }

                //select the previous item
                if (idx >= 0)
                {
                    cmbListColumnSets.SelectedIndex = idx;
                }

                cmbListColumnSets.Items.Remove(name);
            }
        }

        /// <summary>
        /// Checks combo box names, not the collection, using exact string equality; it serves as
        /// the uniqueness test in the new-set prompt.
        /// </summary>
        private bool ColumnSetExists(string name)
        {
            return cmbListColumnSets.Items.Contains(name);
        }

        private string GetNextNewColumnSetName()
        {
            string DefaultNewColumnSetName = MultiLanguageManager.Instance.GetResourceString(this,
                "msg_DefaultColumnSetName");

            // Appends 1, 2, 3 and so on to the localized base name and returns the first name not
            // in use; with base+"1" and base+"2" taken, it returns base+"3".
            for (int i = 1; i <= int.MaxValue; i++)
            {
                string id = DefaultNewColumnSetName + i.ToString();

                if (!ColumnSetExists(id))
                {
                    return id;
                }
            }

            return DefaultNewColumnSetName;
        }


        //------------------------------------------------------------------------------
        private void btnNewColumnSet_Click(object sender, System.EventArgs e)
        {
            // Prompts for a name, suggesting the next free one and rejecting names already listed;
            // null means the user cancelled.
            string name = UserInput.GetAndCheckUserName(
                MultiLanguageManager.Instance.GetResourceString(this,
                    "msg_Newcolumncollectiontitle"),
                MultiLanguageManager.Instance.GetResourceString(this,
                    "msg_columncollectionname"),
                GetNextNewColumnSetName(),
                new Evberen.Netmanage.Controls.UserInput.NameCheckHandler(ColumnSetExists));

            if (name == null)
            {
                return;
            }

            // Saves pending edits first so the copy includes them, unless the current set is
            // read-only.
            SaveCurrentListToCurrentColumnset();

            ListColumnSet lc = new ListColumnSet(name);
            // Copies the set through an XML round trip; Name is set again afterwards so the copy
            // keeps the new name whatever the XML holds.
            lc.FromXml(currentListColumnSet.ToXml());
            lc.Name = name;

            listColumnSetCollection[name] = lc;

            cmbListColumnSets.Items.Add(name);

            // The index is looked up because sorting can place the new name anywhere. Selecting it
            // runs the combo handler, which saves the old set and loads the copy.
            int idx = cmbListColumnSets.Items.IndexOf(name);
            if (idx >= 0)
            {
                cmbListColumnSets.SelectedIndex = idx;
            }
        }

        //------------------------------------------------------------------------------
        private void listPossibleColumns_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// These click handlers, like the form's Load handler, are wired in InitializeComponent but
        /// contain no code.
        /// </summary>
        private void listCurrentColumns_Click(object sender, System.EventArgs e)
        {
        }

        private void lblTemplateList_Click(object sender, System.EventArgs e)
        {
        }
    }
}
