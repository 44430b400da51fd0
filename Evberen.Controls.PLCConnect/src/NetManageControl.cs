/*
 * Hosts a controller list view and a set of command bars over a shared core entry, and exposes the
 * chosen controller's IP address to the host form. Init must be called once before the control is
 * used; it creates the core entry, builds the list view before the command bars that depend on it,
 * and wires selection and filter events. Choosing a row stores the IP address and raises
 * SelectedControllerChanged. A double-click also stops listening and raises ApplyClick.
 * StartListening and StopListening switch the refresh timer and the core entry's listening, and
 * Dispose stops both and writes the favourites back to the settings file. Members that touch
 * Init-created objects check isInit first.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.Resources;
using System.IO;
using Evberen.Netmanage.Core;
using Evberen.Netmanage.Core.Controller;
using Evberen.Netmanage.Core.List;
using Evberen.Controls.Elements;
using Evberen.Controls.CommandBar;
using Evberen.Netmanage.Controls.CommandBar;
using Evberen.Utility.Settings;
using Evberen.Utility.MultiLanguage;

namespace Evberen.Controls.PLCConnect
{
	public class NetManageControl : System.Windows.Forms.UserControl, IMultiLanguageRoot
	{
		/// <summary>
		/// Set once by Init and never cleared; it guards every member that uses the core entry,
		/// view, toolbars or timer, since these are null before Init.
		/// </summary>
		private bool isInit = false;
		private Evberen.Netmanage.Core.CoreEntry coreEntry;
		/// <summary>
		/// Tooltip settings stored before Init, then applied by InitializeNetmanage when the view
		/// is built.
		/// </summary>
		private bool toolTipIsDelayed = true;
		private bool showToolTips = true;
		private Evberen.Controls.CommandBar.CommandBarManager commandBarManager = null;
		private Evberen.Netmanage.Controls.CommandBar.CtrlFavoriteCommandBar favoriteToolBar = null;
		private Evberen.Netmanage.Controls.CommandBar.CtrlSignalCommandBar signalToolBar = null;
		private Evberen.Netmanage.Controls.CommandBar.CtrlMiscCommandBar miscToolBar = null;
		private Evberen.Controls.CommandBar.CommandBarControl toolBar = null;
		private System.Windows.Forms.Timer tmrRefresh;
		private System.ComponentModel.Container components = null;
		private Evberen.Netmanage.Controls.CtrlControllerGlobalView ctrlControllerGlobalView2;
		private Evberen.Controls.Elements.XPButton btnApply;
		private Evberen.Controls.Elements.XPButton btnCancel;
		/// <summary>
		/// Set only by SetIPAddress from the selected controller; stays null until a controller is
		/// chosen.
		/// </summary>
		private string ipaddress;

		public NetManageControl()
		{
			InitializeComponent();
			this.VisibleChanged += new EventHandler(NetManageControl_VisibleChanged);
			this.Layout += new LayoutEventHandler(NetManageControl_Layout);
		}

		/// <summary>
		/// Initialisierungsmethode des User-Controls.
		/// </summary>
		public void Init()
		{
			// diese Methode kann mehrfach aufgerufen werden. 
			// sie initialisiert beim ersten aufrug die Netmanage und ist ansonsten ein nop
			if (isInit) return;
			// Set before the helpers run, so the favourites load in InitializeCommandBar, which
			// checks isInit, actually runs.
			isInit = true;

			this.SuspendLayout();

			coreEntry = new Evberen.Netmanage.Core.CoreEntry();

			// Must precede InitializeCommandBar, which hands ctrlControllerGlobalView2 to the
			// favourites toolbar.
			InitializeNetmanage();

			InitializeCommandBar();

			Evberen.Netmanage.Core.List.ListColumnSet columSet = new Evberen.Netmanage.Core.List.ListColumnSet("Default");
			Evberen.Netmanage.Core.List.ListColumn colSet = new Evberen.Netmanage.Core.List.ListColumn("Controller", "Controller");
			ListColumn col = columSet.AddControllerColumn("Controller");
			// Each added column gets its pixel width; the column set is passed to the view in Init
			// below.
			col.Width = 120;
			col = columSet.AddControllerColumn("ProjectName");
			col.Width = 150;
			col = columSet.AddControllerColumn("IP_Address");
			col.Width = 100;
			col = columSet.AddControllerColumn("TimeSinceBoot");
			col.Width = 100;
			col = columSet.AddControllerColumn("ProjectAuthor");
			col.Width = 100;

			this.ctrlControllerGlobalView2.Init(this.coreEntry, columSet);
			this.ctrlControllerGlobalView2.DoubleClick += new EventHandler(ctrlControllerGlobalView1_DoubleClick);
			this.ctrlControllerGlobalView2.ListDoubleClick += new Evberen.Netmanage.Controls.CtrlControllerGlobalView.ControllerSelectedHandler(ctrlControllerGlobalView1_ListDoubleClick);
			this.ctrlControllerGlobalView2.ListLeftClick += new Evberen.Netmanage.Controls.CtrlControllerGlobalView.ControllerSelectedHandler(ctrlControllerGlobalView2_ListLeftClick);
			// The view's SelectedIndexChanged gets a second handler below as well, so a selection
			// updates both the IP address and the signal toolbar ID.
			this.ctrlControllerGlobalView2.SelectedIndexChanged += new Evberen.Netmanage.Controls.CtrlControllerGlobalView.ControllerSelectedHandler(ctrlControllerGlobalView2_SelectedIndexChanged);

			this.signalToolBar.Init(this.coreEntry);

			this.favoriteToolBar.FilterChanged += new Evberen.Netmanage.Controls.CommandBar.CtrlFavoriteCommandBar.ControllerFilterHandler(OnFilterToolbar1_FilterChanged);
			this.ctrlControllerGlobalView2.SelectedIndexChanged += new Evberen.Netmanage.Controls.CtrlControllerGlobalView.ControllerSelectedHandler(OnGlobalView_SelectedIndexChanged);
			// Links the view to the favourites toolbar so the view can use its filter.
			this.ctrlControllerGlobalView2.FilterToolbar = favoriteToolBar;

			this.miscToolBar.Init(this.coreEntry);
			
			this.tmrRefresh = new System.Windows.Forms.Timer();
			this.tmrRefresh.Tick += new EventHandler(tmrRefresh_Tick);
			// The timer is only configured here; StartListening enables it outside design mode.
			this.tmrRefresh.Interval = this.coreEntry.EngineSettings.AutoRefreshCommunicationIntervalSelectController;

			this.ResumeLayout();
			// Forces an immediate repaint after layout resumes.
			base.Update();
		}

		private void OnFilterToolbar1_FilterChanged(System.Collections.ArrayList filterList, bool filterIsEnabled)
		{
			// The filter flag and the list go to the view together on every toolbar filter change.
			this.ctrlControllerGlobalView2.Filter = filterIsEnabled;
			this.ctrlControllerGlobalView2.FilterList = filterList;
		}

		private void OnGlobalView_SelectedIndexChanged(Evberen.Netmanage.Core.Controller.Controller controller)
		{
			if (controller != null)
			{
				// A null controller leaves the signal toolbar's current ID unchanged.
				signalToolBar.ID = controller.Id;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Before Init the timer and core entry do not exist, so they are stopped only after
			// Init.
			if (isInit)
			{
				tmrRefresh.Enabled = false;
			}
			
			if(isInit)
				coreEntry.StopListening();
			
			//Persistieren der Favoriten
			try
			{
				if (isInit)
				{
					FileSettings settings = coreEntry.CommonFileSettings;
					// An existing file is loaded first, so the Favorites node is written on top of
					// its current contents.
					if(File.Exists(settings.Path))
					{
						settings.Load();
					}
					// Any failure while saving favourites is swallowed, so disposal always
					// continues.
					settings.SetNode("Application", "Favorites", favoriteToolBar.ToXml());
					settings.Save();
				}
			}
			catch {}

			if( disposing )
			{
				// The view is disposed only when Init has created it.
				if(isInit)
					this.ctrlControllerGlobalView2.Dispose();

				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(NetManageControl));
			this.btnApply = new Evberen.Controls.Elements.XPButton();
			this.btnCancel = new Evberen.Controls.Elements.XPButton();
			this.SuspendLayout();
			// 
			// btnApply
			// 
			this.btnApply.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnApply.Enabled = false;
			this.btnApply.Image = ((System.Drawing.Image)(resources.GetObject("btnApply.Image")));
			this.btnApply.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnApply.Location = new System.Drawing.Point(408, 328);
			this.btnApply.Name = "btnApply";
			this.btnApply.Size = new System.Drawing.Size(112, 32);
			this.btnApply.TabIndex = 0;
			this.btnApply.Text = "Apply";
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.Image = ((System.Drawing.Image)(resources.GetObject("btnCancel.Image")));
			this.btnCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnCancel.Location = new System.Drawing.Point(528, 328);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(112, 32);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// NetManageControl
			// 
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnApply);
			this.Name = "NetManageControl";
			this.Size = new System.Drawing.Size(648, 368);
			this.Load += new System.EventHandler(this.NetManageControl_Load);
			this.ResumeLayout(false);

		}
		#endregion



		#region  Netmanage initialize


		private void InitializeNetmanage()
		{
			// The list view is built without edit, external tool, drop or column-dialog features,
			// and is anchored to stretch with the control's width.
			this.ctrlControllerGlobalView2 = new Evberen.Netmanage.Controls.CtrlControllerGlobalView();
			this.ctrlControllerGlobalView2.AllowEditCommunication = false;
			this.ctrlControllerGlobalView2.AllowExternalTools = false;
			this.ctrlControllerGlobalView2.AllowListDrop = false;
			this.ctrlControllerGlobalView2.AllowShowColumnSetDialog = false;
			this.ctrlControllerGlobalView2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.ctrlControllerGlobalView2.Filter = false;
			this.ctrlControllerGlobalView2.FilterList = null;
			this.ctrlControllerGlobalView2.FilterToolbar = null;
			this.ctrlControllerGlobalView2.ListColumnSet = null;
			this.ctrlControllerGlobalView2.Location = new System.Drawing.Point(8, 40);
			this.ctrlControllerGlobalView2.Name = "ctrlControllerGlobalView2";
			this.ctrlControllerGlobalView2.ShowCheckBoxes = false;
			// Applies the tooltip values stored before Init.
			this.ctrlControllerGlobalView2.ShowToolTips = showToolTips;
			this.ctrlControllerGlobalView2.ToolTipIsDelayed = toolTipIsDelayed;
			// ctrlControllerGlobalView2 is already assigned at this point, so the size is computed
			// from the control's current size.
			this.ctrlControllerGlobalView2.Size = CalcControllerGlobalViewSize();
			this.ctrlControllerGlobalView2.TabIndex = 1;
			this.Controls.Add(this.ctrlControllerGlobalView2);
		}

		/// <summary>
		/// Runs for every selection change and for a list double-click; a null controller disables
		/// Apply and keeps the previous IP address.
		/// </summary>
		private void SetIPAddress(Controller controller, bool hide)
		{
			if (controller != null)
			{
				this.ipaddress = controller.ConnectionIpAddress;
				// Raised before any ApplyClick, so a handler reading IPAddress sees the new value.
				SendSelectedControllerChangedEvent();
				if (hide)
				{
					// On a double-click, listening stops and ApplyClick fires at once, as if Apply
					// had been pressed.
					this.StopListening();
					this.btnApply_Click(this, EventArgs.Empty);
				}
				this.btnApply.Enabled = true;
			}
			else
			{
				this.btnApply.Enabled = false;
			}
		}
		private void ctrlControllerGlobalView2_SelectedIndexChanged(Controller controller)
		{
			SetIPAddress(controller, false);
		}
		private void ctrlControllerGlobalView1_DoubleClick(object sender, EventArgs e) {}
		private void tmrRefresh_Tick(object sender, EventArgs e)
		{
			// Timer ticks that arrive before Init do nothing.
			if(isInit)
				coreEntry.RefreshCommunication();
		}
		private void ctrlControllerGlobalView1_ListDoubleClick(Controller controller)
		{
			SetIPAddress(controller, true);
		}
		private void ctrlControllerGlobalView2_ListLeftClick(Controller controller) {}
		private void cbbRemoveInactive_Click(object sender, System.EventArgs e)
		{
			if (isInit)
				coreEntry.RemoveDeletables();
		}
		private void mnuRefresh_Click(object sender, System.EventArgs e)
		{
			if(isInit)
				coreEntry.RefreshCommunication();
		}
		public event System.EventHandler SelectedControllerChanged;
		private void SendSelectedControllerChangedEvent()
		{
			// The event is raised only when something has subscribed.
			if(SelectedControllerChanged != null)
				SelectedControllerChanged(this, EventArgs.Empty);
		}
		public string IPAddress
		{
			get{ return ipaddress; }
		}
		[Category("Behavior")]
		[Description("Ruft einen Wert ab, der angibt ob der Tooltip im Netmanage-Suchfenster verzögert angezeigt werden soll oder legt ihn fest.")]
		[DefaultValue(true)]
		[Browsable(true)]
		public bool ToolTipIsDelayed
		{
			// Before Init the getter reports the stored value, and the setter keeps it for the
			// view once it is built.
			get
			{
				// Before Init the view does not exist, so the getter reports the stored value;
				// the setter keeps the value for when the view is built.
				if(ctrlControllerGlobalView2 == null)
					return toolTipIsDelayed;
				return ctrlControllerGlobalView2.ToolTipIsDelayed;
			}
			set
			{
				toolTipIsDelayed = value;
				if(ctrlControllerGlobalView2 != null)
					ctrlControllerGlobalView2.ToolTipIsDelayed = value;
			}
		}
		[Category("Behavior")]
		[Description("Ruft einen Wert ab, der angibt ob ein Tooltip angezeigt werden soll oder legt ihn fest.")]
		[DefaultValue(true)]
		[Browsable(true)]
		public bool ShowToolTips
		{
			// Like ToolTipIsDelayed, the stored value stands in until the view exists.
			get
			{
				if (ctrlControllerGlobalView2 == null)
					return showToolTips;
				return ctrlControllerGlobalView2.ShowToolTips;
			}
			set
			{
				showToolTips = value;
				if (ctrlControllerGlobalView2 != null)
					ctrlControllerGlobalView2.ShowToolTips = value;
			}
		}
		#endregion

		#region  Toolbar initialize
		private void InitializeCommandBar()
		{
			// DockStyle.None lets the manager be placed by hand with the Top, Left and Width
			// values set below.
			commandBarManager = new Evberen.Controls.CommandBar.CommandBarManager(this, System.Windows.Forms.DockStyle.None);
			signalToolBar = new Evberen.Netmanage.Controls.CommandBar.CtrlSignalCommandBar(commandBarManager);
			favoriteToolBar = new Evberen.Netmanage.Controls.CommandBar.CtrlFavoriteCommandBar(commandBarManager, ctrlControllerGlobalView2);
			miscToolBar = new Evberen.Netmanage.Controls.CommandBar.CtrlMiscCommandBar(commandBarManager);
			toolBar = new Evberen.Controls.CommandBar.CommandBarControl(commandBarManager, CommandBarStyle.Main);

			try
			{
				// Init has set isInit before calling this, so the favourites are read from the
				// settings file at that time; a missing node or any error leaves the toolbar
				// unchanged.
				if (isInit)
				{
					FileSettings settings = coreEntry.CommonFileSettings;
					settings.Load();
					XmlNode node = settings.GetNode("Application", "Favorites");
					if (node != null)
					{
						favoriteToolBar.FromXml(node);
					}
				}
			}
			catch {}
				
			toolBar.Items.AddButton("refresh", Evberen.Controls.Resources.DefaultImages16.Refresh, "Refresh", new System.EventHandler(this.mnuRefresh_Click), System.Windows.Forms.Keys.F5);
			toolBar.Items.AddButton("RemoveInactive", Evberen.Netmanage.Controls.Resources.NetmanageCommandBarImages16.RemoveInactive, "&Remove all inactive controller from list", new System.EventHandler(this.cbbRemoveInactive_Click));
			// The signal bar is added with true and the other bars with false.
			commandBarManager.CommandBars.Add(signalToolBar, true);
			commandBarManager.CommandBars.Add(toolBar, false);
			commandBarManager.CommandBars.Add(favoriteToolBar, false);
			commandBarManager.CommandBars.Add(miscToolBar, false);

			this.Controls.Add(commandBarManager);
			this.commandBarManager.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.commandBarManager.Top = 8;
			this.commandBarManager.Left = 10;
			// Leaves 10 pixels on the left and 9 on the right; a 648-pixel-wide control gives a
			// width of 629.
			this.commandBarManager.Width = this.Width - 10 - 9;
			// Pushes the command bars behind the other child controls.
			this.commandBarManager.SendToBack();
		}
		#endregion

		#region UserControl event handler
		private void NetManageControl_Load(object sender, System.EventArgs e)
		{
			// Listening starts on Load only if Init ran before the control loaded; this path does
			// not enable the refresh timer.
			if(!this.DesignMode)
			{
				// Hier muss überprüft werden ob das Control aktuell nur im Designer verwendet wird. 
				// Ist dies der Fall muss der coreEntry null sein, 
				// daher muss die Erzeugung des objekts incl. Verbindungsaufbau(ctrlControllerGlobalView)
				// über eine zusätzliche Methode anspenannt werden. 
				if(this.isInit)
				{
					coreEntry.StartListening();
					coreEntry.RefreshCommunication();
				}
			}
		}

		public void StartListening()
		{
			if(isInit)
			{
				// The timer stays off in the designer, but the list is still cleared and listening
				// still starts.
				if(!this.DesignMode)
					tmrRefresh.Enabled = true;
				//	When StartListening() is called, the List-control needs to be refreshed
				this.ctrlControllerGlobalView2.List.Items.Clear();
				// The list is cleared before listening restarts, so it is rebuilt from incoming
				// data.
				this.ctrlControllerGlobalView2.List.Refresh();
				coreEntry.StartListening();
				this.ctrlControllerGlobalView2.List.Focus();
			}
		}

		public void StopListening()
		{
			if(isInit)
			{
				this.tmrRefresh.Enabled = false;
				// Tooltips are switched off here; setting ShowToolTips turns them back on.
				this.ctrlControllerGlobalView2.ShowToolTips = false;
				coreEntry.StopListening();
			}
		}

		private void NetManageControl_VisibleChanged(object sender, System.EventArgs e)
		{
		}

		private Size CalcControllerGlobalViewSize()
		{
			if (this.ctrlControllerGlobalView2 == null)
				return new Size(100, 100);
			// With the control at 648x368, the view at top 40 and Apply 32 high, this gives 632 by
			// 368-40-8-32-8 = 280.
			return new Size(this.Width-8-8, this.Height-this.ctrlControllerGlobalView2.Top-8-this.btnApply.Height-8);
		}
		private void NetManageControl_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			// Layout events fire before Init as well, so resizing waits until the view exists.
			if(isInit)
				this.ctrlControllerGlobalView2.Size = CalcControllerGlobalViewSize();
		}
		#endregion
		
		public event EventHandler ApplyClick;
		public event EventHandler CancelClick;
		private void btnApply_Click(object sender, EventArgs e)
		{
			// Called both by the Apply button and by a list double-click through SetIPAddress.
			if(ApplyClick != null)
				ApplyClick(this, EventArgs.Empty);
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			if(CancelClick != null)
				CancelClick(this, EventArgs.Empty);
		}
	}
}
