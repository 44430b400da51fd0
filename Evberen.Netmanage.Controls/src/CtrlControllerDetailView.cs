/*
 * Shows one controller's fields as two-column rows (parameter, value) built from a ListColumnSet,
 * with sorting, per-row tooltips and a right-click menu. Init must run once before RefreshList is
 * given a non-null controller, because it supplies the column set and attaches the list's mouse
 * and header handlers. Once Init has wired a CtrlControllerGlobalView, a selection change or
 * double-click there calls RefreshList. RefreshList stores the controller in lastController,
 * rebuilds every row and reapplies the sort state that SetSorting keeps in lastSelectedColumnIndex
 * and lastSortDirection. A right-click in the rows builds a context menu for lastController; a
 * right-click elsewhere opens the column dialog, which can replace the column set and rebuild the
 * rows.
 */
using System;

using System.Configuration;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Evberen.Controls.CommandBar;

namespace Evberen.Netmanage.Controls
{
	/// <summary>
	/// Shows the parameters of a single controller as a parameter/value list.
	/// </summary>
	public class CtrlControllerDetailView : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Grid with a parameter column at index 0 and a value column at index 1; RefreshLanguage,
		/// ParameterWidth, ValueWidth and GetToolTipText rely on these two positions.
		/// </summary>
		private GlacialComponents.Controls.GlacialList list;
		private System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip listToolTip;

		/// <summary>
		/// Read from the app settings; when true, controller type values are split into extra rows
		/// and extra tooltip lines.
		/// </summary>
		private bool showControllerTypeDetails;

		// Constructor variablen
		private Evberen.Netmanage.Core.CoreEntry coreEntry;
		private Evberen.Netmanage.Core.List.ListColumnSet listColumnSet;
		private Evberen.Netmanage.Controls.CommandBar.CtrlFavoriteCommandBar filterToolbar;
		private bool allowExternalTools;
		private bool allowShowColumnSetDialog = true;
		private bool showCheckBoxes;
		private CtrlControllerGlobalView defaultControllerView;
		/// <summary>
		/// When true, tooltip text is assigned only when the hovered cell changes; when false, it
		/// is assigned again on every mouse move.
		/// </summary>
		private bool toolTipIsDelayed = true;
		private bool showToolTips = true;
		/// <summary>
		/// Column and direction reapplied after each RefreshList; they start as column 0,
		/// descending, and SetSorting updates them.
		/// </summary>
		private int lastSelectedColumnIndex=0;
		private GlacialComponents.Controls.SortDirections lastSortDirection = GlacialComponents.Controls.SortDirections.SortDescending;

		//Init variablen
		private bool isInit;
		/// <summary>
		/// Controller currently shown; it is used again when the column set changes and when the
		/// context menu is built.
		/// </summary>
		private Core.Controller.Controller lastController;
		private ViewContextMenuHandler viewContextMenu;
		private string lastTooltipText;
		/// <summary>
		/// -1 means no cell is hovered, so the next move into a row always builds fresh tooltip
		/// text.
		/// </summary>
		private int lastTooltipItemIndex = -1;
		private int lastTooltipColumnIndex = -1;

		public CtrlControllerDetailView()
		{
			this.InitializeComponent();
			// Removes the two designer sample rows (IP_Address, Project) that InitializeComponent
			// adds.
			list.Items.Clear();
			
			list.ItemWordWrap = false;
			list.AutoHeight = false;
			
			// In the designer the config read and the language subscription are skipped.
			if (!this.DesignMode)
			{
				this.InitializeAppSettings();
				
				//Eventhandler für Sprache setzen
				Evberen.Utility.MultiLanguage.MultiLanguageManager.Instance.languageChanged += new EventHandler(OnLanguageChanged);

				// Sprache aktualisieren falls schon vorher andere Sprache gesetzt
				RefreshLanguage();
			}
		}

		/// <summary>
		/// Renames the headers only when at least two columns exist; otherwise the existing texts
		/// stay.
		/// </summary>
		private void RefreshLanguage()
		{
			// Alle Texte auf aktuelle Sprache setzen
			if (list.Columns.Count > 1)
			{
				list.Columns[0].Text = Evberen.Utility.MultiLanguage.MultiLanguageManager.Instance.GetResourceString(this, "DetailViewListParameter");
				list.Columns[1].Text = Evberen.Utility.MultiLanguage.MultiLanguageManager.Instance.GetResourceString(this, "DetailViewListValue");
			}
		}

		/// <summary>
		/// Initializes the ControllerView with the AppSettings in the configFile
		/// </summary>
		private void InitializeAppSettings()
		{
			try
			{
				// bool.Parse throws on a missing key (null) or on text other than true/false, and
				// the empty catch then leaves the flag false.
				this.showControllerTypeDetails = bool.Parse(ConfigurationSettings.AppSettings["ShowControllerTypDetails"]);
			}
			catch {}
		}

		
		/// <summary>
		/// Opens SelectColumns Dlg.
		/// </summary>
		private void SelectColumns()
		{
			if (!allowShowColumnSetDialog) return;

			// The dialog starts from the current set; only OK replaces it and rebuilds the rows
			// for lastController, and the dialog is disposed whether or not OK was chosen.
			FrmSelectColumns fsc = new FrmSelectColumns(coreEntry, listColumnSet);

			if(fsc.ShowDialog(this)==DialogResult.OK)
			{
				this.listColumnSet = fsc.ListColumnSet;
				this.RefreshList(lastController);
			}

			fsc.Dispose();
		}
		
		private void updateListHeader()
		{
		}

		/// <summary>
		/// Frees internal components and calls dispose of baseclass.
		/// </summary>
		/// <param name="disposing">Is this disposing call from internal or external?</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Detaches the tooltip text from the list before the list itself is disposed.
				this.listToolTip.SetToolTip(this.list, null);

				this.list.Dispose();
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			GlacialComponents.Controls.GLColumn glColumn1 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLColumn glColumn2 = new GlacialComponents.Controls.GLColumn();
			GlacialComponents.Controls.GLItem glItem1 = new GlacialComponents.Controls.GLItem();
			GlacialComponents.Controls.GLSubItem glSubItem1 = new GlacialComponents.Controls.GLSubItem();
			GlacialComponents.Controls.GLSubItem glSubItem2 = new GlacialComponents.Controls.GLSubItem();
			GlacialComponents.Controls.GLItem glItem2 = new GlacialComponents.Controls.GLItem();
			GlacialComponents.Controls.GLSubItem glSubItem3 = new GlacialComponents.Controls.GLSubItem();
			GlacialComponents.Controls.GLSubItem glSubItem4 = new GlacialComponents.Controls.GLSubItem();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Evberen.Netmanage.Controls.CtrlControllerDetailView));
			this.list = new GlacialComponents.Controls.GlacialList();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.listToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// list
			// 
			this.list.AllowColumnResize = true;
			this.list.AllowMultiselect = false;
			this.list.AlternateBackground = System.Drawing.Color.White;
			this.list.AlternatingColors = true;
			this.list.AutoHeight = false;
			this.list.BackColor = System.Drawing.Color.White;
			this.list.BackgroundStretchToFit = true;
			glColumn1.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn1.CheckBoxes = false;
			glColumn1.ExternalComparer = null;
			glColumn1.ImageIndex = 0;
			glColumn1.IpSort = false;
			glColumn1.Name = "colParameter";
			glColumn1.NumericSort = false;
			glColumn1.Text = "Parameter";
			glColumn1.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glColumn1.Width = 110;
			glColumn2.ActivatedEmbeddedType = GlacialComponents.Controls.GLActivatedEmbeddedTypes.None;
			glColumn2.CheckBoxes = false;
			glColumn2.ExternalComparer = null;
			glColumn2.ImageIndex = -1;
			glColumn2.IpSort = false;
			glColumn2.Name = "colValue";
			glColumn2.NumericSort = false;
			glColumn2.Text = "Wert";
			glColumn2.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
			glColumn2.Width = 269;
			this.list.Columns.AddRange(new GlacialComponents.Controls.GLColumn[] {
																																						glColumn1,
																																						glColumn2});
			this.list.ControlStyle = GlacialComponents.Controls.GLControlStyles.XP;
			this.list.Dock = System.Windows.Forms.DockStyle.Fill;
			this.list.FullRowSelect = true;
			this.list.GridColor = System.Drawing.Color.FromArgb(((System.Byte)(204)), ((System.Byte)(204)), ((System.Byte)(204)));
			this.list.GridLines = GlacialComponents.Controls.GLGridLines.gridHorizontal;
			this.list.GridLineStyle = GlacialComponents.Controls.GLGridLineStyles.gridSolid;
			this.list.GridTypes = GlacialComponents.Controls.GLGridTypes.gridOnExists;
			this.list.HeaderHeight = 22;
			this.list.HeaderVisible = true;
			this.list.HeaderWordWrap = false;
			this.list.HotColumnTracking = true;
			this.list.HotItemTracking = true;
			this.list.HotTrackingColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(110)), ((System.Byte)(175)));
			this.list.HoverEvents = false;
			this.list.HoverTime = 0;
			this.list.ImageList = this.imageList1;
			this.list.ItemHeight = 20;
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
			glSubItem1.Text = "IP_Address";
			glSubItem2.BackColor = System.Drawing.Color.Empty;
			glSubItem2.Checked = false;
			glSubItem2.ForceText = false;
			glSubItem2.ForeColor = System.Drawing.Color.Black;
			glSubItem2.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
			glSubItem2.ImageIndex = -1;
			glSubItem2.Text = "192.168.0.1";
			glItem1.SubItems.AddRange(new GlacialComponents.Controls.GLSubItem[] {
																																							 glSubItem1,
																																							 glSubItem2});
			glItem1.Text = "IP_Address";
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
			glSubItem3.Text = "Project";
			glSubItem4.BackColor = System.Drawing.Color.Empty;
			glSubItem4.Checked = false;
			glSubItem4.ForceText = false;
			glSubItem4.ForeColor = System.Drawing.Color.Black;
			glSubItem4.ImageAlignment = System.Windows.Forms.HorizontalAlignment.Left;
			glSubItem4.ImageIndex = -1;
			glSubItem4.Text = "MeinProjekt.pro";
			glItem2.SubItems.AddRange(new GlacialComponents.Controls.GLSubItem[] {
																																							 glSubItem3,
																																							 glSubItem4});
			glItem2.Text = "Project";
			this.list.Items.AddRange(new GlacialComponents.Controls.GLItem[] {
																																				 glItem1,
																																				 glItem2});
			this.list.ItemWordWrap = false;
			this.list.Location = new System.Drawing.Point(0, 0);
			this.list.Name = "list";
			this.list.Selectable = false;
			this.list.SelectedTextColor = System.Drawing.Color.White;
			this.list.SelectionColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(110)), ((System.Byte)(175)));
			this.list.ShowBorder = true;
			this.list.ShowFocusRect = false;
			this.list.Size = new System.Drawing.Size(384, 392);
			this.list.SortType = GlacialComponents.Controls.SortTypes.MergeSort;
			this.list.SuperFlatHeaderColor = System.Drawing.Color.MistyRose;
			this.list.TabIndex = 5;
			this.list.Text = "glacialList1";
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// listToolTip
			// 
			this.listToolTip.AutoPopDelay = 10000;
			this.listToolTip.InitialDelay = 100;
			this.listToolTip.ReshowDelay = 100;
			// 
			// CtrlControllerDetailView
			// 
			this.Controls.Add(this.list);
			this.Name = "CtrlControllerDetailView";
			this.Size = new System.Drawing.Size(384, 392);
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets whether the column selection dialog may be shown.
		/// </summary>
		public bool AllowShowColumnSetDialog
		{
			set { this.allowShowColumnSetDialog = value; }
			get { return this.allowShowColumnSetDialog; }
		}

		public int HideTooltipTime
		{
			// Milliseconds the tooltip stays visible; the designer sets 10000.
			set { this.listToolTip.AutoPopDelay = value; }
			get { return this.listToolTip.AutoPopDelay; }
		}

		public bool ToolTipIsDelayed
		{
			set 
			{ 
				this.toolTipIsDelayed = value;
				
				// The old tooltip's text is cleared before a new ToolTip replaces it; with value
				// true the new one gets AutomaticDelay 1000 and AutoPopDelay 5000, and with false
				// it keeps the ToolTip defaults.
				this.listToolTip.SetToolTip(this.list, null);
				this.listToolTip = new System.Windows.Forms.ToolTip();
				
				if (value)
				{
					this.listToolTip.AutomaticDelay = 1000;
					this.listToolTip.AutoPopDelay = 5000;
				}
			}
			get 
			{ 
				return this.toolTipIsDelayed;
			}
		}

		public bool AllowExternalTools
		{
			set { this.allowExternalTools = value; }
			get { return this.allowExternalTools; }
		}

		public Evberen.Netmanage.Controls.CommandBar.CtrlFavoriteCommandBar FilterToolbar
		{
			set { this.filterToolbar = value; }
			get { return this.filterToolbar; }
		}
		
		[ 
		Browsable(true),
		Category("Behavior"),
		Description("Ruft einen Wert ab, der angibt ob ein Tooltip angezeigt werden soll oder legt ihn fest.")
		]
		public bool ShowToolTips
		{
			get {return this.showToolTips;}
			set 
			{
				this.showToolTips = value;
				
				// Switching off hides any tooltip already shown; switching on shows nothing until
				// the next mouse move.
				if (!value)
				{
					//Falls werte gesetzte Tooltipps wieder schließen
					if(this.listToolTip!=null && this.list!=null)
					{
						this.listToolTip.SetToolTip(this.list, null);
					}
				}
			}
		}


		public int LastSelectedColumnIndex
		{
			// Written by SetSorting; there is no setter.
			get {return lastSelectedColumnIndex;}
		}
		
		public int ParameterWidth
		{
			// Width of the parameter column, 110 in the designer; ValueWidth covers the value
			// column, 269 in the designer.
			set {this.list.Columns[0].Width = value;}
			get {return this.list.Columns[0].Width;}
		}

		public int ValueWidth
		{
			set {this.list.Columns[1].Width = value;}
			get {return this.list.Columns[1].Width;}
		}

		public Evberen.Netmanage.Core.List.ListColumnSet ListColumnSet
		{
			set { this.listColumnSet = value; }
			get { return this.listColumnSet; }
		}

		public GlacialComponents.Controls.GlacialList List
		{
			set { this.list = value; }
			get { return this.list; }
		}

		public bool ShowCheckBoxes
		{
			set 
			{
				this.showCheckBoxes = value;
				// Check boxes apply only to column 0; Refresh repaints the list so the change
				// appears at once.
				if (this.list.Columns.Count> 0)
				{
					this.list.Columns[0].CheckBoxes = showCheckBoxes;
				}
				this.list.Refresh();
			}
			get {return this.showCheckBoxes;}
		}
		#endregion Properties

		#region public methods
		
		/// <summary>
		/// Initializes the view with the core entry, the global controller view and the column set.
		/// </summary>
		public void Init(Evberen.Netmanage.Core.CoreEntry coreEntry, 
			CtrlControllerGlobalView defaultControllerView,
			Evberen.Netmanage.Core.List.ListColumnSet listColumnSet)
		{
			if (this.isInit)
			{
				// Init is one-shot, so its handlers can never be subscribed twice.
				throw new InvalidOperationException("You may not call Init twice");
			}

			this.isInit = true;			

			this.coreEntry = coreEntry;
			this.listColumnSet = listColumnSet;
			// With a null global view, rows change only when RefreshList is called directly.
			if (defaultControllerView != null)
			{
				this.defaultControllerView = defaultControllerView;
				this.defaultControllerView.Click += new EventHandler(this.defaultControllerView_Click);
				this.defaultControllerView.ListDoubleClick +=new CtrlControllerGlobalView.ControllerSelectedHandler(this.OnGlobalListDoubleClick);
				this.defaultControllerView.SelectedIndexChanged += new CtrlControllerGlobalView.ControllerSelectedHandler(this.OnGlobalListSelectedIndexChanged);
			}
			// These list handlers are attached here rather than in the constructor, so sorting,
			// tooltips and right-click do nothing until Init runs.
			list.ColumnClickedEvent += new GlacialComponents.Controls.GlacialList.ClickedEventHandler(OnList_ColumnClickedEvent);
			list.MouseMove += new MouseEventHandler(list_MouseMove);
			list.MouseDown+=new MouseEventHandler(list_MouseDown);
			updateListHeader();

			// ShowAlways lets the tooltip appear even when the form is not active.
			listToolTip.ShowAlways = true;
		}

		/// <summary>
		/// RefreshList(Evberen.Netmanage.Core.Controller.Controller controller)
		/// </summary>
		/// <param name="controller"></param>
		public void RefreshList(Evberen.Netmanage.Core.Controller.Controller controller)
		{
			// Locking on the control serializes concurrent rebuilds, including the sort at the
			// end.
			lock(this)
			{
				// Stored even when null, so a later column change rebuilds an empty list.
				lastController = controller;

				this.list.Items.Clear();

				if (controller != null)
				{
					// One row per ListColumn in set order, with the column title as the parameter
					// text.
					foreach ( Evberen.Netmanage.Core.List.ListColumn listColumn in this.listColumnSet.ListColumns)
					{
						GlacialComponents.Controls.GLItem item = new GlacialComponents.Controls.GLItem();
						item.Text = listColumn.Title;

						GlacialComponents.Controls.GLSubItem subItem = new GlacialComponents.Controls.GLSubItem();
						if (listColumn.ColumnType == Evberen.Netmanage.Core.List.ListColumn.Type.ControllerValue)
						{
							string value = controller.GetFormattedValue(listColumn.FieldIndex);
							subItem.Text = value;
							// Field 2 also shows the controller image in the value cell; field 11
							// is passed to CreateControllerTypeItem, which adds its own rows, so
							// continue skips adding the row built here.
							if (listColumn.FieldIndex == 2)
							{
								subItem.ImageIndex = controller.ControllerImageIndex;
							}
							else if (listColumn.FieldIndex == 11)
							{
								CreateControllerTypeItem(this.list, listColumn.Title, value);
								continue;
							}
						}
						else if (listColumn.ColumnType == Evberen.Netmanage.Core.List.ListColumn.Type.UserDefined )
						{
							// User fields are looked up by controller Id; a null field value
							// becomes empty text and takes the user controller's colour. With no
							// user controller, or any other column type, the row still gets an
							// empty value cell.
							Evberen.Netmanage.Core.Controller.UserController userController = Evberen.Netmanage.Core.Controller.UserControllerCollection.Instance[controller.Id];
							
							if(userController!=null)
							{	
								string userValue = userController.GetUserFieldValue(listColumn.Name);
								if (userValue == null)
								{
									userValue = "";
								}
							
								subItem.Text = userValue;
								subItem.ForeColor = userController.ForeColor;
							}
						}
						item.SubItems.Add(subItem);
						this.list.Items.Add(item);
					}
				}

				// The rows were rebuilt in column-set order, so the stored sort is applied again.
				SetSorting(lastSelectedColumnIndex, lastSortDirection);
			}
		}

		/// <summary>
		/// Always adds one row with the full value. With details on, it splits the value on '/',
		/// skips the first segment and adds a row per key=value segment. For example,
		/// X/ax=6/ram=512 adds "ControllerType  &gt; Axis number" = 6 and "RAM size (MB)" = 512.
		/// </summary>
		int CreateControllerTypeItem(GlacialComponents.Controls.GlacialList list, string parameter, string value)
		{
			//Create the first ListItem
			GlacialComponents.Controls.GLItem item = new GlacialComponents.Controls.GLItem();
			item.Text = parameter;
			GlacialComponents.Controls.GLSubItem subItem = new GlacialComponents.Controls.GLSubItem();
			subItem.Text = value;
			item.SubItems.Add(subItem);
			list.Items.Add(item);
			
			//Create Reiterated ListItem
			if(showControllerTypeDetails)
			{
				string[] fnamearray = value.Split('/');
				for(int i=1;i<fnamearray.Length;i++)
				{
					try
					{
						// A segment without '=' throws at splitElement[1] before Add, so that
						// segment adds no row and the loop continues.
						string[] splitElement = fnamearray[i].Split('=');
						item = new GlacialComponents.Controls.GLItem();
						item.Text = "ControllerType  > " + GetLongFormatFromControllerType(splitElement[0]);
						subItem = new GlacialComponents.Controls.GLSubItem();
						subItem.Text = splitElement[1];
						item.SubItems.Add(subItem);
						list.Items.Add(item);
					}
					catch{}
				}
			}
			
			return 1;
		}

		string GetLongFormatFromControllerType(string abbreviation)
		{
			// Matching ignores case; an unknown abbreviation is returned unchanged with its
			// original casing.
			string s = abbreviation.ToLower();
			switch (s) 
			{
				case "ax": return "Axis number";
				case "ram": return "RAM size (MB)";
				case "nram": return "NVRAM size (KB)";
				case "disks": return "Disk size (MB)";
				case "fpga": return "FPGA version";
				case "cpu": return "CPU code";
				case "bios": return "BIOS version";
				default: return abbreviation;
			}
		}

		private void list_MouseDown(object sender, MouseEventArgs e)
		{
			if ( e.Button == MouseButtons.Right)
			{
				//Test where the click happened
				int column = 0;
				// Receives a value the code does not use.
				int abRowIndex = 0; //Want's to be ignored.
				int row = 0;
				int item = 0;
				GlacialComponents.Controls.ListStates state;
				GlacialComponents.Controls.GLListRegion listRegion;
				
				list.InterpretCoords(e.X, e.Y, out listRegion, out row, out item, 
				out column, out abRowIndex, out state);
			
				// In the row area a new context menu is built on each right-click for
				// lastController and assigned to the control; anywhere else, such as the header,
				// opens the column dialog.
				if(listRegion==GlacialComponents.Controls.GLListRegion.client)
				{
					
					this.viewContextMenu = new ViewContextMenuHandler();
					this.viewContextMenu.CoreEntry = this.coreEntry;

					CommandBarContextMenu cmContext = new CommandBarContextMenu(new CommandBarControl(new CommandBarManager(this)));
					cmContext.Items.Clear();
					
					this.viewContextMenu.RefreshContextMenu(cmContext, lastController, 
						this.filterToolbar, this.allowExternalTools);

					this.ContextMenu = cmContext;
				}
				else
				{
					SelectColumns();
				}
			}
		}

		private void OnGlobalListSelectedIndexChanged(Evberen.Netmanage.Core.Controller.Controller controller)
		{
			this.RefreshList(controller);
		}

		private void defaultControllerView_Click(object sender, EventArgs e)
		{
			// Fills the list with one row per raw data value, without the column set and without
			// updating lastController; Refresh runs even when no controller is under the mouse.
			Evberen.Netmanage.Core.Controller.Controller controller = this.defaultControllerView.GetControllerFromMousePosition();
			if (controller != null) 
			{
				this.list.Items.Clear();
				foreach (string val in controller.Data.GetValues()) 
				{
					GlacialComponents.Controls.GLItem item = new GlacialComponents.Controls.GLItem();
					item.Text = val;
					this.list.Items.Add(item);
				}
			}
			
			this.list.Refresh();
		}

		private void OnGlobalListDoubleClick(Evberen.Netmanage.Core.Controller.Controller controller)
		{
			this.RefreshList(controller);
		}

		private string GetToolTipText(GlacialComponents.Controls.GLItem item)
		{
			// Item 0 is the parameter and item 1 the value. Details apply to any row whose value
			// contains '/', not only the type row: "[ControllerType] X/ax=6" gains a line " [Axis
			// number]      6".
			string strParameter = item.SubItems[0].Text;
			string strValue = item.SubItems[1].Text;

			if(showControllerTypeDetails)
			{
				string[] fnamearray = strValue.Split('/');
				for(int i=1;i<fnamearray.Length;i++)
				{
					try
					{
						string[] splitElement = fnamearray[i].Split('=');
						strValue += "\r\n";
						strValue += " [" + this.GetLongFormatFromControllerType(splitElement[0]);
						strValue += "]      ";
						strValue += splitElement[1];
					}
					catch{}
				}
			}
			
			return "[" + strParameter + "] " + strValue;
		}

		private void list_MouseMove(object sender, MouseEventArgs e)
		{
			if(!showToolTips)
			{
				return;
			}

			try 
			{
				int column = 0;
				int item = 0;
				int cellX = 0;
				int cellY = 0;
				GlacialComponents.Controls.ListStates state;
				GlacialComponents.Controls.GLListRegion listRegion;

				list.InterpretCoords(e.X, e.Y, out listRegion, out cellX, out cellY, 
					out item, out column, out state);

				// Outside the rows or past the last row, the text is cleared and the indices are
				// reset, so re-entering the same cell builds its text again.
				if (listRegion != GlacialComponents.Controls.GLListRegion.client  ||
					item >= this.list.Items.Count)
				{
					this.lastTooltipText = null;
					listToolTip.SetToolTip(list, null);

					this.lastTooltipItemIndex = -1;
					this.lastTooltipColumnIndex = -1;
					return;
				}
			
				// Text depends only on the row, but it is rebuilt whenever the row or the column
				// changes.
				if (this.lastTooltipItemIndex != item || this.lastTooltipColumnIndex != column)
				{
					listToolTip.SetToolTip(list, null);
					this.lastTooltipText = GetToolTipText(list.Items[item]);
					if(this.toolTipIsDelayed)
					{
						listToolTip.SetToolTip(list, this.lastTooltipText);
					}
				}

				if(!this.toolTipIsDelayed)
				{
					listToolTip.SetToolTip(list, this.lastTooltipText);
				}

				this.lastTooltipItemIndex = item;
				this.lastTooltipColumnIndex = column;
			}
			catch {}
		}

		private void OnLanguageChanged(object sender, EventArgs e)
		{
			RefreshLanguage();
		}		

		private void OnList_ColumnClickedEvent(object source, GlacialComponents.Controls.ClickEventArgs e)
		{

			try
			{
				int index = e.ColumnIndex;
				// Toggles the clicked column: descending becomes ascending, and any other state
				// becomes descending.
				GlacialComponents.Controls.SortDirections sortOrder = this.list.Columns[index].LastSortState;
				if (sortOrder == GlacialComponents.Controls.SortDirections.SortDescending)
				{
					sortOrder = GlacialComponents.Controls.SortDirections.SortAscending;
				}
				else
				{
					sortOrder = GlacialComponents.Controls.SortDirections.SortDescending;
				}

				SetSorting(index, sortOrder);
			}
			catch (Exception)
			{
			}
		}

		public void SetSorting(int columnIndex, GlacialComponents.Controls.SortDirections sortOrder)
		{
			try
			{
				// An index past the last column falls back to column 0; exceptions are swallowed.
				if (columnIndex >= list.Columns.Count) 
				{
					columnIndex=0;					
				} 

				this.lastSelectedColumnIndex = columnIndex;
				this.lastSortDirection = sortOrder;
				//delete old sortDirection Images
				for (int index = 0; index < list.Columns.Count; index ++)	
				{
					GlacialComponents.Controls.GLColumn glColumn = this.list.Columns[index];
					if ( index == columnIndex)
					{
						if (sortOrder == GlacialComponents.Controls.SortDirections.SortDescending)
						{
							// Image 0 marks descending and image 1 ascending in imageList1; -1
							// clears the marker on every other column.
							glColumn.ImageIndex = 0;
						}
						else
						{
							glColumn.ImageIndex = 1;
						}
					}
					else
					{
						glColumn.ImageIndex = -1; //No image
					}
				}


				// The direction is stored on the column, and the next header click reads it to
				// toggle.
				list.Columns[columnIndex].LastSortState = sortOrder;
				list.SortColumn (columnIndex);
				list.Refresh ();

			}
			catch 
			{
			}
		}

		/// <summary>
		/// Returns the state last stored by SetSorting, so a caller can restore it later through
		/// SetSorting.
		/// </summary>
		public void GetSorting(out int columnIndex, out GlacialComponents.Controls.SortDirections sortOrder)
		{
			columnIndex = this.lastSelectedColumnIndex;
			sortOrder = this.lastSortDirection;
		}

		#endregion public methods
	}
}
