/*
 * Shows a Sercos configuration, read from controller data, as a drawing in a canvas control. A
 * bottom command bar and a zoom combo box drive the canvas, and a right-hand panel lists
 * parameters. InitAndSetData fetches the data on every data change, language change, refresh and
 * print. If the data is incomplete, a grey label covers the canvas. Selecting a device in the
 * canvas builds a generic view from that device's XML parameter node and fills it from the object
 * parameters. Zoom changes flow back into the combo box through SetZoomText, which guards the
 * combo handler with a flag. A diagnosis help request sets another flag so that the simulated F1
 * press opens keyword help instead of the canvas's named topic.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.Xml;

using Evberen.Utility.Misc;
using PDInfoPlugInBase;
using Evberen.Controls;
using Evberen.Controls.CommandBar;
using Evberen.Utility.MultiLanguage;
using Evberen.Utility.Events;
using PDInfoManager;
using Evberen.Utility.Help;
using Evberen.Utility.Printing;

using Evberen.Utility.Logger;
using PDI_ApplicationData;

namespace PDI_SercosVisu
{
    /// <summary>
    /// Child controls are the canvas, the property grid, two generic views, the no-data label, the
    /// combo box and the command bar. The property grid's bounds are the layout template for every
    /// generic view, even while the grid is hidden.
    /// </summary>
    public class CtrlPlugInSercosVisu : CtrlPlugInBase, IPrintPage, IHelpProvider
    {

        PropertyGrid propertyGrid1;
        SercosVisu.CtrlSercosVisu ctrlSercosVisu1;
        /// <summary>
        /// Default parameter view, created in the constructor. It is hidden once a device is
        /// selected.
        /// </summary>
        CtrlGenericView genericViewCtrl;
        /// <summary>
        /// Stays null until the first selection event. It is then replaced, not reused, on every
        /// later selection, and printing reads its list.
        /// </summary>
        CtrlGenericView genericViewCtrlNew;

        /// <summary>
        /// True shows the generic views in the right panel; false shows the property grid. The
        /// constructor sets it to the negation of the canvas EditorMode, which InitializeComponent
        /// sets to false.
        /// </summary>
        private bool showGenericView = true;


        /// <summary>
        /// Reset to 0 on every selection and set only when a Device is selected. HelpRequestedExt
        /// turns it into a keyword.
        /// </summary>
        private int lastSelectedDiagCode = 0;
        #region CommandBar attributes

        private CommandBarControl commandBar;
        private CommandBarManager commandBarManager;
        private CommandBarButton zoomInButton;
        private CommandBarButton zoomOutButton;
        private CommandBarButton resetZoomButton;
        private CommandBarButton zoomLabel;
        private CommandBarSeparator separator;
        private CommandBarCheckBox mouseButton;
        private CommandBarCheckBox panButton;

        private CommandBarButton refreshButton;

        #endregion

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Rebuilt from the selected device's parameter XML on every device selection.
        /// </summary>
        XmlDocument viewDescrition;

        /// <summary>
        /// Both nodes are filled by InitAndSetData and stay null until it first runs. objPar is
        /// also passed to each new device view.
        /// </summary>
        XmlNode sercosConfigNode;
        XmlNode objPar;


        /// <summary>
        /// Order matters: InitializeComponent must run first because the next two calls read
        /// propertyGrid1's bounds and bring the combo box to the front.
        /// </summary>
        public CtrlPlugInSercosVisu()
        {

            InitializeComponent();

            InitializeParameterControl();    // Parameter-View

            InitializeCommandBar();


            showGenericView = !ctrlSercosVisu1.EditorMode;

            pagename = "sercosvisu";

            // Every language change relabels the buttons, refills the zoom list and reloads the
            // data.
            MultiLanguageManager.Instance.languageChanged += new EventHandler(OnLanguageChanged);

        }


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

        /// <summary>
        /// Refilling the combo box clears its current selection. InitAndSetData then resets the
        /// zoom to 1.0 when the data is valid, so a language change loses the current zoom.
        /// </summary>
        private void OnLanguageChanged(object sender, EventArgs e)
        {
            string resourceString = MultiLanguageManager.Instance.GetResourceString(this, "zoomInButton");
            zoomInButton.Text = resourceString;

            resourceString = MultiLanguageManager.Instance.GetResourceString(this, "zoomOutButton");
            zoomOutButton.Text = resourceString;

            resourceString = MultiLanguageManager.Instance.GetResourceString(this, "resetZoomButton");
            resetZoomButton.Text = resourceString;

            resourceString = MultiLanguageManager.Instance.GetResourceString(this, "panButton");
            panButton.Text = resourceString;

            resourceString = MultiLanguageManager.Instance.GetResourceString(this, "refreshButton");
            refreshButton.Text = resourceString;

            InitZoomFactorComboBox();

            InitAndSetData();
            
        }

        /// <summary>
        /// Puts the default view over the property grid, 7/8 px further left/up and 15/16 px
        /// wider/taller. With the designer grid at (808,8) and size 248x608, the view sits at
        /// (801,0) with size 263x624.
        /// </summary>
        private void InitializeParameterControl()
        {
            genericViewCtrl = new CtrlGenericView();
            this.Controls.Add(genericViewCtrl);
            genericViewCtrl.Top = propertyGrid1.Top - 8;
            genericViewCtrl.Left = propertyGrid1.Left - 7;
            genericViewCtrl.Height = propertyGrid1.Height + 16;
            genericViewCtrl.Width = propertyGrid1.Width + 15;
            genericViewCtrl.Anchor = propertyGrid1.Anchor;
            genericViewCtrl.AutosizeLastColumn = true;
            genericViewCtrl.Visible = true;
            genericViewCtrl.Show();

        }

        #region CommandBar

        /// <summary>
        /// Only zoom out, the "100%" label, two blank disabled buttons, zoom in and the separator
        /// are added to the bar, in that order. The other buttons are created and wired but not
        /// placed.
        /// </summary>
        public void InitializeCommandBar()
        {
            this.SuspendLayout();
            commandBarManager = new CommandBarManager(this);

            commandBar = new CommandBarControl(commandBarManager, CommandBarStyle.StandaloneToolBar);

            string resourceString = "";

            resourceString = MultiLanguageManager.Instance.GetResourceString(this, "zoomInButton");
            zoomInButton = new CommandBarButton("zoomInButton", Evberen.Controls.Resources.DefaultImages16.ZoomIn, resourceString, null);
            resourceString = MultiLanguageManager.Instance.GetResourceString(this, "zoomOutButton");
            zoomOutButton = new CommandBarButton("zoomOutButton", Evberen.Controls.Resources.DefaultImages16.ZoomOut, resourceString, null);
            resourceString = MultiLanguageManager.Instance.GetResourceString(this, "resetZoomButton");
            resetZoomButton = new CommandBarButton("resetZoomButton", Evberen.Controls.Resources.DefaultImages16.Home, resourceString, null);

            zoomLabel = new CommandBarButton("zoomLabel", null, "100%", null, Keys.None);
            CommandBarButton zoomLabel2 = new CommandBarButton("zoomLabel2", null, "", null, Keys.None);
            CommandBarButton zoomLabel3 = new CommandBarButton("zoomLabel3", null, "", null, Keys.None);
            zoomLabel.Enabled = false;
            zoomLabel2.Enabled = false;
            zoomLabel3.Enabled = false;

            separator = new CommandBarSeparator();

            mouseButton = new CommandBarCheckBox("mouseButton", GetIcon("PDI_SercosVisu.Arrow.png"), null);
            mouseButton.IsChecked = true;

            resourceString = MultiLanguageManager.Instance.GetResourceString(this, "panButton");
            panButton= new CommandBarCheckBox("panButton", GetIcon("PDI_SercosVisu.Pan.png"), resourceString);

            resourceString = MultiLanguageManager.Instance.GetResourceString(this, "refreshButton");
            refreshButton = new CommandBarButton("refreshButton", Evberen.Controls.Resources.DefaultImages16.Refresh, resourceString, null);


            zoomOutButton.Click += (new EventHandler(this.ZoomOut));
            zoomInButton.Click += (new EventHandler(this.ZoomIn));
            resetZoomButton.Click += (new EventHandler(this.ResetZoom));
            mouseButton.Click += (new EventHandler(this.MouseClicked));
            panButton.Click += (new EventHandler(this.PanClicked));
            refreshButton.Click += (new EventHandler(this.refreshButton_Click));



            commandBar.Items.Add(zoomOutButton);
            commandBar.Items.Add(zoomLabel);
            commandBar.Items.Add(zoomLabel2);
            commandBar.Items.Add(zoomLabel3);
            commandBar.Items.Add(zoomInButton);
            commandBar.Items.Add(separator);


            commandBarManager.CommandBars.Add(commandBar);

            commandBarManager.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            commandBarManager.Left = 8;
            commandBarManager.Height = commandBar.Height;
            // The bar is placed 32 px above the bottom edge and spans the width left of the grid.
            // At the designer size of 1064x624 the width is 1064-24-248 = 792, the same as the
            // canvas.
            commandBarManager.Top = this.Height - commandBarManager.Height - 8 - 24;
            commandBarManager.Width = this.Width - 8 - 16 - propertyGrid1.Width;

            this.ResumeLayout();

            this.Controls.Add(commandBarManager);
            // In front of the drawing, which reaches below the bar's top; the zoom box stays on top.
            commandBarManager.BringToFront();
            cbZoomFactorSelect.BringToFront();

            // Fills the combo box only after the bar exists, so both are ready before the first
            // data load.
            InitZoomFactorComboBox();
        }

        //Alle moeglichen Zoomfaktoren haenge in das Menu ZoomFactorContextMenu
        private ContextMenu zoomFactorContextMenu;
        private MenuItem menuItem150;
        private MenuItem menuItem200;
        private MenuItem menuItemFitToScreen;
        private MenuItem menuItem100;
        private MenuItem splitter;
        private ComboBox cbZoomFactorSelect;
        private Label lblNoDataAvailable;

        /// <summary>
        /// The fit-to-screen entry must stay last, because cbZoomFactorSelect_SelectedIndexChanged
        /// recognises it by index. Dash rows act as separators: selecting one jumps to the next
        /// item.
        /// </summary>
        private void InitZoomFactorComboBox()
        {
            cbZoomFactorSelect.Items.Clear();

            cbZoomFactorSelect.Items.Add("10%");
            cbZoomFactorSelect.Items.Add("25%");
            cbZoomFactorSelect.Items.Add("33%");
            cbZoomFactorSelect.Items.Add("50%");
            cbZoomFactorSelect.Items.Add("75%");
            cbZoomFactorSelect.Items.Add("----------------");
            cbZoomFactorSelect.Items.Add("100%");
            cbZoomFactorSelect.Items.Add("----------------");
            cbZoomFactorSelect.Items.Add("125%");
            cbZoomFactorSelect.Items.Add("150%");
            cbZoomFactorSelect.Items.Add("200%");
            cbZoomFactorSelect.Items.Add("250%");
            cbZoomFactorSelect.Items.Add("300%");
            cbZoomFactorSelect.Items.Add("500%");
            cbZoomFactorSelect.Items.Add("----------------");

            string text = MultiLanguageManager.Instance.GetResourceString(this, "fitToScreen");
            cbZoomFactorSelect.Items.Add(text);
        }

        /// <summary>
        /// The name must match a resource embedded in this assembly, including its namespace
        /// prefix.
        /// </summary>
        private Bitmap GetIcon(string resourceName)
        {
            Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
            return new Bitmap(s);
        }

        #endregion

        /// <summary>
        /// WinForms gives the first control added the top z-order. The combo box therefore sits
        /// above the canvas, and lblNoDataAvailable, added last with the canvas's bounds, sits
        /// below it until InitAndSetData brings it forward.
        /// </summary>
        private void InitializeComponent()
        {
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.ctrlSercosVisu1 = new PDI_SercosVisu.SercosVisu.CtrlSercosVisu();
            this.zoomFactorContextMenu = new System.Windows.Forms.ContextMenu();
            this.menuItem100 = new System.Windows.Forms.MenuItem();
            this.menuItem150 = new System.Windows.Forms.MenuItem();
            this.menuItem200 = new System.Windows.Forms.MenuItem();
            this.splitter = new System.Windows.Forms.MenuItem();
            this.menuItemFitToScreen = new System.Windows.Forms.MenuItem();
            this.cbZoomFactorSelect = new System.Windows.Forms.ComboBox();
            this.lblNoDataAvailable = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.propertyGrid1.CommandsBackColor = System.Drawing.Color.White;
            this.propertyGrid1.CommandsVisibleIfAvailable = true;
            this.propertyGrid1.LargeButtons = false;
            this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.propertyGrid1.Location = new System.Drawing.Point(808, 8);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(248, 608);
            this.propertyGrid1.TabIndex = 11;
            this.propertyGrid1.Text = "propertyGrid1";
            this.propertyGrid1.ToolbarVisible = false;
            this.propertyGrid1.ViewBackColor = System.Drawing.SystemColors.Window;
            this.propertyGrid1.ViewForeColor = System.Drawing.SystemColors.WindowText;
            this.propertyGrid1.Visible = false;
            // 
            // ctrlSercosVisu1
            // 
            this.ctrlSercosVisu1.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.ctrlSercosVisu1.Cursor = System.Windows.Forms.Cursors.Default;
            this.ctrlSercosVisu1.EditorMode = false;
            this.ctrlSercosVisu1.Location = new System.Drawing.Point(8, 8);
            this.ctrlSercosVisu1.MoveableObjects = false;
            this.ctrlSercosVisu1.Name = "ctrlSercosVisu1";
            this.ctrlSercosVisu1.OnlyDevicesSelectable = true;
            this.ctrlSercosVisu1.PanMode = false;
            this.ctrlSercosVisu1.RectangleZoom = false;
            this.ctrlSercosVisu1.SetCXXXTop = true;
            this.ctrlSercosVisu1.Size = new System.Drawing.Size(792, 576);
            this.ctrlSercosVisu1.TabIndex = 0;
            this.ctrlSercosVisu1.ZoomFactor = 1F;
            this.ctrlSercosVisu1.ZoomFactorStep = 1.05F;
            this.ctrlSercosVisu1.ZoomFactorChanged += new PDI_SercosVisu.SercosVisu.ZoomFactorChangedEventHandler(this.ctrlSercosVisu1_ZoomFactorChanged);
            this.ctrlSercosVisu1.CompSelected += new PDI_SercosVisu.SercosVisu.ComponentSelectedEventHandler(this.ctrlSercosVisu1_CompSelected);
            this.ctrlSercosVisu1.GotoLogAdr += new PDI_SercosVisu.SercosVisu.GotoLogAdrEventHandler(this.ctrlSercosVisu1_GotoLogAdr);
            this.ctrlSercosVisu1.ShowHelpEvent += new EventHandler(this.ctrlSercosVisu1_ShowHelpEvent);
            this.ctrlSercosVisu1.GotoDiagCodeHelp += new PDI_SercosVisu.SercosVisu.GotoDiagCodeHelpEventHandler(this.ctrlSercosVisu1_GotoDiagCodeHelp);
            // 
            // zoomFactorContextMenu
            // 
            this.zoomFactorContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem100,
            this.menuItem150,
            this.menuItem200,
            this.splitter,
            this.menuItemFitToScreen});
            // 
            // menuItem100
            // 
            this.menuItem100.Index = 0;
            this.menuItem100.Text = "100 %";
            this.menuItem100.Click += new System.EventHandler(this.menuItem100_Click);
            // 
            // menuItem150
            // 
            this.menuItem150.Index = 1;
            this.menuItem150.Text = "150  %";
            this.menuItem150.Click += new System.EventHandler(this.menuItem150_Click);
            // 
            // menuItem200
            // 
            this.menuItem200.Index = 2;
            this.menuItem200.Text = "200 %";
            this.menuItem200.Click += new System.EventHandler(this.menuItem200_Click);
            // 
            // splitter
            // 
            this.splitter.Index = 3;
            this.splitter.Text = "-";
            // 
            // menuItemFitToScreen
            // 
            this.menuItemFitToScreen.Index = 4;
            this.menuItemFitToScreen.Text = "FitToScreen";
            this.menuItemFitToScreen.Click += new System.EventHandler(this.menuItemFitToScreen_Click);
            // 
            // cbZoomFactorSelect
            // 
            this.cbZoomFactorSelect.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.cbZoomFactorSelect.DropDownWidth = 120;
            this.cbZoomFactorSelect.Location = new System.Drawing.Point(44, 595);
            this.cbZoomFactorSelect.MaxDropDownItems = 16;
            this.cbZoomFactorSelect.Name = "cbZoomFactorSelect";
            this.cbZoomFactorSelect.Size = new System.Drawing.Size(64, 21);
            this.cbZoomFactorSelect.TabIndex = 12;
            this.cbZoomFactorSelect.Validated += new System.EventHandler(this.cbZoomFactorSelect_Validated);
            this.cbZoomFactorSelect.SelectedIndexChanged += new System.EventHandler(this.cbZoomFactorSelect_SelectedIndexChanged);
            // 
            // lblNoDataAvailable
            // 
            this.lblNoDataAvailable.Anchor = (System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.lblNoDataAvailable.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(235)), ((System.Byte)(235)), ((System.Byte)(235)));
            this.lblNoDataAvailable.Location = new System.Drawing.Point(8, 8);
            this.lblNoDataAvailable.Name = "lblNoDataAvailable";
            this.lblNoDataAvailable.Size = new System.Drawing.Size(792, 576);
            this.lblNoDataAvailable.TabIndex = 13;
            this.lblNoDataAvailable.Text = "No data availabe. Firmware < V00.16.40";
            this.lblNoDataAvailable.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CtrlPlugInSercosVisu
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.cbZoomFactorSelect);
            this.Controls.Add(this.ctrlSercosVisu1);
            this.Controls.Add(this.propertyGrid1);
            this.Controls.Add(this.lblNoDataAvailable);
            this.Name = "CtrlPlugInSercosVisu";
            this.Size = new System.Drawing.Size(1064, 624);
            this.ResumeLayout(false);

        }


        #region abstract PlugIn methods
        /// <summary>
        /// Acts only when the page becomes the top page. It turns pan mode off and shows either the
        /// generic views or the property grid, following showGenericView.
        /// </summary>
        public override void ShowPageEvent(Hashtable parameters, bool isTop)
        {
            if (isTop)
            {
                ctrlSercosVisu1.PanMode = false;


                if (showGenericView)
                {
                    this.propertyGrid1.Visible = false;
                    this.propertyGrid1.SendToBack();

                    this.genericViewCtrl.Visible = true;
                    this.genericViewCtrl.BringToFront();
                    this.genericViewCtrl.Show();
                    this.genericViewCtrl.Invalidate();
                    if (this.genericViewCtrlNew != null)
                    {
                        // The device view must cover the default view, which was just brought to
                        // the front.
                        this.genericViewCtrlNew.BringToFront();
                    }

                    this.Invalidate();
                }
                else
                {
                    this.genericViewCtrl.Visible = false;
                    this.genericViewCtrl.SendToBack();

                    this.propertyGrid1.Visible = true;
                    this.propertyGrid1.BringToFront();
                    this.propertyGrid1.Show();
                }
            }
        }

        private void CtrlPlugInSercosVisu_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Names the two controller data sets that InitAndSetData reads through the manager's
        /// getters.
        /// </summary>
        public override ArrayList GetDataIds()
        {
            ArrayList ids = new ArrayList();

            ids.Add("pdinfo/data/controller/sercosconfiginfo");
            ids.Add("pdinfo/data/controller/objectpar");

            return ids;
        }

        /// <summary>
        /// The default view is refreshed, then the canvas reloads. The device view keeps its old
        /// values until the next selection rebuilds it.
        /// </summary>
        public override void DataChanged()
        {
            this.genericViewCtrl.DataChanged();

            InitAndSetData();
        }
        #endregion


        #region print

        /// <summary>
        /// Reloads the data, which resets the zoom to 1.0, then renders the canvas to
        /// SercosVisu.png in info.TempPath. The img tag uses the bare file name, so the saved name
        /// and the src must match. Any exception is logged and false is returned.
        /// </summary>
        public bool PreparePrint(PrintInfo info)
        {
            try
            {
                InitAndSetData();
                Bitmap bmp = ctrlSercosVisu1.CanvasToImage();
                string imageFilename = System.IO.Path.Combine(info.TempPath, "SercosVisu.png");
                using (System.IO.Stream file = System.IO.File.Create(imageFilename))
                    bmp.Save(file, System.Drawing.Imaging.ImageFormat.Png);

                info.Title = MultiLanguageManager.Instance.GetResourceString(this, "displayname");
                info.HTML += "<img src=\"SercosVisu.png\">";
                info.HTML += "<br><br>";

                // Print Attributes (just for devices)
                if (null != this.genericViewCtrlNew)
                {
                    // Adds the selected device's parameter table. Before any selection this view
                    // is null and nothing is added.
                    info.HTML += HtmlGenerator.GetHtml(this.genericViewCtrlNew.List, "#EBEBEB", false, false);
                    info.HTML += "<br>";
                }
                
                return true;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteError(ex);
                return false;
            }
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
            get { return 120; }
        }

        public bool IsHeaderPage
        {
            get { return false; }
        }
        #endregion

        /// <summary>
        /// Every zoom change in the canvas, from buttons, combo box or menu, is mirrored into the
        /// combo box.
        /// </summary>
        private void ctrlSercosVisu1_ZoomFactorChanged(object sender, PDI_SercosVisu.SercosVisu.ZoomFactorChangedEventArgs e)
        {
            SetZoomText(e.ZoomFactor);
        }

        /// <summary>
        /// A null selection installs an empty generic view. A non-device component only updates the
        /// property grid and clears the diag code. A device rebuilds the device view from its
        /// parameter XML.
        /// </summary>
        private void ctrlSercosVisu1_CompSelected(object sender, PDI_SercosVisu.SercosVisu.ComponentSelectedEventArgs e)
        {
            propertyGrid1.SelectedObject = e.SelectedComponent;
            // Mono does not re-anchor the hidden propertyGrid1, from which the views below are
            // placed, so it first takes the place of the view that is shown and follows the page.
            Control shownView = this.genericViewCtrlNew != null ? (Control)this.genericViewCtrlNew : this.genericViewCtrl;
            propertyGrid1.SetBounds(shownView.Left + 7, shownView.Top + 8, shownView.Width - 15, shownView.Height - 16);

            lastSelectedDiagCode = 0;
            if (e.SelectedComponent != null)
            {
                if (e.SelectedComponent is PDI_SercosVisu.SercosVisu.Device)
                {
                    lastSelectedDiagCode = ((PDI_SercosVisu.SercosVisu.Device)e.SelectedComponent).DiagCode;

                    this.viewDescrition = new System.Xml.XmlDocument();

                    // Reparsing OuterXml into a new document gives the view its own copy, separate
                    // from the device's node.
                    string xml = e.SelectedComponent.GetXMLParameterNode().OuterXml;
                    this.viewDescrition.LoadXml(xml);

                    this.genericViewCtrl.Visible = false;
                    // With showGenericView false, the default view is still hidden, and only the
                    // property grid carries the selection.
                    if (this.viewDescrition != null && this.showGenericView)
                    {
                        if (this.genericViewCtrlNew == null)
                        {
                            this.genericViewCtrlNew = CtrlGenericView.CreateView(this.viewDescrition);
                            this.genericViewCtrlNew.Top = propertyGrid1.Top - 8;
                            this.genericViewCtrlNew.Left = propertyGrid1.Left - 7;
                            this.genericViewCtrlNew.Height = propertyGrid1.Height + 16;
                            this.genericViewCtrlNew.Width = propertyGrid1.Width + 15;
                            this.genericViewCtrlNew.Anchor = propertyGrid1.Anchor;
                            this.genericViewCtrlNew.AutosizeLastColumn = true;
                            Controls.Add(this.genericViewCtrlNew);
                        }
                        else
                        {

                            // The old view leaves the control collection before its replacement is
                            // created at the same template bounds.
                            this.Controls.Remove(this.genericViewCtrlNew);

                            this.genericViewCtrlNew = CtrlGenericView.CreateView(this.viewDescrition);
                            this.genericViewCtrlNew.Top = propertyGrid1.Top - 8;
                            this.genericViewCtrlNew.Left = propertyGrid1.Left - 7;
                            this.genericViewCtrlNew.Height = propertyGrid1.Height + 16;
                            this.genericViewCtrlNew.Width = propertyGrid1.Width + 15;
                            this.genericViewCtrlNew.Anchor = propertyGrid1.Anchor;
                            this.genericViewCtrlNew.AutosizeLastColumn = true;
                            this.Controls.Add(this.genericViewCtrlNew);
                        }

                        // Fills the new view from the object parameters loaded by the last
                        // InitAndSetData.
                        this.genericViewCtrlNew.UpdateData(this.objPar);

                    }
                }
            }
            else
            {
                // Clears the panel by swapping in an empty view, so the last device's parameters
                // disappear. The default view stays hidden if a device had hidden it.
                this.Controls.Remove(this.genericViewCtrlNew);

                this.genericViewCtrlNew = new CtrlGenericView();
                this.genericViewCtrlNew.Top = propertyGrid1.Top - 8;
                this.genericViewCtrlNew.Left = propertyGrid1.Left - 7;
                this.genericViewCtrlNew.Height = propertyGrid1.Height + 16;
                this.genericViewCtrlNew.Width = propertyGrid1.Width + 15;
                this.genericViewCtrlNew.Anchor = propertyGrid1.Anchor;
                this.genericViewCtrlNew.AutosizeLastColumn = true;
                this.Controls.Add(this.genericViewCtrlNew);
            }
        }

        /// <summary>
        /// Builds a page selector around the address and then asks for the view button. For address
        /// 12, the selector is plugin/view[selectlogaddr='12'].
        /// </summary>
        private void ctrlSercosVisu1_GotoLogAdr(object sender, SercosVisu.GotoLogAdrEventArgs e)
        {
            string LogAdrString = e.LogAdrString;
            string selectString = "plugin/view[selectlogaddr='" + LogAdrString + "']";

            EventManager.Instance.ShowPage(selectString);
            EventManager.Instance.ParamPage("plugin[ClickViewButton='view']");
        }

        private void ctrlSercosVisu1_GotoDiagCodeHelp(object sender, SercosVisu.GotoDiagCodeHelpEventArgs e)
        {
            // The flag must be set before F1 is sent, because HelpRequestedExt reads and clears it
            // when the key arrives.
            fromContextMenu = true;
            SendKeys.Send("{F1}");
        }

        private void ResetZoom(object sender, System.EventArgs e)
        {
            ctrlSercosVisu1.ResetZoom();

            ctrlSercosVisu1.Focus();
        }

        /// <summary>
        /// Mouse and pan are kept mutually exclusive, with exactly one of the two checked after
        /// each click.
        /// </summary>
        private void MouseClicked(object sender, System.EventArgs e)
        {
            ctrlSercosVisu1.PanMode = false;
            ctrlSercosVisu1.Focus();
            this.panButton.Invalidate();

            mouseButton.IsChecked = true;
            panButton.IsChecked = false;
        }

        private void PanClicked(object sender, System.EventArgs e)
        {
            ctrlSercosVisu1.PanMode = true;
            ctrlSercosVisu1.Focus();
            this.panButton.Invalidate();

            panButton.IsChecked = true;
            mouseButton.IsChecked = false;
        }

        private void refreshButton_Click(object sender, EventArgs e)
        {
            InitAndSetData();
            SetZoomText(ctrlSercosVisu1.ZoomFactor);
        }

        /// <summary>
        /// Multiplies by ZoomFactorStep, which is 1.05. From 1.0 it goes to 1.05 and then 1.1025,
        /// shown as typed text "110%" because no list entry matches.
        /// </summary>
        private void ZoomIn(object sender, System.EventArgs e)
        {
            ctrlSercosVisu1.ZoomFactor = ctrlSercosVisu1.ZoomFactor * ctrlSercosVisu1.ZoomFactorStep;
            ctrlSercosVisu1.Focus();
        }

        private void ZoomOut(object sender, System.EventArgs e)
        {
            // Dividing by the same step undoes ZoomIn, up to float rounding.
            ctrlSercosVisu1.ZoomFactor = ctrlSercosVisu1.ZoomFactor / ctrlSercosVisu1.ZoomFactorStep;
            ctrlSercosVisu1.Focus();
        }

        /// <summary>
        /// Opens the menu above the bar, allowing 16 px per item. With 5 items and a height of 624,
        /// y = 624-34-80 = 510.
        /// </summary>
        private void zoomLabel_Click(object sender, System.EventArgs e)
        {
            int count = zoomFactorContextMenu.MenuItems.Count;
            int height = count * 16;
            zoomFactorContextMenu.Show(this, new Point(30, this.Height - 34 - height));
            ctrlSercosVisu1.Focus();
        }

        private void menuItem100_Click(object sender, EventArgs e)
        {
            ctrlSercosVisu1.ZoomFactor = 1.0f;
            ctrlSercosVisu1.Focus();
        }

        private void menuItem150_Click(object sender, EventArgs e)
        {
            ctrlSercosVisu1.ZoomFactor = 1.5f;
            ctrlSercosVisu1.Focus();
        }

        private void menuItem200_Click(object sender, EventArgs e)
        {
            ctrlSercosVisu1.ZoomFactor = 2.0f;
            ctrlSercosVisu1.Focus();
        }

        private void menuItemFitToScreen_Click(object sender, EventArgs e)
        {
            ctrlSercosVisu1.FitToScreen();
            ctrlSercosVisu1.Focus();
        }


        /// <summary>
        /// All three conditions must hold, and the version node must exist under the config node.
        /// Otherwise the label covers the canvas and the canvas keeps whatever it showed before.
        /// </summary>
        private void InitAndSetData()
        {
            sercosConfigNode = PDInfoManager.Manager.Instance.Data.GetSercosConfigInfo();
            objPar = PDInfoManager.Manager.Instance.Data.GetObjectPar();

            if (sercosConfigNode != null && objPar != null && sercosConfigNode.SelectSingleNode("SERCOS_CONFIG_INFO_VERSION1") != null)
            {
                lblNoDataAvailable.Visible = false;

                // The zoom is reset to 1.0 before loading, so refresh, language change and
                // printing all drop the user's zoom.
                ctrlSercosVisu1.ZoomFactor = 1.0f;
                ctrlSercosVisu1.SetFacilityConfiguration(sercosConfigNode, objPar);
                ctrlSercosVisu1.Focus();
            }
            else
            {
                lblNoDataAvailable.Visible = true;
                // The label is the lowest control in z-order, so it must be raised to cover the
                // canvas.
                lblNoDataAvailable.BringToFront();
            }
        }

        //Setzt den Zoomwert in die ComboBox
        private void SetZoomText(float zoomFactor)
        {
            // Compares floats exactly. A factor of 1.5 matches "150%" at index 9 and selects it. A
            // value with no match, such as 0.87, is written as text "87%".
            try
            {
                //Setze den Zoomfaktor im Menu
                int selectedIndex = -1;

                //Suche den Zoomfaktor im Menü
                for (int i = 0; i < cbZoomFactorSelect.Items.Count; ++i)
                {
                    //Wenn der Zoomfakor gefunden wurde, dann setze SelctedIndex
                    if (this.CBZoomFactor((string)cbZoomFactorSelect.Items[i]) == zoomFactor)
                    {
                        selectedIndex = i;
                        break;
                    }
                }

                if (selectedIndex != -1)
                {
                    // Turning the flag off keeps the index change from reaching
                    // cbZoomFactorSelect_SelectedIndexChanged, which would apply the zoom again.
                    selectedchangedevent = false;
                    cbZoomFactorSelect.SelectedIndex = selectedIndex;
                    selectedchangedevent = true;
                }
                else
                {
                    cbZoomFactorSelect.Text = (int)(zoomFactor * 100.0f) + "%";
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteDebug(ex, "SetZoomText");
            }
        }

        //Zoomfaktor in ComboBox wird geändert / also in diesem fall wird der Zoomfaktor geändert
        private bool selectedchangedevent = true;
        /// <summary>
        /// Applies a list choice: the last index fits to screen, and a dash row moves to the next
        /// index.
        /// </summary>
        private void cbZoomFactorSelect_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // False only while SetZoomText sets the index.
            if (!selectedchangedevent)
                return;

            try
            {
                int index = cbZoomFactorSelect.SelectedIndex;
                // Index is -1 when no list item is selected, so this line throws and the catch
                // logs it.
                string text = (string)cbZoomFactorSelect.Items[index];

                if (cbZoomFactorSelect.SelectedIndex == cbZoomFactorSelect.Items.Count - 1)
                {
                    ctrlSercosVisu1.FitToScreen();
                }
                else
                {
                    if (text.StartsWith("-") && text.EndsWith("-"))
                    {
                        // Setting the index raises this handler again for the next item. Index 5
                        // moves to 6, "100%", and index 14 moves to 15, fit to screen.
                        cbZoomFactorSelect.SelectedIndex = index + 1;
                    }
                    else
                    {
                        ctrlSercosVisu1.ZoomFactor = this.CBZoomFactor(text);
                    }
                }

                ctrlSercosVisu1.Focus();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteDebug(ex, "cbZoomFactorSelect_SelectedIndexChanged");
            }
        }

        /// <summary>
        /// Applies whatever the user typed once the combo box loses focus. Text with no digits
        /// yields 0.0f from CBZoomFactor, and that value is assigned.
        /// </summary>
        private void cbZoomFactorSelect_Validated(object sender, System.EventArgs e)
        {
            try
            {
                ctrlSercosVisu1.ZoomFactor = CBZoomFactor(cbZoomFactorSelect.Text);

                ctrlSercosVisu1.Focus();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteDebug(ex, "cbZoomFactorSelect_Validated");
            }
        }

        /// <summary>
        /// Keeps only the ASCII digits and reads them as a percentage. "150%" gives 1.5f, "12.5%"
        /// gives 125, which is 1.25f, and "1a5" gives 0.15f. Empty text or a number too big for an
        /// int returns 0.0f.
        /// </summary>
        private float CBZoomFactor(string text)
        {
            try
            {
                string noalpha = "";

                for (int i = 0; i < text.Length; ++i)
                {
                    if (text[i] >= '0' && text[i] <= '9')
                    {
                        noalpha += text[i];
                    }
                }

                int value = int.Parse(noalpha);

                return value / 100.0f;
            }
            catch (Exception)
            {
                return 0.0f;
            }
        }



        /// <summary>
        /// A request from the diagnosis menu looks up the last diag code modulo 1000 in the keyword
        /// index, so 12345 becomes "345". Any other request opens the canvas's current named topic.
        /// The flag is cleared so only one request uses the keyword path.
        /// </summary>
        public override void HelpRequestedExt(object sender, HelpEventArgsExt helpEventArgsExt)
        {
            if (fromContextMenu)
            {
                string hlpTopic = (lastSelectedDiagCode % 1000).ToString();

                helpEventArgsExt.Command = System.Windows.Forms.HelpNavigator.KeywordIndex;
                helpEventArgsExt.Param = hlpTopic;
                helpEventArgsExt.ParameterChanged = true;
            }
            else
            {
                helpEventArgsExt.Command = HtmlHelp.NamedTopicHelpNavigator;
                helpEventArgsExt.Param = ctrlSercosVisu1.NamedHelpTopic;
                helpEventArgsExt.ParameterChanged = true;
            }

            fromContextMenu = false;
        }

        /// <summary>
        /// Set only by ctrlSercosVisu1_GotoDiagCodeHelp and cleared at the end of HelpRequestedExt.
        /// </summary>
        private bool fromContextMenu = false;

        /// <summary>
        /// Sends F1 with fromContextMenu left false, so the help opens at the canvas's named topic.
        /// </summary>
        private void ctrlSercosVisu1_ShowHelpEvent(object sender, EventArgs e)
        {
            SendKeys.Send("{F1}");
        }

    }

}
