/*
 * Shows controllers from a data archive in a GlacialList, one row per controller, and rebuilds the
 * rows whenever the archive raises ControllerDataChanged. Init must be called once after
 * construction to bind the CoreEntry and the column set. Until the first archive change after
 * that, the list stays empty. RefreshList then copies the archive data into the shared controllers
 * collection, rewrites the rows in place, and restores the last selection and sort. Each row's Tag
 * holds the controller id, which every lookup helper uses to find the controller again. Mouse,
 * keyboard, drag and header events become selection, context menus, filtering, user-field editing
 * and sorting, and are passed on through the public controller events.
 */
namespace Evberen.Netmanage.Controls {
  using System;
  using System.Drawing;
  using System.Collections;
  using System.ComponentModel;
  using System.Threading;
  using System.Runtime.CompilerServices;
  using System.Windows.Forms;

  using GlacialComponents.Controls;

  using Evberen.Utility.Logger;
  using Evberen.Controls.CommandBar;
  using Evberen.Netmanage.Core;
  using Evberen.Netmanage.Core.Controller;
  using Evberen.Netmanage.Core.List;
  using Evberen.Netmanage.Core.Reference;
  using Evberen.Netmanage.Core.ExternalTools;
  using Evberen.Netmanage.Core.Helper;
  using Evberen.Netmanage.Controls.CommandBar;


  /// <summary>
  /// Implements IGLComparer so SetSorting can hand this instance to the list as the comparer for
  /// the TimeSinceBoot column, through CompareItems.
  /// </summary>
  public class CtrlControllerGlobalView : System.Windows.Forms.UserControl, IControllerList, IGLComparer {
    /// <summary>
    /// Unit letters that ConvertTimeSinceBootToLong splits on. A value such as "1d 2h 3m 4s"
    /// becomes the numbers 1, 2, 3 and 4.
    /// </summary>
    private static char[] TimeSinceBootSplitSign = new char[]{'d','h','m','s'};

    public delegate void ControllerSelectedHandler(Controller controller);

    #region Member variables
    /// <summary>
    /// The first three context menu entries come from the designer (Edit, a separator, Editors).
    /// OnContextMenuPopup deletes everything from this index on and rebuilds it on each popup.
    /// </summary>
    private const int ContextMenuStartIndexExternalTools = 3;

    #region Designer variables
    /// <summary>
    /// Set in Init. RefreshList returns without touching the list while this is null, which covers
    /// any call made before Init.
    /// </summary>
    IControllersDataArchive controllersDataArchive;
    GlacialList list;
    private System.Windows.Forms.ImageList imageListController;
    private System.Windows.Forms.ContextMenu contextMenu1;
    private System.Windows.Forms.MenuItem menuItem2;
    private System.Windows.Forms.MenuItem menuItem3;
    private System.Windows.Forms.MenuItem menuItem4;
    private System.Windows.Forms.MenuItem menuItem5;
    private System.Windows.Forms.MenuItem menuItem6;
    private System.Windows.Forms.MenuItem menuItem7;
    private System.Windows.Forms.MenuItem menuItem8;
    private System.Windows.Forms.MenuItem mnuItemContextEdit;
    private System.ComponentModel.IContainer components;
    #endregion

    private CoreEntry coreEntry;
    /// <summary>
    /// Holds the copy of the archive data that the rows were built from. Every lookup locks on this
    /// object, and so does RefreshList while it clears and refills the collection.
    /// </summary>
    private ControllerCollection controllers;
    private ListColumnSet listColumnSet;
    /// <summary>
    /// Both counts are set by RefreshList from the whole collection before filtering.
    /// CountFilteredControllers reports the visible row count instead.
    /// </summary>
    private int countDeletableControllers;
    private int countControllers;

    private System.Windows.Forms.ToolTip listToolTip;
    private bool showCheckBoxes;
    private CommandBar.CtrlFavoriteCommandBar filterToolbar;
    private bool editCommunicationIsAllowed;
    private bool allowExternalTools;
    private bool isInit;
    /// <summary>
    /// Id of the controller whose autostart menu entry shows a check mark, or null when none has
    /// one. OnAutostartTeraterm_Click toggles it.
    /// </summary>
    private string autostartTeratermControllerID;
    private string lastTooltipText;
    /// <summary>
    /// Id of the last controller selected. RefreshList uses it to select the same controller again
    /// after rebuilding the rows. It starts empty, so the first refresh matches no row and selects
    /// row 0.
    /// </summary>
    private string lastSelectedId = "";
    private bool allowShowColumnSetDialog = true;
    private bool toolTipIsDelayed = true;
    /// <summary>
    /// Column index last passed to SetSorting. RefreshList applies it again after every rebuild.
    /// </summary>
    private int lastSelectedColumnIndex = 0;
    private bool showToolTips = true;
    /// <summary>
    /// Ids that stay visible while filter is true. UpdateListItems compares them with each
    /// controller's Id.
    /// </summary>
    private ArrayList filterList = new ArrayList();
    private bool filter = false;
    private ExternalToolCollection externalTools = null;
    /// <summary>
    /// Controller under the cursor when the context menu popped up. Edit and the external tools act
    /// on it, not on the current selection.
    /// </summary>
    private Controller lastSelectedControllerByContextMenu = null;
    /// <summary>
    /// Row and column of the cell whose tooltip text was last computed. A value of -1 means the
    /// cursor is not over an item. list_MouseMove rebuilds the text only when this cell changes.
    /// </summary>
    private int lastTooltipItemIndex = -1;
    private int lastTooltipColumnIndex = -1;
    /// <summary>
    /// Sort direction paired with lastSelectedColumnIndex. None is a real state here: it shows
    /// header image 0 and reverses the order in CompareItems.
    /// </summary>
    private SortDirections lastSortDirection = SortDirections.None;
    #endregion

    #region Properties
    public bool AllowShowColumnSetDialog {
      get {
        return allowShowColumnSetDialog;
      }
      set {
        allowShowColumnSetDialog = value;
      }
    }

    public int HideTooltipTime {
      get {
        return listToolTip.AutoPopDelay;
      }
      set {
        listToolTip.AutoPopDelay = value;
      }
    }

    public bool ToolTipIsDelayed {
      get {
        return toolTipIsDelayed;
      }
      set {
        toolTipIsDelayed = value;
        // Clears the tooltip on the list and then replaces the ToolTip with a new instance. Values
        // set earlier through HideTooltipTime, or ShowAlways set in Init, do not carry over.
        // Delayed mode gives 1000 ms automatic delay and 5000 ms auto-pop; otherwise the ToolTip
        // keeps its own defaults.
        listToolTip.SetToolTip(list, null);
        listToolTip = new ToolTip();
        if(value) {
          listToolTip.AutomaticDelay = 1000;
          listToolTip.AutoPopDelay = 5000;
        }
      }
    }

    public CommandBar.CtrlFavoriteCommandBar FilterToolbar {
      get {
        return filterToolbar;
      }
      set {
        filterToolbar = value;
      }
    }

    public int LastSelectedColumnIndex {
      get {
        return lastSelectedColumnIndex;
      }
    }

    /// <summary>
    /// Returns the currently selected controller
    /// (using the list)
    /// </summary>
    public Controller SelectedController {
      get {
        try {
          // With no row selected, indexing SelectedIndicies throws, and the empty catch turns that
          // into the null below.
          return GetControllerFromItemIndex((int)list.SelectedIndicies[0]);
        } catch {}
        return null;
      }
    }

    public bool AllowEditCommunication {
      get {
        return this.editCommunicationIsAllowed;
      }
      set {
        editCommunicationIsAllowed = value;
      }
    }

    public bool AllowExternalTools {
      get {
        return this.allowExternalTools;
      }
      set {
        allowExternalTools = value;
      }
    }

    public ListColumnSet ListColumnSet {
      get {
        return this.listColumnSet;
      }
      set {
        listColumnSet = value;
      }
    }

    public bool AllowListDrop {
      get {
        return list.AllowDrop;
      }
      set {
        list.AllowDrop = value;
      }
    }

    public GlacialList List {
      get {
        return list;
      }
      set {
        list = value;
      }
    }


    [Category("Behavior"), Browsable(true), Description("Ruft einen Wert ab, der angibt ob ein Tooltip angezeigt werden soll oder legt ihn fest.")]
    public bool ShowToolTips {
      get {
        return showToolTips;
      }
      set {
        showToolTips = value;
        // Turning tooltips off removes the one currently shown. Turning them on again waits for
        // the next mouse move in list_MouseMove.
        if(!value && this.listToolTip != null && this.list != null) {
          listToolTip.SetToolTip(list, null);
        }
      }
    }

    public bool ShowCheckBoxes {
      get {
        return showCheckBoxes;
      }
      set {
        showCheckBoxes = value;
        // Only the first column carries check boxes. The value is also kept in showCheckBoxes so
        // that UpdateListHeader can apply it again after the columns are rebuilt.
        if(list.Columns.Count > 0) {
          list.Columns[0].CheckBoxes = showCheckBoxes;
        }
        list.Refresh();
      }
    }

    public ArrayList FilterList {
      get {
        return this.filterList;
      }
      set {
        this.filterList = value;
        // Replacing the list rebuilds the rows at once and then raises ControllerDataChanged with
        // null arguments. The ids only hide rows while Filter is true, and setting Filter alone
        // does not refresh.
        this.RefreshList();
        if(this.ControllerDataChange != null) {
          this.ControllerDataChange(this, null);
        }
      }
    }

    public bool Filter {
      get {
        return this.filter;
      }
      set {
        this.filter = value;
      }
    }

    public int CountFilteredControllers {
      get {
        return this.list.Items.Count;
      }
    }

    public int CountControllers {
      get {
        return this.countControllers;
      }
    }

    public int CountDeletableControllers {
      get {
        return this.countDeletableControllers;
      }
    }

    #endregion

    #region Construction and Initialization
    public CtrlControllerGlobalView() {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      // Do any other creation in this block
      list.Items.Clear();
      // Removes the sample rows and columns placed by InitializeComponent. The real columns come
      // from UpdateListHeader, called in Init.
      list.Columns.Clear();
      list.ItemWordWrap = false;
      list.AutoHeight = false;

      controllers = new ControllerCollection();

      list.ColumnClickedEvent += new GlacialList.ClickedEventHandler(OnList_ColumnClickedEvent);

      #region Add event handlers to list
      // DoubleClick and MouseMove also get handlers in InitializeComponent. Both handlers run on
      // each event: OnList_DoubleClick and list_DoubleClick, OnList_MouseMove and list_MouseMove.
      list.DoubleClick += new EventHandler(OnList_DoubleClick);
      list.MouseDown +=new MouseEventHandler(list_MouseDown);

      list.MouseMove +=new MouseEventHandler(OnList_MouseMove);
      // Reports wheel steps, which the wheel handlers turn into Up and Down key presses.
      MouseEventManager mouseEventManager = new MouseEventManager(list);
      mouseEventManager.WheelForward += new MouseEventHandler(mouseEventManager_WheelForward);
      mouseEventManager.WheelBackward += new MouseEventHandler(mouseEventManager_WheelBackward);
                              

      list.DragDrop +=new DragEventHandler(OnList_DragDrop);
      list.DragEnter +=new DragEventHandler(OnList_DragEnter);

      list.SelectedIndexChanged +=new GlacialList.ClickedEventHandler(OnSelectedIndexChanged);
      #endregion
    }

    #region InitializeComponent
    /// <summary>
    /// Builds the list with four sample columns and five sample rows (all cleared by the
    /// constructor), the image list, the Edit/Editors context menu and the tooltip.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      GlacialComponents.Controls.GLColumn gLColumn1 = new GlacialComponents.Controls.GLColumn();
      GlacialComponents.Controls.GLColumn gLColumn2 = new GlacialComponents.Controls.GLColumn();
      GlacialComponents.Controls.GLColumn gLColumn3 = new GlacialComponents.Controls.GLColumn();
      GlacialComponents.Controls.GLColumn gLColumn4 = new GlacialComponents.Controls.GLColumn();
      GlacialComponents.Controls.GLItem gLItem1 = new GlacialComponents.Controls.GLItem();
      GlacialComponents.Controls.GLSubItem gLSubItem1 = new GlacialComponents.Controls.GLSubItem();
      GlacialComponents.Controls.GLSubItem gLSubItem2 = new GlacialComponents.Controls.GLSubItem();
      GlacialComponents.Controls.GLSubItem gLSubItem3 = new GlacialComponents.Controls.GLSubItem();
      GlacialComponents.Controls.GLSubItem gLSubItem4 = new GlacialComponents.Controls.GLSubItem();
      GlacialComponents.Controls.GLItem gLItem2 = new GlacialComponents.Controls.GLItem();
      GlacialComponents.Controls.GLSubItem gLSubItem5 = new GlacialComponents.Controls.GLSubItem();
      GlacialComponents.Controls.GLSubItem gLSubItem6 = new GlacialComponents.Controls.GLSubItem();
      GlacialComponents.Controls.GLSubItem gLSubItem7 = new GlacialComponents.Controls.GLSubItem();
      GlacialComponents.Controls.GLSubItem gLSubItem8 = new GlacialComponents.Controls.GLSubItem();
      GlacialComponents.Controls.GLItem gLItem3 = new GlacialComponents.Controls.GLItem();
      GlacialComponents.Controls.GLSubItem gLSubItem9 = new GlacialComponents.Controls.GLSubItem();
      GlacialComponents.Controls.GLSubItem gLSubItem10 = new GlacialComponents.Controls.GLSubItem();
      GlacialComponents.Controls.GLSubItem gLSubItem11 = new GlacialComponents.Controls.GLSubItem();
      GlacialComponents.Controls.GLSubItem gLSubItem12 = new GlacialComponents.Controls.GLSubItem();
      GlacialComponents.Controls.GLItem gLItem4 = new GlacialComponents.Controls.GLItem();
      GlacialComponents.Controls.GLSubItem gLSubItem13 = new GlacialComponents.Controls.GLSubItem();
      GlacialComponents.Controls.GLSubItem gLSubItem14 = new GlacialComponents.Controls.GLSubItem();
      GlacialComponents.Controls.GLSubItem gLSubItem15 = new GlacialComponents.Controls.GLSubItem();
      GlacialComponents.Controls.GLSubItem gLSubItem16 = new GlacialComponents.Controls.GLSubItem();
      GlacialComponents.Controls.GLItem gLItem5 = new GlacialComponents.Controls.GLItem();
      GlacialComponents.Controls.GLSubItem gLSubItem17 = new GlacialComponents.Controls.GLSubItem();
      GlacialComponents.Controls.GLSubItem gLSubItem18 = new GlacialComponents.Controls.GLSubItem();
      GlacialComponents.Controls.GLSubItem gLSubItem19 = new GlacialComponents.Controls.GLSubItem();
      GlacialComponents.Controls.GLSubItem gLSubItem20 = new GlacialComponents.Controls.GLSubItem();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CtrlControllerGlobalView));
      this.list = new GlacialComponents.Controls.GlacialList();
      this.imageListController = new System.Windows.Forms.ImageList(this.components);
      this.contextMenu1 = new System.Windows.Forms.ContextMenu();
      this.mnuItemContextEdit = new System.Windows.Forms.MenuItem();
      this.menuItem2 = new System.Windows.Forms.MenuItem();
      this.menuItem3 = new System.Windows.Forms.MenuItem();
      this.menuItem4 = new System.Windows.Forms.MenuItem();
      this.menuItem5 = new System.Windows.Forms.MenuItem();
      this.menuItem7 = new System.Windows.Forms.MenuItem();
      this.menuItem6 = new System.Windows.Forms.MenuItem();
      this.menuItem8 = new System.Windows.Forms.MenuItem();
      this.listToolTip = new System.Windows.Forms.ToolTip(this.components);
      this.SuspendLayout();
      // 
      // list
      // 
      this.list.AllowColumnResize = true;
      this.list.AllowMultiselect = false;
      this.list.AlternateBackground = System.Drawing.Color.WhiteSmoke;
      this.list.AlternatingColors = true;
      this.list.AutoHeight = false;
      this.list.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this.list.BackgroundStretchToFit = true;
      gLColumn1.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.TextBox;
      gLColumn1.CheckBoxes = false;
      gLColumn1.ExternalComparer = null;
      gLColumn1.ImageIndex = 0;
      gLColumn1.IpSort = false;
      gLColumn1.Name = "Column1";
      gLColumn1.NumericSort = false;
      gLColumn1.Text = "Controller";
      gLColumn1.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
      gLColumn1.Width = 130;
      gLColumn2.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.DateTimePicker;
      gLColumn2.CheckBoxes = false;
      gLColumn2.ExternalComparer = null;
      gLColumn2.ImageIndex = -1;
      gLColumn2.IpSort = false;
      gLColumn2.Name = "Column2";
      gLColumn2.NumericSort = false;
      gLColumn2.Text = "TimeSinceBoot";
      gLColumn2.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
      gLColumn2.Width = 140;
      gLColumn3.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
      gLColumn3.CheckBoxes = false;
      gLColumn3.ExternalComparer = null;
      gLColumn3.ImageIndex = -1;
      gLColumn3.IpSort = false;
      gLColumn3.Name = "Column3";
      gLColumn3.NumericSort = false;
      gLColumn3.Text = "IP_Address";
      gLColumn3.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
      gLColumn3.Width = 100;
      gLColumn4.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
      gLColumn4.CheckBoxes = false;
      gLColumn4.ExternalComparer = null;
      gLColumn4.ImageIndex = -1;
      gLColumn4.IpSort = false;
      gLColumn4.Name = "Column4";
      gLColumn4.NumericSort = false;
      gLColumn4.Text = "IP_Gateway";
      gLColumn4.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
      gLColumn4.Width = 225;
      this.list.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
                                                                             gLColumn1,
                                                                             gLColumn2,
                                                                             gLColumn3,
                                                                             gLColumn4});
      this.list.ControlStyle = GlacialComponents.Controls.GLControlStyles.XP;
      this.list.Dock = System.Windows.Forms.DockStyle.Fill;
      this.list.FullRowSelect = true;
      this.list.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
      this.list.GridLines = GlacialComponents.Controls.GLGridLines.gridHorizontal;
      this.list.GridLineStyle = GlacialComponents.Controls.GLGridLineStyles.gridSolid;
      this.list.GridTypes = GlacialComponents.Controls.GLGridTypes.gridAlways;
      this.list.HeaderHeight = 22;
      this.list.HeaderVisible = true;
      this.list.HeaderWordWrap = false;
      this.list.HotColumnTracking = true;
      this.list.HotItemTracking = true;
      this.list.HotTrackingColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(110)))), ((int)(((byte)(175)))));
      this.list.HoverEvents = false;
      this.list.HoverTime = 0;
      this.list.ImageList = this.imageListController;
      this.list.ItemHeight = 20;
      gLItem1.BackColor = System.Drawing.Color.White;
      gLItem1.ForeColor = System.Drawing.Color.Black;
      gLItem1.RowBorderColor = System.Drawing.Color.Black;
      gLItem1.RowBorderSize = 0;
      gLSubItem1.BackColor = System.Drawing.Color.Empty;
      gLSubItem1.Checked = false;
      gLSubItem1.ForceText = false;
      gLSubItem1.ForeColor = System.Drawing.Color.Black;
      gLSubItem1.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
      gLSubItem1.ImageIndex = 2;
      gLSubItem1.Text = "MAx-4";
      gLSubItem2.BackColor = System.Drawing.Color.Empty;
      gLSubItem2.Checked = false;
      gLSubItem2.ForceText = false;
      gLSubItem2.ForeColor = System.Drawing.Color.Black;
      gLSubItem2.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
      gLSubItem2.ImageIndex = -1;
      gLSubItem2.Text = "";
      gLSubItem3.BackColor = System.Drawing.Color.Empty;
      gLSubItem3.Checked = false;
      gLSubItem3.ForceText = false;
      gLSubItem3.ForeColor = System.Drawing.Color.Black;
      gLSubItem3.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
      gLSubItem3.ImageIndex = -1;
      gLSubItem3.Text = "";
      gLSubItem4.BackColor = System.Drawing.Color.Empty;
      gLSubItem4.Checked = false;
      gLSubItem4.ForceText = false;
      gLSubItem4.ForeColor = System.Drawing.Color.Black;
      gLSubItem4.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
      gLSubItem4.ImageIndex = -1;
      gLSubItem4.Text = "";
      gLItem1.SubItems.AddRange(new GlacialComponents.Controls.GLSubItem[] {
                                                                             gLSubItem1,
                                                                             gLSubItem2,
                                                                             gLSubItem3,
                                                                             gLSubItem4});
      gLItem1.Text = "MAx-4";
      gLItem2.BackColor = System.Drawing.Color.White;
      gLItem2.ForeColor = System.Drawing.Color.Black;
      gLItem2.RowBorderColor = System.Drawing.Color.Black;
      gLItem2.RowBorderSize = 0;
      gLSubItem5.BackColor = System.Drawing.Color.Empty;
      gLSubItem5.Checked = false;
      gLSubItem5.ForceText = false;
      gLSubItem5.ForeColor = System.Drawing.Color.Black;
      gLSubItem5.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
      gLSubItem5.ImageIndex = 5;
      gLSubItem5.Text = "C200";
      gLSubItem6.BackColor = System.Drawing.Color.Empty;
      gLSubItem6.Checked = false;
      gLSubItem6.ForceText = false;
      gLSubItem6.ForeColor = System.Drawing.Color.Black;
      gLSubItem6.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
      gLSubItem6.ImageIndex = -1;
      gLSubItem6.Text = "";
      gLSubItem7.BackColor = System.Drawing.Color.Empty;
      gLSubItem7.Checked = false;
      gLSubItem7.ForceText = false;
      gLSubItem7.ForeColor = System.Drawing.Color.Black;
      gLSubItem7.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
      gLSubItem7.ImageIndex = -1;
      gLSubItem7.Text = "";
      gLSubItem8.BackColor = System.Drawing.Color.Empty;
      gLSubItem8.Checked = false;
      gLSubItem8.ForceText = false;
      gLSubItem8.ForeColor = System.Drawing.Color.Black;
      gLSubItem8.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
      gLSubItem8.ImageIndex = -1;
      gLSubItem8.Text = "";
      gLItem2.SubItems.AddRange(new GlacialComponents.Controls.GLSubItem[] {
                                                                             gLSubItem5,
                                                                             gLSubItem6,
                                                                             gLSubItem7,
                                                                             gLSubItem8});
      gLItem2.Text = "C200";
      gLItem3.BackColor = System.Drawing.Color.White;
      gLItem3.ForeColor = System.Drawing.Color.Black;
      gLItem3.RowBorderColor = System.Drawing.Color.Black;
      gLItem3.RowBorderSize = 0;
      gLSubItem9.BackColor = System.Drawing.Color.Empty;
      gLSubItem9.Checked = false;
      gLSubItem9.ForceText = false;
      gLSubItem9.ForeColor = System.Drawing.Color.Black;
      gLSubItem9.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
      gLSubItem9.ImageIndex = 8;
      gLSubItem9.Text = "C400";
      gLSubItem10.BackColor = System.Drawing.Color.Empty;
      gLSubItem10.Checked = false;
      gLSubItem10.ForceText = false;
      gLSubItem10.ForeColor = System.Drawing.Color.Black;
      gLSubItem10.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
      gLSubItem10.ImageIndex = -1;
      gLSubItem10.Text = "";
      gLSubItem11.BackColor = System.Drawing.Color.Empty;
      gLSubItem11.Checked = false;
      gLSubItem11.ForceText = false;
      gLSubItem11.ForeColor = System.Drawing.Color.Black;
      gLSubItem11.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
      gLSubItem11.ImageIndex = -1;
      gLSubItem11.Text = "";
      gLSubItem12.BackColor = System.Drawing.Color.Empty;
      gLSubItem12.Checked = false;
      gLSubItem12.ForceText = false;
      gLSubItem12.ForeColor = System.Drawing.Color.Black;
      gLSubItem12.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
      gLSubItem12.ImageIndex = -1;
      gLSubItem12.Text = "";
      gLItem3.SubItems.AddRange(new GlacialComponents.Controls.GLSubItem[] {
                                                                             gLSubItem9,
                                                                             gLSubItem10,
                                                                             gLSubItem11,
                                                                             gLSubItem12});
      gLItem3.Text = "C400";
      gLItem4.BackColor = System.Drawing.Color.White;
      gLItem4.ForeColor = System.Drawing.Color.Black;
      gLItem4.RowBorderColor = System.Drawing.Color.Black;
      gLItem4.RowBorderSize = 0;
      gLSubItem13.BackColor = System.Drawing.Color.Empty;
      gLSubItem13.Checked = false;
      gLSubItem13.ForceText = false;
      gLSubItem13.ForeColor = System.Drawing.Color.Black;
      gLSubItem13.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
      gLSubItem13.ImageIndex = 11;
      gLSubItem13.Text = "C600";
      gLSubItem14.BackColor = System.Drawing.Color.Empty;
      gLSubItem14.Checked = false;
      gLSubItem14.ForceText = false;
      gLSubItem14.ForeColor = System.Drawing.Color.Black;
      gLSubItem14.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
      gLSubItem14.ImageIndex = -1;
      gLSubItem14.Text = "";
      gLSubItem15.BackColor = System.Drawing.Color.Empty;
      gLSubItem15.Checked = false;
      gLSubItem15.ForceText = false;
      gLSubItem15.ForeColor = System.Drawing.Color.Black;
      gLSubItem15.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
      gLSubItem15.ImageIndex = -1;
      gLSubItem15.Text = "";
      gLSubItem16.BackColor = System.Drawing.Color.Empty;
      gLSubItem16.Checked = false;
      gLSubItem16.ForceText = false;
      gLSubItem16.ForeColor = System.Drawing.Color.Black;
      gLSubItem16.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
      gLSubItem16.ImageIndex = -1;
      gLSubItem16.Text = "";
      gLItem4.SubItems.AddRange(new GlacialComponents.Controls.GLSubItem[] {
                                                                             gLSubItem13,
                                                                             gLSubItem14,
                                                                             gLSubItem15,
                                                                             gLSubItem16});
      gLItem4.Text = "C600";
      gLItem5.BackColor = System.Drawing.Color.White;
      gLItem5.ForeColor = System.Drawing.Color.Black;
      gLItem5.RowBorderColor = System.Drawing.Color.Black;
      gLItem5.RowBorderSize = 0;
      gLSubItem17.BackColor = System.Drawing.Color.Empty;
      gLSubItem17.Checked = false;
      gLSubItem17.ForceText = false;
      gLSubItem17.ForeColor = System.Drawing.Color.Black;
      gLSubItem17.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
      gLSubItem17.ImageIndex = 14;
      gLSubItem17.Text = "P600";
      gLSubItem18.BackColor = System.Drawing.Color.Empty;
      gLSubItem18.Checked = false;
      gLSubItem18.ForceText = false;
      gLSubItem18.ForeColor = System.Drawing.Color.Black;
      gLSubItem18.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
      gLSubItem18.ImageIndex = -1;
      gLSubItem18.Text = "";
      gLSubItem19.BackColor = System.Drawing.Color.Empty;
      gLSubItem19.Checked = false;
      gLSubItem19.ForceText = false;
      gLSubItem19.ForeColor = System.Drawing.Color.Black;
      gLSubItem19.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
      gLSubItem19.ImageIndex = -1;
      gLSubItem19.Text = "";
      gLSubItem20.BackColor = System.Drawing.Color.Empty;
      gLSubItem20.Checked = false;
      gLSubItem20.ForceText = false;
      gLSubItem20.ForeColor = System.Drawing.Color.Black;
      gLSubItem20.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
      gLSubItem20.ImageIndex = -1;
      gLSubItem20.Text = "";
      gLItem5.SubItems.AddRange(new GlacialComponents.Controls.GLSubItem[] {
                                                                             gLSubItem17,
                                                                             gLSubItem18,
                                                                             gLSubItem19,
                                                                             gLSubItem20});
      gLItem5.Text = "P600";
      this.list.Items.AddRange(new GlacialComponents.Controls.GLItem[] {
                                                                         gLItem1,
                                                                         gLItem2,
                                                                         gLItem3,
                                                                         gLItem4,
                                                                         gLItem5});
      this.list.ItemWordWrap = false;
      this.list.Location = new System.Drawing.Point(0, 0);
      this.list.Name = "list";
      this.list.Selectable = true;
      this.list.SelectedTextColor = System.Drawing.Color.White;
      this.list.SelectionColor = System.Drawing.Color.DarkBlue;
      this.list.ShowBorder = true;
      this.list.ShowFocusRect = false;
      this.list.Size = new System.Drawing.Size(600, 384);
      this.list.SortType = GlacialComponents.Controls.SortTypes.MergeSort;
      this.list.SuperFlatHeaderColor = System.Drawing.Color.White;
      this.list.TabIndex = 4;
      this.list.Text = "glacialList1";
      this.list.ColumnChangedEvent += new GlacialComponents.Controls.ChangedEventHandler(this.list_ColumnChangedEvent);
      this.list.KeyUp += new System.Windows.Forms.KeyEventHandler(this.list_KeyUp);
      this.list.DoubleClick += new System.EventHandler(this.list_DoubleClick);
      this.list.MouseMove += new System.Windows.Forms.MouseEventHandler(this.list_MouseMove);
      // 
      // imageListController
      // 
      this.imageListController.ImageSize = new System.Drawing.Size(16, 16);
      this.imageListController.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListController.ImageStream")));
      this.imageListController.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // contextMenu1
      // 
      this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                  this.mnuItemContextEdit,
                                                                                  this.menuItem2,
                                                                                  this.menuItem3});
      this.contextMenu1.Popup += new System.EventHandler(this.OnContextMenuPopup);
      // 
      // mnuItemContextEdit
      // 
      this.mnuItemContextEdit.DefaultItem = true;
      this.mnuItemContextEdit.Index = 0;
      this.mnuItemContextEdit.Text = "Edit";
      this.mnuItemContextEdit.Click += new System.EventHandler(this.OnMnuItemContextEdit);
      // 
      // menuItem2
      // 
      this.menuItem2.Index = 1;
      this.menuItem2.Text = "-";
      this.menuItem2.Visible = false;
      // 
      // menuItem3
      // 
      this.menuItem3.Index = 2;
      this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                               this.menuItem4,
                                                                               this.menuItem5,
                                                                               this.menuItem7,
                                                                               this.menuItem6,
                                                                               this.menuItem8});
      this.menuItem3.Text = "Editors";
      this.menuItem3.Visible = false;
      // 
      // menuItem4
      // 
      this.menuItem4.Index = 0;
      this.menuItem4.Text = "List selected item in texteditor";
      this.menuItem4.Click += new System.EventHandler(this.OnMnuItemSingleEditText_Click);
      // 
      // menuItem5
      // 
      this.menuItem5.Index = 1;
      this.menuItem5.Text = "List all items in texteditor";
      this.menuItem5.Click += new System.EventHandler(this.OnMnuItemAllEditText_Click);
      // 
      // menuItem7
      // 
      this.menuItem7.Index = 2;
      this.menuItem7.Text = "-";
      // 
      // menuItem6
      // 
      this.menuItem6.Index = 3;
      this.menuItem6.Text = "List selected item  in XML Editor";
      this.menuItem6.Click += new System.EventHandler(this.OnMnuItemSingleEditXml_Click);
      // 
      // menuItem8
      // 
      this.menuItem8.Index = 4;
      this.menuItem8.Text = "List all items in XML Editor";
      this.menuItem8.Click += new System.EventHandler(this.OnMnuItemAllEditXml_Click);
      // 
      // listToolTip
      // 
      this.listToolTip.AutoPopDelay = 10000;
      this.listToolTip.InitialDelay = 500;
      this.listToolTip.ReshowDelay = 100;
      // 
      // CtrlControllerGlobalView
      // 
      this.Controls.Add(this.list);
      this.Name = "CtrlControllerGlobalView";
      this.Size = new System.Drawing.Size(600, 384);
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Rebuilds the list header from the current column set.
    /// </summary>
    public void UpdateListHeader() {
      // Creates one GLColumn per ListColumn, in order, so list column i always matches
      // listColumnSet entry i. GetControllerItem, the column-width handler and the user-field
      // lookups all depend on that match. Rows are left alone, so callers follow this with
      // RefreshList.
      list.Columns.Clear();
      foreach(ListColumn listColumn in listColumnSet.ListColumns) {
        GLColumn column = new GLColumn();
        column.Text = listColumn.Title;
        column.Width = listColumn.Width;
        list.Columns.Add(column);
      }
      if(list.Columns.Count > 0) {
        list.Columns[0].CheckBoxes = showCheckBoxes;
      }
    }

    /// <summary>
    /// Selects the list item of the controller with the given id.
    /// </summary>
    public void SelectController(string ID) {
      // An unknown id gives -1 from FindControllerIndex. SelectItem swallows whatever that index
      // causes.
      SelectItem(FindControllerIndex(ID));
    }

    /// <summary>
    /// Initializes the controls of the controller list,
    /// and the events attached to them.<br/>
    /// WARNING: This Method may only be called once!
    /// </summary>
    public void Init(CoreEntry coreEntry, ListColumnSet listColumnSet) {

      if(isInit) {
        #region Errorhandling
        // A second call would subscribe to the archive event twice and refresh the list twice on
        // every change.
        throw new InvalidOperationException("You may not call Init twice");
        #endregion
      }
      isInit = true;
      
      this.coreEntry = coreEntry;
      this.listColumnSet = listColumnSet;
      this.controllersDataArchive = coreEntry.ControllersDataArchive;

      // Only subscribes and does not call RefreshList, so rows appear on the first archive change
      // after Init.
      this.controllersDataArchive.ControllerDataChanged +=new ControllerDataEventHandler(this.OnControllerArchive_ControllerChange);
      this.UpdateListHeader();
      
      //Enable item/list tooltips
      listToolTip.ShowAlways = true;
    }
    #endregion

    #region Methods

    /// <summary>
    /// Gets the controller under the mouse cursor.
    /// </summary>
    /// <returns>controller under the mouse cursor</returns>
    public Controller GetControllerFromMousePosition() {
      try {
        // The point is relative to this UserControl. The list is docked Fill at (0,0), so it is
        // also valid in list coordinates.
        Point p = PointToClient(Cursor.Position);

        int nItem = 0;
        int nColumn = 0;
        int ix = 0;
        int iy = 0;

        GLListRegion HotRegion;
        ListStates States;
        list.InterpretCoords(p.X, p.Y, out HotRegion, out ix, out iy, out nItem, out nColumn, out States);
        if(HotRegion == GLListRegion.Items) {
          // Only hits inside an existing column count. A row index past the end throws on
          // Items[nItem], and the catch returns null.
          if(nColumn < list.Columns.Count) {
            string s = list.Items[nItem].SubItems[nColumn].Text;
            string sID = list.Items[nItem].Tag.ToString();

            Controller resultController = null;
            // Locks on the same object RefreshList holds while swapping the data, so the lookup
            // never sees a half-filled collection.
            lock(controllers) {
              resultController = controllers.GetController(sID);
            }
            return resultController; //Controller found (user clicked on a controller name)
          }
        }
      } catch(Exception) {}
      return null; //Controller not found (user clicked on empty spot)
    }

    /// <summary>
    /// Gets the controller of the given list item.
    /// </summary>
    /// <returns>controller of the list item</returns>
    public Controller GetControllerFromItemIndex(int index) {
      try {
        // The Tag was set from GetValue(0) in GetControllerItem. A bad index, or a row without a
        // Tag, throws and gives null.
        string sID = list.Items[index].Tag.ToString();

        Controller resultController = null;
        lock(controllers) {
          resultController = controllers.GetController(sID);
        }
        return resultController; //Controller found (user clicked on a controller name fields
      } catch(Exception) {}
      return null; //Controller not found (user clicked on empty spot)
    }

    /// <summary>
    /// Gets currently selected Controller.
    /// Only returns selected controller, if 
    /// only one controller item is selected!
    /// </summary>
    /// <returns>currently selected Controller</returns>
    public Controller GetSelectedController() {
      try {
        
        // Multiselect is off in the designer, so SelectedItems holds at most one item. An empty
        // selection throws and gives null.
        string controllerID = ((GLItem)list.Items.SelectedItems[0]).Tag.ToString();
        lock(controllers) {
          return controllers.GetController(controllerID);
        }
      } catch(Exception) {}
      return null;
    }

    public ControllerCollection GetController() {
      // The lock covers only reading the field. Callers get the live collection, which RefreshList
      // later clears and refills.
      Monitor.Enter(controllers);
      try {
        return this.controllers;
      } finally {
        Monitor.Exit(controllers);
      }
    }

    private Control getMainControl() {
      Control control = this;
      Control parent = this;
      // Climbs the Parent chain and returns the top-most control, or this control when it has no
      // parent.
      parent = this.Parent;
      while(parent != null) {
        control = parent;
        parent = parent.Parent;
      }
      return control;
    }

    private bool IsControllerFiltered(Controller controller) {
      // Plain string equality against each id. Duplicates in the list make no difference.
      foreach(string s in filterList) {
        if(s == controller.Id) {
          return true;
        }
      }
      return false;
    }

    private void UpdateListItems(ControllerCollection controllers) {
      // Reuses existing row slots: the j-th visible controller replaces row j, extra controllers
      // are appended, and leftover rows are cut from the end. Example: 5 rows and 3 visible
      // controllers means rows 0 to 2 are replaced and 2 rows are removed.
      int countListItems = list.Items.Count;
      int j = 0;

      int countControllers = controllers.Count;
      for(int i=0; i<countControllers; i++) {
        Controller controller = controllers[i];
        // While filtering is on with a non-null list, controllers whose Id is not listed get no
        // row. Otherwise every controller gets one.
        if(filter && this.filterList != null && !this.IsControllerFiltered(controller)) {

        } else {
          GLItem controllerItem = GetControllerItem(controller);
          
          if(j<countListItems) {
            GLItem item = list.Items[j];
            // Copies the first cell's check state from the row that held this position before. The
            // check follows the position, not the controller, if the order changed.
            if(controllerItem.SubItems.Count > 0 && item.SubItems.Count > 0) {
              controllerItem.SubItems[0].Checked = item.SubItems[0].Checked;
            }
            list.Items[j] = controllerItem;
          } else {
            list.Items.Add(controllerItem);
          } 
          j++;
        }
      }
      //remove excedent items
      int offsetItems = j;
      int excedentItems = countListItems-j;
      for(int i=0; i<excedentItems; i++) {
        // Always removes at the same index, because each removal shifts the later rows down. In
        // the example above, RemoveAt(3) runs twice.
        list.Items.RemoveAt(offsetItems);
      }
    }

    /// <summary>
    /// Builds one row with one sub-item per ListColumn, in column-set order, and gives the first
    /// cell the controller's image.
    /// </summary>
    private GLItem GetControllerItem(Controller controller) {
      string value = "";
      GLItem item = new GLItem();
      item.Tag = controller.GetValue(0);
      int n = 0;
      foreach(ListColumn column in this.listColumnSet.ListColumns) {
        GLSubItem subItem = new GLSubItem();

        // ControllerValue columns take the formatted field value. UserDefined columns take the
        // stored user text and the user's fore color. Any other type, or a controller without a
        // user entry, leaves the cell empty.
        if(column.ColumnType == ListColumn.Type.ControllerValue) {
          value = controller.GetFormattedValue(column.FieldIndex);
          subItem.Text = value;
        } else if(column.ColumnType == ListColumn.Type.UserDefined) {
          UserController userController = UserControllerCollection.Instance[(string)item.Tag];
          if(userController != null) {
            string userFieldValue = userController.GetUserFieldValue(column.Name);
            // A user field never set comes back as null and is shown as an empty cell.
            if(userFieldValue == null) {
              userFieldValue = "";
            }
            subItem.Text = userFieldValue;
            subItem.ForeColor = userController.ForeColor;
          }
        }

        if(n == 0) {
          subItem.ImageIndex = controller.ControllerImageIndex;
        }

        item.SubItems.Add(subItem);
        n++;
      }
      return item;
    }

    /// <summary>
    /// Runs on KeyUp for the arrow keys. It clears the current row and selects its neighbour
    /// through SelectItem, which updates lastSelectedId and raises SelectedIndexChanged. At the
    /// first or last row it does nothing.
    /// </summary>
    private void MoveSelectedListIndex(bool Upward) {
      int selection = 0;
      try {
        selection = (int)list.SelectedIndicies[0];
        if(Upward) {
          if(selection == 0) {
            return;
          }

          list.Items[selection].Selected = false;
          SelectItem(selection - 1);
        } else {
          if(selection >= list.Items.Count - 1) {
            return;
          }
          list.Items[selection].Selected = false;
          SelectItem(selection + 1);
        }
        this.list.Refresh();
      } catch {
        //restore selection to current item
        try {
          // If anything above threw, selecting the starting row again keeps one row selected.
          list.Items[selection].Selected = true;
        } catch {}
      }
    }

    /// <summary>
    /// Spaces are removed, the text is split on the unit letters, and numbers are read from the end
    /// with factors 1, 60, 3600 and then 86400. Example: "1d 2h 3m 4s" becomes "1d2h3m4s", then
    /// ["1","2","3","4",""], so 4 + 3*60 + 2*3600 + 1*86400 = 93784. Units are taken by position
    /// from the end, not by letter. Any parse failure gives 0.
    /// </summary>
    private long ConvertTimeSinceBootToLong(string timeSinceBoot) {
      long n = 0;
      long factor = 1;
      try {
        string s = timeSinceBoot.Replace(" ", "");
        string[] times = s.Split(TimeSinceBootSplitSign);
        // Starts at Length-2 because the trailing unit letter leaves an empty last element.
        for(int i=times.Length-2, j=0; i>=0; i--, j++) {
          long value = long.Parse(times[i]);
          n += value * factor;
          switch(j) {
          case 0:
            factor *= 60;
            break;
          case 1:
            factor *= 60;
            break;
          case 2:
            factor *= 24;
            break;
          }
        }
        return n;
      } catch {}
      return 0;
    }
    #endregion

    #region event delegates, triggers and members
    /// <summary>
    /// Private delegate fields behind the public events below. They are invoked directly in this
    /// class after a null check.
    /// </summary>
    private ControllerSelectedHandler DoubleClick;
    private ControllerSelectedHandler selectedIndexChanged;
    private ControllerSelectedHandler RightClick;
    private ControllerSelectedHandler LeftClick;
    private EventHandler ControllerDataChange;

    public event ControllerSelectedHandler ListDoubleClick {
      // Synchronized locks the instance while handlers are added or removed.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        DoubleClick += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        DoubleClick -= value;
      }
    }

    public event ControllerSelectedHandler SelectedIndexChanged {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        this.selectedIndexChanged += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        this.selectedIndexChanged -= value;
      }
    }

    public event ControllerSelectedHandler ListRightClick {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        RightClick += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        RightClick -= value;
      }
    }

    public event ControllerSelectedHandler ListLeftClick {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        LeftClick += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        LeftClick -= value;
      }
    }

    public event EventHandler ControllerDataChanged {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add {
        this.ControllerDataChange += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove {
        this.ControllerDataChange -= value;
      }
    }

    #region Private Private members
    private void RefreshList() {
      // Under the lock, this copies the archive data, updates the counts, rebuilds the rows,
      // selects the last id (or row 0), and applies the saved sort again. The sort comes after the
      // rebuild because UpdateListItems writes rows in collection order.
      lock(controllers) {
        if(this.controllersDataArchive == null) {
          return;
        }
        ControllerDataCollection dataS = this.controllersDataArchive.Data;
        controllers.DataList.Clear();
        controllers.DataList.AddRange(dataS);
        countControllers = controllers.Count;
        countDeletableControllers = controllers.CountDeletables;
        UpdateListItems(controllers);
        int foundIndex = FindControllerIndex(this.lastSelectedId);
        if(foundIndex == -1) {
          // Row 0 is used when the last id no longer has a row, for example after filtering. On an
          // empty list, SelectItem(0) selects nothing but still raises selectedIndexChanged with
          // null.
          this.SelectItem(0);
        } else {
          this.SelectItem(foundIndex);
        }
        this.SetSorting(this.lastSelectedColumnIndex, this.lastSortDirection);
        if(list.Items.Count == 0) {
          // An empty list raises selectedIndexChanged with null here as well, so subscribers get
          // null twice in that case.
          if(selectedIndexChanged != null) {
            selectedIndexChanged(null);
          }
        }
      }
    }

    /// <summary>
    /// Builds one line, "[Name] value", for each preference data element that is shown by default
    /// and not hidden. The last newline is trimmed. Example: elements A and B give "[A] x\n[B] y".
    /// A null controller gives null, and no matching elements give "".
    /// </summary>
    private string GetTooltipText(Controller controller) {
      if(controller != null) {
        string tooltipText = "";
        foreach(DataElement dataElement in coreEntry.NetmanagePreferences.DataElements) {
          if(!dataElement.HideInList) {
            if(dataElement.DefaultInList) {
              string value = controller.GetFormattedValue(dataElement.Name);
              tooltipText += "[" + dataElement.Name + "] " + value + "\n";
            }
          }
        }
        if(tooltipText.EndsWith("\n")) {
          tooltipText = tooltipText.Remove(tooltipText.Length-1, 1);
        }
        return tooltipText;
      }
      return null;
    }

    private void SelectItem(int index) {
      try {
        // An index past the end selects nothing, but the lookup and the event below still run,
        // with a null controller.
        if(index < list.Items.Count) {
          list.Items[index].Selected = true;
        }
        Controller controller = this.GetControllerFromItemIndex(index);
        if(controller != null) {
          // lastSelectedId changes only when a controller is found, so a failed selection keeps
          // the previous id.
          this.lastSelectedId = controller.Id;
        }
        if(selectedIndexChanged != null) {
          selectedIndexChanged(controller);
        }
      } catch(Exception) {}
    }

    /// <summary>
    /// Returns the first row whose Tag string equals the id. It returns -1 when none matches, or
    /// when a row without a Tag throws.
    /// </summary>
    private int FindControllerIndex(string ID) {
      try {
        int countItems = list.Items.Count;
        for(int i=0; i<countItems; i++) {
          if(list.Items[i].Tag.ToString() == ID) {
            return i;
          }
        }
        return -1;
      } catch(Exception) {}
      return -1;
    }

    private bool IsUserFieldFromMousePosition() {
      try {
        Point p = PointToClient(Cursor.Position);

        int nItem = 0;
        int nColumn = 0;
        int ix = 0;
        int iy = 0;

        GLListRegion HotRegion;
        ListStates States;
        list.InterpretCoords(p.X, p.Y, out HotRegion, out ix, out iy, out nItem, out nColumn, out States);
        // The column index is used directly on listColumnSet. That relies on the header matching
        // the column set, and any out-of-range column gives false.
        return this.listColumnSet[nColumn].ColumnType == ListColumn.Type.UserDefined;
      } catch(Exception) {}
      return false;
    }

    /// <summary>
    /// Same test as above, but also hands back the row and column found under the cursor.
    /// </summary>
    private bool IsUserFieldFromMousePosition(ref int nItem, ref int nColumn) {
      try {
        Point p = PointToClient(Cursor.Position);

        int ix = 0;
        int iy = 0;

        GLListRegion HotRegion;
        ListStates States;
        list.InterpretCoords(p.X, p.Y, out HotRegion, out ix, out iy, out nItem, out nColumn, out States);
        return this.listColumnSet[nColumn].ColumnType == ListColumn.Type.UserDefined;
      } catch(Exception) {}
      return false;
    }

    /// <summary>
    /// Returns the listcolumn for the given mouse
    /// position inside te list
    /// </summary>
    /// <returns></returns>
    private ListColumn GetListColumnFromMousePosition() {
      try {
        Point p = PointToClient(Cursor.Position);

        int nItem = 0;
        int nColumn = 0;
        int ix = 0;
        int iy = 0;

        GLListRegion HotRegion;
        ListStates States;
        list.InterpretCoords(p.X, p.Y, out HotRegion, out ix, out iy, out nItem, out nColumn, out States);
        // A column index outside the set throws, which gives null.
        return (ListColumn)this.listColumnSet[nColumn];
      } catch(Exception) {}
      return null;
    }

    /// <summary>
    /// Menu item that carries an external tool's name, so the shared click handler can look the
    /// tool up again.
    /// </summary>
    internal class MyMenuItem : MenuItem {
      public string Name;
      public MyMenuItem() {}
      public MyMenuItem(string text) : base(text) {}
    }
    private void OnExternalToolsMnuItem_Click(object sender, EventArgs e) {
      try {
        // Runs the clicked tool against the controller captured at popup time. Errors are logged.
        if(sender is MyMenuItem && this.externalTools != null) {
          if(this.lastSelectedControllerByContextMenu == null) {
            return;
          }

          string name = ((MyMenuItem)sender).Name;
          ExternalTool externalTool = this.externalTools[name];
          externalTool.Execute(this.lastSelectedControllerByContextMenu);

        }
      } catch(Exception ex) {
        ErrorLog.WriteError(ex);
      }
      // Both fields are cleared after any click, so the next popup captures them again.
      this.lastSelectedControllerByContextMenu = null;
      this.externalTools = null;
    }

    private void OnAutostartTeraterm_Click(object sender, EventArgs e) {
      
      // Acts on the list's current selection, not on the controller captured at popup time.
      Controller lastSelectedController = GetSelectedController();
      if(lastSelectedController == null) {
        return;
      }

      // A different controller replaces the stored id; clicking for the same controller clears it.
      if(this.autostartTeratermControllerID == null || this.autostartTeratermControllerID != lastSelectedController.Id) {
        this.autostartTeratermControllerID = lastSelectedController.Id;
      } else {
        this.autostartTeratermControllerID = null;
      }
    }

    private void OnContextMenuPopup(object sender, EventArgs e) {
      // The Edit entry and the separator after it follow editCommunicationIsAllowed.
      contextMenu1.MenuItems[0].Visible = editCommunicationIsAllowed;
      contextMenu1.MenuItems[1].Visible = editCommunicationIsAllowed;

      lastSelectedControllerByContextMenu = GetControllerFromMousePosition();

      //Delete current teraterm/external menu items
      int countMenuItems = this.contextMenu1.MenuItems.Count;
      // Removes from the end so the lower indexes stay valid while deleting.
      for(int i=countMenuItems-1;i>=ContextMenuStartIndexExternalTools; i--) {
        this.contextMenu1.MenuItems.RemoveAt(i);


      }

      if(!allowExternalTools) {
        return;
      }

      // Created again on every popup, so the menu always reflects the current tool list.
      externalTools = new ExternalToolCollection();
      //Add seperator if tools menu
      if(externalTools.Count > 0)  {
        // The assignment yields the string "-", so the Add(string) overload creates a plain
        // separator item. The MyMenuItem itself is not added.
        this.contextMenu1.MenuItems.Add(new MyMenuItem().Text = "-");
      }

      int n = externalTools.Count;
      MyMenuItem externalToolItem = null;
      foreach(ExternalTool externalTool in externalTools) {
        //Write seperator before item is designated as "teraterm"
        if(externalTool.MenuSeparator || externalTool.IsTeraterm) {
          this.contextMenu1.MenuItems.Add(new MyMenuItem().Text = "-");
        }
        //Write regular item
        externalToolItem = CreateExternalToolsMenuItem(externalTool.Name, externalTool.Label);
        this.contextMenu1.MenuItems.Add(externalToolItem);
        if(externalTool.IsTeraterm) {
          //Write "Autostart" Selection
          externalToolItem = new MyMenuItem();
          // The check mark shows only when the autostart id equals the controller under the
          // cursor.
          if(this.autostartTeratermControllerID != null && this.autostartTeratermControllerID == this.lastSelectedControllerByContextMenu.Id) {
            externalToolItem.Checked = true;
          } else {
            externalToolItem.Checked = false;
          }

          externalToolItem.Text = "Autostart " + externalTool.Label + " after boot";

          externalToolItem.Click += new EventHandler(this.OnAutostartTeraterm_Click);

          this.contextMenu1.MenuItems.Add(externalToolItem);
          this.contextMenu1.MenuItems.Add(new MyMenuItem().Text = "-");
        }
        // Runs after each tool's entries are added, trimming separators at the ends and doubled
        // separators.
        removeUnneededSeparators(contextMenu1);
      }
    }

    /// <summary>
    /// Walks from the last item down to index 1. It drops "-" at the last index or at index 1, and
    /// any "-" that directly follows another. The count comes from the menu argument, but the edits
    /// are made to contextMenu1. Example: [Edit, -, Editors, -, Tool, -] becomes [Edit, Editors, -,
    /// Tool].
    /// </summary>
    private void removeUnneededSeparators(Menu menu) {
      int n = menu.MenuItems.Count;
      for(int i=n-1;i>=1; i--) {
        if(i == n-1 || i == 1) {
          if(this.contextMenu1.MenuItems[i].Text == "-") {
            this.contextMenu1.MenuItems.RemoveAt(i);
          }
        } else {
          if(this.contextMenu1.MenuItems[i-1].Text == "-" && this.contextMenu1.MenuItems[i].Text == "-") {
            this.contextMenu1.MenuItems.RemoveAt(i);
          }
        }
      }
    }

    /// <summary>
    /// The label is the visible text, and the name is kept for the lookup in
    /// OnExternalToolsMnuItem_Click.
    /// </summary>
    private MyMenuItem CreateExternalToolsMenuItem(string name, string text) {
      MyMenuItem menuItem = new MyMenuItem(text);
      menuItem.Name = name;
      menuItem.Click += new EventHandler(OnExternalToolsMnuItem_Click);
      return menuItem;
    }
    #endregion
    #endregion

    #region Event Handler
    #region Control Related Events
    /// <summary>
    /// (For MouseEventManager)
    /// Is called when the list recieves 
    /// a mouse wheel up event.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void mouseEventManager_WheelForward(object sender, MouseEventArgs e) {
      // Focuses the list so the sent arrow key reaches it. list_KeyUp then moves the selection one
      // row.
      list.Focus();
      SendKeys.Send("{UP}");
    }

    /// <summary>
    /// (For MouseEventManager)
    /// Is called when the list recieves 
    /// a mouse wheel down event.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void mouseEventManager_WheelBackward(object sender, MouseEventArgs e) {
      list.Focus();
      SendKeys.Send("{DOWN}");
    }

    /// <summary>
    /// Is called when the users has changed
    /// the width of a column.
    /// </summary>
    /// <param name="source"></param>
    /// <param name="e"></param>
    private void list_ColumnChangedEvent(object source, GlacialComponents.Controls.ChangedEventArgs e) {
      try {
        if(e.ChangedType == ChangedTypes.ColumnWidthChanged) {
          // Widths below 50 are pushed back to 50 and are not written to the column set in this
          // call. Other widths are stored in the ListColumn at the same position, so
          // UpdateListHeader keeps them.
          if(e.Column.Width < 50) {
            e.Column.Width = 50;
          } else {
            int n = list.Columns.Count;
            for(int i=0; i<n; i++) {
              if(list.Columns[i] == e.Column) {
                ListColumn listColumn = (ListColumn)this.listColumnSet.ListColumns[i];
                listColumn.Width = e.Column.Width;
              }
            }
          }
        }
      } catch {}
    }

    /// <summary>
    /// Is called when the user double clicks the list.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void list_DoubleClick(object sender, EventArgs e) {
      // Opens the communication editor for the controller under the cursor, only when editing is
      // allowed. OnList_DoubleClick also runs for the same click.
      Controller controller = GetControllerFromMousePosition();
      if(editCommunicationIsAllowed && controller != null) {
        FrmEditCommunication.EditCommunication(this.coreEntry, controller);
      }
    }
    
    /// <summary>
    /// Is called when the user clicks the edit item of the context menu.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnMnuItemContextEdit(object sender, EventArgs e) {
      // Uses the controller captured when the menu popped up, not the current selection.
      if(editCommunicationIsAllowed && lastSelectedControllerByContextMenu != null) {
        FrmEditCommunication.EditCommunication(this.coreEntry, this.lastSelectedControllerByContextMenu);
      }
    }

    private void OnMnuItemSingleEditText_Click(object sender, EventArgs e) {
    }

    private void OnMnuItemAllEditText_Click(object sender, EventArgs e) {
    }

    private void OnMnuItemSingleEditXml_Click(object sender, EventArgs e) {
    }

    private void OnMnuItemAllEditXml_Click(object sender, EventArgs e) {
    }
    #endregion

    #region Controller Events
    /// <summary>
    /// Is called when the data in the archive changes.
    /// Refreshes the list in this control.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnControllerArchive_ControllerChange(object sender, EventArgs e) {
      // Refreshes first, so ControllerDataChanged subscribers see the new counts and rows.
      this.RefreshList();
      if(this.ControllerDataChange != null) {
        EventArgs eventargs = new EventArgs();
        this.ControllerDataChange(this, eventargs);
      }

      if(this.autostartTeratermControllerID != null) {
        // Reads the newest archived data for the autostart controller and returns early if there
        // is none.
        ControllerData lastTimeStampControllerData = this.coreEntry.ControllersDataArchive.GetControllerData(autostartTeratermControllerID);
        if(lastTimeStampControllerData == null) {
          return;
        }

        Controller c = new Controller(lastTimeStampControllerData);
        
        string currentTimeSinceBootString = c.GetValue("TimeSinceBoot");
        int currentTimeSinceBoot = int.Parse(currentTimeSinceBootString);

      }
    }
    #endregion

    #region Mouse/Keyboard Events
    private void OnList_MouseDown_old(object sender, MouseEventArgs e) {
      // Right click on a controller shows contextMenu1 at the click point; elsewhere it opens the
      // column dialog. Left click on a controller raises ListLeftClick.
      switch(e.Button) {
        case MouseButtons.Right:
          Controller con = GetControllerFromMousePosition();
          if(con != null) {
            contextMenu1.Show(this, new Point(e.X, e.Y));
          } else {
            SelectColumns();
          }
          if(RightClick != null && con != null) {
            RightClick(con);
          }
          break;
        case MouseButtons.Left:
          Controller conLeft = GetControllerFromMousePosition();
          if(this.LeftClick != null && conLeft != null) {
            this.LeftClick(conLeft);
          }
          break;
      }
    }

    private void list_MouseDown(object sender, MouseEventArgs e) {
      try {
        switch(e.Button) {
        case MouseButtons.Right:{
          int nItem = 0;
          int nColumn = 0;
          int ix = 0;
          int iy = 0;

          GLListRegion HotRegion;
          ListStates States;
          // e.X and e.Y come from the list itself, so they are passed straight to InterpretCoords.
          list.InterpretCoords(e.X, e.Y, out HotRegion, out ix, out iy, out nItem, out nColumn, out States);
          if(HotRegion == GLListRegion.Items) {
            Controller controller = GetControllerFromMousePosition();
            if(controller == null) {
              break;
            }
            // Selects the clicked row before raising ListRightClick, so subscribers and the menu
            // see the same controller.
            this.SelectController(controller.Id);
            if(RightClick != null && controller != null) {
              this.RightClick(controller);
            }
            ViewContextMenuHandler handler = new ViewContextMenuHandler();
            handler.CoreEntry = this.coreEntry;
            Evberen.Controls.CommandBar.CommandBarContextMenu cbcm = new Evberen.Controls.CommandBar.CommandBarContextMenu(new Evberen.Controls.CommandBar.CommandBarControl(new Evberen.Controls.CommandBar.CommandBarManager(this)));
            cbcm.Items.Clear(); //remove exit item
            // ViewContextMenuHandler fills the new command bar menu for this controller. It
            // becomes this control's ContextMenu in place of contextMenu1.
            handler.RefreshContextMenu(cbcm, controller, this.filterToolbar, this.allowExternalTools);
            this.ContextMenu = cbcm;
          } else {
            // A right click outside the rows, such as on the header or an empty area, opens the
            // column chooser.
            SelectColumns();
          }
        }
          break;
        case MouseButtons.Left: {
          int nItem = 0;
          int nColumn = 0;
          int ix = 0;
          int iy = 0;

          GLListRegion HotRegion;
          ListStates States;
          list.InterpretCoords(e.X, e.Y, out HotRegion, out ix, out iy, out nItem, out nColumn, out States);
          if(HotRegion == GLListRegion.Items) {
            Controller controller = GetControllerFromMousePosition();
            if(controller == null) {
              break;
            }
            if(this.LeftClick != null && controller != null) {
              this.LeftClick(controller);
            }
          }
        }
          break;
        }
      } catch{}
    }

    /// <summary>
    /// Does nothing when the dialog is disallowed. On OK, the chosen set replaces listColumnSet and
    /// the header and rows are rebuilt. The dialog is disposed either way.
    /// </summary>
    private void SelectColumns() {
      if(!allowShowColumnSetDialog) {
        return;
      }
      FrmSelectColumns selectColumns = new FrmSelectColumns(coreEntry, listColumnSet);
      if(selectColumns.ShowDialog(this) == DialogResult.OK) {
        listColumnSet = selectColumns.ListColumnSet;
        UpdateListHeader();
        RefreshList();
      }
      selectColumns.Dispose();
    }

    private void OnList_ItemChangedEvent(object source, GlacialComponents.Controls.ChangedEventArgs e) {
      try {
        // Only user-defined columns store edits. The text goes to the user entry for the row's id,
        // and a missing entry is created with RoyalBlue.
        int nColumn = ListHelper.GetGLSubItemIndex(e.Item, e.SubItem);
        if(listColumnSet[nColumn].ColumnType == ListColumn.Type.UserDefined) {
          string value = e.SubItem.Text;
          string id = (string)e.Item.Tag;
          UserController userController = UserControllerCollection.Instance[id];
          if(userController == null) {
            userController = new UserController(id, Color.RoyalBlue);
            UserControllerCollection.Instance[id] = userController;
          }
          userController.SetUserFieldValue(listColumnSet[nColumn].Name, value);
        }
      } catch(Exception) {}
    }

    private void OnList_DragEnter(object sender, DragEventArgs e) {
      // Accepts only text data offered with the Move effect, matching what OnList_MouseMove
      // starts.
      if((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move) {
        if(e.Data.GetDataPresent(System.Windows.Forms.DataFormats.Text)) {
          e.Effect = DragDropEffects.Move;
        }
      }
    }

    private void OnList_DragDrop(object sender, DragEventArgs e) {
      ArrayList a = new ArrayList();
      // The dropped text becomes the only id in the filter. Setting FilterList refreshes the rows,
      // so only a matching id stays visible.
      a.Add((string)e.Data.GetData("Text"));

      this.Filter = true;
      this.FilterList = a;
    }

    private void OnList_MouseMove(object sender, MouseEventArgs e) {
      // Dragging with the left button over a row starts a Move drag carrying the controller id as
      // text.
      if((e.Button & MouseButtons.Left) == MouseButtons.Left) {
        Controller controller = GetControllerFromMousePosition();
        if(controller != null) {
          DoDragDrop(controller.Id, DragDropEffects.Move);
        }
      }
    }

    private void list_MouseMove(object sender, MouseEventArgs e) {
      #region Tooltip display
      if(!this.showToolTips) {
        return;
      }


      try {
        int nItem = 0;
        int nColumn = 0;
        int ix = 0;
        int iy = 0;

        GLListRegion HotRegion;
        ListStates States;
        list.InterpretCoords(e.X, e.Y, out HotRegion, out ix, out iy, out nItem, out nColumn, out States);
        // Outside the rows, the tooltip and the cached cell are reset, so returning to any cell
        // rebuilds the text.
        if(HotRegion != GLListRegion.Items || nItem >= list.Items.Count) {
          this.lastTooltipText = null;
          listToolTip.SetToolTip(list, null);
          this.lastTooltipItemIndex = -1;
          this.lastTooltipColumnIndex = -1;
          return;
        }

        // The text is rebuilt only when the cell changes. It is the same for every column of a
        // row, and whitespace-only text becomes null.
        if(this.lastTooltipItemIndex != nItem || this.lastTooltipColumnIndex != nColumn) {
          listToolTip.SetToolTip(list, null);

          Controller controller = GetControllerFromItemIndex(nItem);
          lastTooltipText = GetTooltipText(controller);

          if(lastTooltipText != null) {
            if(lastTooltipText.Trim() == "") {
              lastTooltipText = null;
            }
          } 

          // In delayed mode the tooltip is set once per cell, so its delay starts again only on a
          // new cell. Otherwise it is set again on every move, below.
          if(this.toolTipIsDelayed) {
            listToolTip.SetToolTip(list, lastTooltipText);
          }
        }
        if(!toolTipIsDelayed) {
          listToolTip.SetToolTip(list, lastTooltipText);
        }
          
        this.lastTooltipItemIndex = nItem;
        this.lastTooltipColumnIndex = nColumn;
      } catch {}
      #endregion
    }
      
    private void list_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
      if(e.KeyCode == Keys.Up) {
        // The arrow key has already been released here, and MoveSelectedListIndex moves one row
        // and raises SelectedIndexChanged.
        MoveSelectedListIndex(true);
      } else if(e.KeyCode == Keys.Down) {
        MoveSelectedListIndex(false);
      }
    }
    #endregion

    #region Header Events

    /// <summary>
    /// Is called when the user clicks
    /// a column header. Has to provide sorting then.
    /// </summary>
    /// <param name="source"></param>
    /// <param name="e"></param>
    private void OnList_ColumnClickedEvent(object source, GlacialComponents.Controls.ClickEventArgs e) {
      try {
        int columnIndex = e.ColumnIndex;
        // Toggles between None and Ascending. The first click on an unsorted column gives
        // Ascending; a second click gives None, which CompareItems and the list treat as the
        // reverse order.
        SortDirections direction = list.Columns[columnIndex].LastSortState;
        if(direction == SortDirections.None) {
          direction = SortDirections.Ascending;
        } else {
          direction = SortDirections.None;
        }

        this.SetSorting(columnIndex, direction);
      } catch(Exception) {}
    }

    /// <summary>
    /// Sorts the list in the given column
    /// </summary>
    /// <param name="columnIndex"></param>
    /// <param name="sortOrder"></param>
    public void SetSorting(int columnIndex, SortDirections sortOrder) {
      try {
        // An index past the last column falls back to column 0, for example after a column set
        // with fewer columns.
        if(columnIndex >= list.Columns.Count) {
          columnIndex = 0;
        }
        lastSelectedColumnIndex = columnIndex;
        lastSortDirection = sortOrder;

        int countColumnAmount = list.Columns.Count;
        for(int i=0; i<countColumnAmount; i++) {
          GLColumn column = list.Columns[i];
          if(i == columnIndex) {
            // The sorted column shows image 0 for None and 1 otherwise; every other column shows
            // none.
            column.ImageIndex = sortOrder == SortDirections.None ? 0 : 1;
          } else {
            column.ImageIndex = -1;
          }
        }
        GLColumn selectedListColumn = list.Columns[columnIndex];
        // IP columns sort with the list's IP comparison. TimeSinceBoot uses CompareItems through
        // this instance, and all other columns sort as plain text.
        if(selectedListColumn.Text == "IP_Address" || 
          selectedListColumn.Text == "IP_SubnetMask" || 
          selectedListColumn.Text == "IP_Gateway" ||
          selectedListColumn.Text == "P600_IP_Address" || 
          selectedListColumn.Text == "P600_IP_SubnetMask" || 
          selectedListColumn.Text == "P600_IP_Gateway") 
        {
          selectedListColumn.ExternalComparer = null;
          selectedListColumn.NumericSort = false;
          selectedListColumn.IpSort = true;
        } else if(selectedListColumn.Text == "TimeSinceBoot") {
          // NumericSort and IpSort keep their current values for this column.
          selectedListColumn.ExternalComparer = this;
        } else {
          selectedListColumn.ExternalComparer = null;
          selectedListColumn.NumericSort = false;
          selectedListColumn.IpSort = false;
        }
        selectedListColumn.LastSortState = sortOrder;
        list.SortColumn(columnIndex);
        list.Refresh();
      } catch {}
    }

    /// <summary>
    /// Returns the pair that SetSorting stored, so callers can save it and pass it back later.
    /// </summary>
    public void GetSorting(out int columnIndex, out SortDirections sortOrder) {
      columnIndex = lastSelectedColumnIndex;
      sortOrder = lastSortDirection;
    }

    /// <summary>
    /// Error in glacial list! Has to provide sorting anyway!
    /// </summary>
    /// <param name="item1"></param>
    /// <param name="item2"></param>
    /// <param name="sortColumn"></param>
    /// <param name="sortDirection"></param>
    /// <param name="direction"></param>
    /// <returns></returns>
    public bool CompareItems(GLItem item1, GLItem item2, int sortColumn, SortDirections sortDirection, CompareDirection direction) {
      // With LeftToRight, a non-None direction compares ascending, and None flips the comparison.
      // Example: "1h 0m 0s" against "0h 5m 0s" gives 3600 and 300, so a normal sort returns false.
      bool normalSort = false;
      if(direction == CompareDirection.LeftToRight) {
        normalSort = true;
      }
      if(sortDirection == SortDirections.None) {
        normalSort = !normalSort;
      }
      try {
        long controller1Time = ConvertTimeSinceBootToLong(item1.SubItems[sortColumn].Text);
        long controller2Time = ConvertTimeSinceBootToLong(item2.SubItems[sortColumn].Text);
        if(normalSort) {
          return controller1Time < controller2Time;
        } else {
          return controller1Time > controller2Time;
        }
      } catch(Exception exc) {
        ErrorLog.WriteError(exc);
        return false;
      }
    }

    private void OnSelectedIndexChanged(object source, GlacialComponents.Controls.ClickEventArgs e) {
      try {
        // Called when the list changes its selection. Unlike SelectItem, it raises nothing when no
        // controller is found.
        Controller controller = GetControllerFromItemIndex(e.ItemIndex);
        if(controller != null) {
          this.lastSelectedId = controller.Id;
        }
        
        if(selectedIndexChanged != null && controller != null) {
          selectedIndexChanged(controller);
        }
      } catch(Exception) {}
    }
    #endregion

    #region list double doubleclick event
    /// <summary>
    /// Is called when the user double clicks the list.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnList_DoubleClick(object sender, EventArgs e) {
      Point p = PointToClient(Cursor.Position);
      Controller controller = GetControllerFromMousePosition();

      int nItem = 0;
      int nColumn = 0;
      // Only a double-click on a user-defined cell of a controller row opens the user field
      // dialog.
      if(controller != null && IsUserFieldFromMousePosition(ref nItem, ref nColumn)) {
        ListColumn lc = GetListColumnFromMousePosition();
        FrmUserField dlg = new FrmUserField();
        // Centres the dialog on the cursor and fills it with the stored text, or "" when none is
        // stored.
        dlg.Left = System.Windows.Forms.Cursor.Position.X - dlg.Width/2;
        dlg.Top = System.Windows.Forms.Cursor.Position.Y - dlg.Height/2;          
        string value = UserControllerCollection.GetUserFieldText(controller.Id, lc.Name);
        if(value == null) {
          value = "";
        }
        dlg.Text = lc.Title;
        dlg.Value = value;
        dlg.ShowDialog(this);
        // Stores the dialog's Value after it closes, whatever the dialog result. Then it selects
        // the row again and refreshes so the cell shows the new text.
        UserControllerCollection.SetUserFieldText(controller.Id, lc.Name, dlg.Value);
        dlg.Dispose();

        int foundIndex = FindControllerIndex(this.lastSelectedId);
        if(foundIndex != -1) {
          SelectItem(foundIndex);
        }
        RefreshList();
      }

      // ListDoubleClick is raised for any controller row, whether or not the dialog opened.
      if(DoubleClick != null && controller != null) {
        DoubleClick(controller);
      }
    }
    #endregion
    #endregion

    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        // Detaches the tooltip before the list is disposed, then disposes the designer components
        // such as the image list.
        this.listToolTip.SetToolTip(this.list, null);
        this.list.Dispose();
        if(components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }
  }
}
