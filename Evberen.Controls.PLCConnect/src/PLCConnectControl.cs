/*
 * Lets a user pick one of four PLC connection kinds (Ethernet, serial port, modem, gateway
 * dialog), enter the target for that kind, and start a connection. Each toggle button goes through
 * its Set...ButtonActive method. That method records communicationType, marks the matching panel,
 * calls RefreshControls to restack the panels and move the bracket around the start button, and
 * passes the choice on to the IDialogParameters taken from the driver. The choice is written to
 * SettingsManager.UserFile on start click and on Dispose, and read back in the Load handler. A
 * NetManageControl overlay takes the place of the settings panel for a network search and writes
 * the chosen IP address back. ConnectStart creates a driver and connects according to
 * communicationType.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Evberen.Utility.Logger;
using Evberen.Controls.Elements;
using Evberen.Com;
using Evberen.Controls.Forms;
using Evberen.Com.PDALI;
using Evberen.Utility.MultiLanguage;
using Evberen.Utility.Defines;

namespace Evberen.Controls.PLCConnect
{
	/// <summary>
	/// Registers itself with MultiLanguageManager in the constructor and unregisters in Dispose,
	/// and serves IConnectStartable through ConnectStart.
	/// </summary>
	[CLSCompliant(false)]
	public class PLCConnectControl : System.Windows.Forms.UserControl, IMultiLanguageRoot, IConnectStartable
	{
		#region Types
		/// <summary>
		/// Raised with true by ShowNetmanageWindow and with false by HideNetmanageWindow.
		/// </summary>
		public delegate void NetmanageWindowVisibleEvent( object sender, bool visible );
		/// <summary>
		/// Raised with localized tooltip text when the mouse enters or leaves the buttons.
		/// </summary>
		public delegate void ToolTopChangedEvent( object sender, string tooltiptext);

		/// <summary>
		/// These four strings are what SaveLastSettings stores under "CommunicationType" and what
		/// LoadLastSettings matches; changing one means settings saved earlier fall into the
		/// default branch.
		/// </summary>
		private const string TCPIPTYPE = "tcpip";
		private const string MODEMTYPE = "modem";
		private const string RS232TYPE = "com";
		private const string GATEWAYPARTYPE = "gatewayparameter";
		/// <summary>
		/// Settings section under which every key of this control is stored.
		/// </summary>
		private const string GROUP = "PLCConnect";

	#endregion Types

		#region Constructor
		/// <summary>
		/// InitializeComponent must run first because every later step touches the child controls
		/// it creates. SetEvberenDesign runs while communicationType still has its default value.
		/// </summary>
		public PLCConnectControl()
		{
			InitializeComponent();
			// Any resize restacks the panels and recenters the start button through
			// RefreshControls.
			Resize += new EventHandler( PLCConnectControl_Resize );

			// BlueButtons, BlueTogglebuttons und Markcontrol eine andere Möglichkeit der Darstellung geben:
			// Entweder alleiniger Darstellung im Evberen.Controls.PLCConnect
			// oder Darstellung von Evberen.Controls.Elements

			SetEvberenDesign();
			// Must come before the netManageControl1 lines further down, which dereference the
			// field. If building the overlay throws, the exception is swallowed and the field
			// stays null.
			InitNetmanageControl();

			if( !DesignMode )
			{
				// The Driver setter also fetches DialogParameters, so later selections are
				// forwarded to the driver's parameters.
				this.Driver = ComFactory.Instance.Create( "pdali" );
			}
			// Order matters: the ComPort property maps SelectedIndex 0..7 to value 1..8, so "Com
			// 3" at index 2 yields (ComPort)3.
			cbComPort.Items.Add("Com 1");
			cbComPort.Items.Add("Com 2");
			cbComPort.Items.Add("Com 3");
			cbComPort.Items.Add("Com 4");
			cbComPort.Items.Add("Com 5");
			cbComPort.Items.Add("Com 6");
			cbComPort.Items.Add("Com 7");
			cbComPort.Items.Add("Com 8");

			// Matches the "Com 1" default used by LoadLastSettings.
			cbComPort.SelectedItem = "Com 1";

			// 1. TCP/IP-Auswahl: fix als Default
			this.blueToggleButtonTcpIp_Click( this, EventArgs.Empty );
			// Alle Auswahlschaltflächen und Start-Schaltfläche müssen über dem MarkControl liegen...
			// Markcontrol neu berechnen (z.B. nach dem Wechsel des StartButtonImage)
			markControl.MarkTop = blueButtonStart.Top - markControl.Top - 8;
			// Together with MarkTop, this gives the bracket an 8 px margin on every side of the
			// start button; a 136 px button gets a 152 px mark.
			markControl.MarkHeight = blueButtonStart.Height + 16;
			markControl.MarkWidth = blueButtonStart.Width + 16;

			// Farben vom NetmanageControl setzen
			netManageControl1.BackColor = selectedColor;
			// Keeps the start button disabled while the overlay is shown.
			netManageControl1.VisibleChanged += new EventHandler(netManageControl1_VisibleChanged);
			// Farben vom Markcontrol für Design ändern
			markControl.MarkColor = this.selectedColor;
			// Aktivieren der Mehrsprachigkeit
			MultiLanguageManager.Instance.RegisterControl( this );
		}

		#endregion Constructor

		#region Destructor

		/// <summary>
		/// Unregisters from multilanguage handling, disposes the overlay and saves the current
		/// selection before the designer components are released, so closing the host also stores
		/// the last choice.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Deaktivieren der Mehrsprachigkeit
			MultiLanguageManager.Instance.UnRegisterControl( this );

			this.netManageControl1.Dispose();

			this.SaveLastSettings();

			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion Destructor

		#region Properties

		/// <summary>
		/// When true, RefreshControls stacks only the allowed panels so hidden ones leave no gap;
		/// when false, all four keep their slots. Setting it relays out immediately.
		/// </summary>
		public bool AutoArrangeCommunicationPanels
		{
			get
			{
				return this.autoArrangeCommunicationPanels;
			}
			set
			{
				this.autoArrangeCommunicationPanels = value;
				this.RefreshControls();
			}
		}
		/// <summary>
		/// Passed to dialogParameters together with every TCP/IP, serial or modem choice.
		/// </summary>
		public string ApplicationName
		{
			get
			{
				return applicationname;
			}
			set
			{
				applicationname = value;
			}
		}

		/// <summary>
		/// ggf. temporäre Variable zur einfacheren Übergabe
		/// </summary>
		[CLSCompliant(false)]
		public IDialogParameters DialogParameters
		{
			get
			{
				return this.dialogParameters;
			}
			set
			{
				this.dialogParameters = value;
			}
		}
		/// <summary>
		/// Raised after the ipaddress field has taken the new text of the IP box.
		/// </summary>
		public event System.EventHandler IPAdressTextChanged;
		#endregion Properties


		#region NetmanageWindow
		/// <summary>
		/// The setter goes through Show/HideNetmanageWindow so the panels are swapped and the event
		/// is raised; the getter only reads the overlay's visibility.
		/// </summary>
		public bool NetmanageWindowVisible
		{
			set
			{
				if( value )
				{
					this.ShowNetmanageWindow();
				}
				else
				{
					this.HideNetmanageWindow();
				}
			}
			get
			{
				return netManageControl1.Visible;
			}
		}

		/// <summary>
		/// Ruft einen Wert ab, der angibt, ob der Tooltip im Netmanage-Suchfenster verzögert angezeigt werden soll oder legt ihn fest.
		/// </summary>
		[Category("Behavior"), Browsable(true), Description("Ruft einen Wert ab, der angibt ob der Tooltip im Netmanage-Suchfenster verzögert angezeigt werden soll oder legt ihn fest.")]
		public bool NetmanageToolTipIsDelayed
		{
			set
			{
				netManageControl1.ToolTipIsDelayed = value;
			}
			get
			{
				return netManageControl1.ToolTipIsDelayed;
			}
		}

		/// <summary>
		/// Ruft einen Wert ab, der angibt, ob ein Tooltip im Netmanage-Suchfenster angezeigt werden soll oder legt ihn fest.
		/// </summary>
		[Category("Behavior"), Browsable(true), Description("Ruft einen Wert ab, der angibt ob ein Tooltip im Netmanage-Suchfenster angezeigt werden soll oder legt ihn fest.")]
		public bool NetmanageShowToolTips
		{
			set
			{
				netManageControl1.ShowToolTips = value;
			}
			get
			{
				return netManageControl1.ShowToolTips;
			}
		}

		public event NetmanageWindowVisibleEvent NetmanageWindowVisibleChanged;


		/// <summary>
		/// Hides every settings panel, the start button and the bracket, shows the overlay, raises
		/// the event, then starts it. If Init or StartListening throws, the error is logged, the
		/// search button is disabled, the normal view is restored and a localized error box is
		/// shown.
		/// </summary>
		public void ShowNetmanageWindow()
		{
			this.panSettings.Visible = false;
			this.panTCPIP.Visible = false;
			this.panModem.Visible = false;
			this.panGateway.Visible = false;
			this.panCom.Visible = false;
			this.blueButtonStart.Visible = false;
			this.markControl.Visible = false;

			this.netManageControl1.Visible = true;

			if( this.NetmanageWindowVisibleChanged != null )
			{
				this.NetmanageWindowVisibleChanged( this, true );
			}

			// Processes pending window messages so the overlay is drawn before Init and
			// StartListening run.
			Application.DoEvents();

			try
			{
				netManageControl1.Init();
				netManageControl1.StartListening();
			}
			catch( Exception ex )
			{
				ErrorLog.WriteError( ex, "ShowNetmanageWindow()" );
				// Nothing in this class enables the search button again after this.
				this.btnSearchViaNetmanage.Enabled = false;
				this.HideNetmanageWindow();
				string messageText = MultiLanguageManager.Instance.GetResourceString( this, "CannotStartNetmanageText" );
				string messageHeadline = MultiLanguageManager.Instance.GetResourceString( this, "CannotStartNetmanageHeadline" );

				// evberenDesign chooses between the project's message box and the standard
				// WinForms one.
				if( evberenDesign )
				{
					EvberenMessageBox.Show( this, messageText, messageHeadline, MessageBoxButtons.OK, MessageBoxIcon.Error );
				}
				else
				{
					MessageBox.Show( this, messageText, messageHeadline, MessageBoxButtons.OK, MessageBoxIcon.Error );
				}
			}
		}
		/// <summary>
		/// Restores each panel from its stored *Visible flag rather than to true, so kinds turned
		/// off through TcpIpVisible and the other properties stay hidden. Start button and bracket
		/// follow startButtonVisible. StopListening ends the listening begun in
		/// ShowNetmanageWindow.
		/// </summary>
		public void HideNetmanageWindow()
		{
			this.panSettings.Visible = true;

			this.panTCPIP.Visible = tcpIpVisible;
			this.panModem.Visible = modemVisible;
			this.panGateway.Visible = gatewayVisible;
			this.panCom.Visible = comVisible;
			this.blueButtonStart.Visible = startButtonVisible;
			this.markControl.Visible = startButtonVisible;
			this.netManageControl1.Visible = false;

			if( this.NetmanageWindowVisibleChanged != null )
			{
				this.NetmanageWindowVisibleChanged( this, false );
			}

			netManageControl1.StopListening();
		}

		/// <summary>
		/// Builds the overlay in code at the control's size at call time (624x320 from
		/// InitializeComponent when called from the constructor). It is anchored on all sides so it
		/// follows later resizes and is brought in front of panSettings. Exceptions are swallowed.
		/// </summary>
		private void InitNetmanageControl()
		{
			try
			{
				this.netManageControl1 = new NetManageControl();
				this.netManageControl1.Location = new System.Drawing.Point( 0, 0 );
				this.netManageControl1.Name = "netManageControl1";
				this.netManageControl1.Size = new System.Drawing.Size( this.Width, this.Height);
				this.netManageControl1.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
				this.netManageControl1.TabIndex = 35;
				this.netManageControl1.Visible = false;
				this.netManageControl1.ApplyClick += new EventHandler( OnApplyClicked );
				this.netManageControl1.CancelClick += new EventHandler( OnCancelClicked );
				
				this.Controls.Add( this.netManageControl1 );
				netManageControl1.BringToFront();
			}
			catch( Exception )
			{
			}
		}

		#endregion NetmanageWindow

		#region Designer
		private System.Windows.Forms.Panel panSettings;
		/// <summary>
		/// Default false: all four panels keep fixed slots unless a host turns this on.
		/// </summary>
		private Boolean autoArrangeCommunicationPanels = false;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.Panel panCom;
		private System.Windows.Forms.GroupBox grbSerial;
		private System.Windows.Forms.Label lblComPort;
		private System.Windows.Forms.ComboBox cbComPort;
		private Evberen.Controls.Elements.BlueToggleButton blueToggleButtonCom;
		private System.Windows.Forms.Panel panTCPIP;
		private Evberen.Controls.Elements.BlueToggleButton blueToggleButtonTcpIp;
		private System.Windows.Forms.GroupBox grbTCPIP;
		private Evberen.Controls.Elements.XPButton btnSearchViaNetmanage;
		private System.Windows.Forms.TextBox txtIPAddress;
		private System.Windows.Forms.Label lblIPAddress;
		private System.Windows.Forms.Panel panModem;
		private Evberen.Controls.Elements.BlueToggleButton blueToggleButtonModem;
		private System.Windows.Forms.Panel panGateway;
		private System.Windows.Forms.GroupBox grbGateway;
		private Evberen.Controls.Elements.XPButton btnCommunicationParameters;
		private System.Windows.Forms.TextBox txtConnectionName;
		private System.Windows.Forms.Label lblConnectionName;
		private Evberen.Controls.Elements.BlueToggleButton blueToggleButtonGatewayDialog;
		private Evberen.Controls.Elements.BlueButton blueButtonStart;
		private BracketControl markControl;
		private NetManageControl netManageControl1;

		/// <summary>
		/// Current selection; drives the bracket slot in RefreshControls, the stored kind in
		/// SaveLastSettings and the branch taken in ConnectStart.
		/// </summary>
		private CommunicationType communicationType;
		/// <summary>
		/// Background of panels that are not selected; SetEvberenDesign sets it to Transparent.
		/// </summary>
		private System.Drawing.Color normalColor;
		/// <summary>
		/// Set through the Driver property and used by LoadLastSettings, CommunicationParameter and
		/// CommunicationInstanceName; ConnectStart and DisplayGatewayDialog create their own driver
		/// instead.
		/// </summary>
		private IComDriver driver;
		/// <summary>
		/// Receives each connection choice; when null, all forwarding is skipped.
		/// </summary>
		private IDialogParameters dialogParameters;
		private string applicationname;
		/// <summary>
		/// Mirrors txtIPAddress through TextChanged. The designer text of the box is assigned
		/// before that handler is attached, so this stays empty until the text changes again, for
		/// example in LoadLastSettings.
		/// </summary>
		private string ipaddress = "";

		/// <summary>
		/// Designer layout: four 368x80 panels at y 0, 80, 160 and 240 inside a 624x320
		/// panSettings, with the bracket at x 368 and a 136x136 start button. RefreshControls later
		/// overwrites the panel tops and the button top.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PLCConnectControl));
			this.panCom = new System.Windows.Forms.Panel();
			this.grbSerial = new System.Windows.Forms.GroupBox();
			this.lblComPort = new System.Windows.Forms.Label();
			this.cbComPort = new System.Windows.Forms.ComboBox();
			this.blueToggleButtonCom = new Evberen.Controls.Elements.BlueToggleButton();
			this.panTCPIP = new System.Windows.Forms.Panel();
			this.blueToggleButtonTcpIp = new Evberen.Controls.Elements.BlueToggleButton();
			this.grbTCPIP = new System.Windows.Forms.GroupBox();
			this.btnSearchViaNetmanage = new Evberen.Controls.Elements.XPButton();
			this.txtIPAddress = new System.Windows.Forms.TextBox();
			this.lblIPAddress = new System.Windows.Forms.Label();
			this.panModem = new System.Windows.Forms.Panel();
			this.blueToggleButtonModem = new Evberen.Controls.Elements.BlueToggleButton();
			this.panGateway = new System.Windows.Forms.Panel();
			this.grbGateway = new System.Windows.Forms.GroupBox();
			this.btnCommunicationParameters = new Evberen.Controls.Elements.XPButton();
			this.txtConnectionName = new System.Windows.Forms.TextBox();
			this.lblConnectionName = new System.Windows.Forms.Label();
			this.blueToggleButtonGatewayDialog = new Evberen.Controls.Elements.BlueToggleButton();
			this.blueButtonStart = new Evberen.Controls.Elements.BlueButton();
			this.markControl = new BracketControl();
			this.panSettings = new System.Windows.Forms.Panel();
			this.panCom.SuspendLayout();
			this.grbSerial.SuspendLayout();
			this.panTCPIP.SuspendLayout();
			this.grbTCPIP.SuspendLayout();
			this.panModem.SuspendLayout();
			this.panGateway.SuspendLayout();
			this.grbGateway.SuspendLayout();
			this.panSettings.SuspendLayout();
			this.SuspendLayout();
			// 
			// panCom
			// 
			this.panCom.Controls.Add(this.grbSerial);
			this.panCom.Controls.Add(this.blueToggleButtonCom);
			this.panCom.Location = new System.Drawing.Point(0, 80);
			this.panCom.Name = "panCom";
			this.panCom.Size = new System.Drawing.Size(368, 80);
			this.panCom.TabIndex = 31;
			// 
			// grbSerial
			// 
			this.grbSerial.Controls.Add(this.lblComPort);
			this.grbSerial.Controls.Add(this.cbComPort);
			this.grbSerial.Location = new System.Drawing.Point(112, 8);
			this.grbSerial.Name = "grbSerial";
			this.grbSerial.Size = new System.Drawing.Size(248, 64);
			this.grbSerial.TabIndex = 21;
			this.grbSerial.TabStop = false;
			this.grbSerial.Text = "Port selection:   ";
			// 
			// lblComPort
			// 
			this.lblComPort.Location = new System.Drawing.Point(40, 28);
			this.lblComPort.Name = "lblComPort";
			this.lblComPort.Size = new System.Drawing.Size(72, 21);
			this.lblComPort.TabIndex = 1;
			this.lblComPort.Text = "Com port:";
			this.lblComPort.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// cbComPort
			// 
			this.cbComPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbComPort.Location = new System.Drawing.Point(112, 28);
			this.cbComPort.Name = "cbComPort";
			this.cbComPort.Size = new System.Drawing.Size(104, 21);
			this.cbComPort.TabIndex = 0;
			this.cbComPort.Leave += new System.EventHandler(this.cbComPort_Leave);
			// 
			// blueToggleButtonCom
			// 
			this.blueToggleButtonCom.DrawImage = true;
			this.blueToggleButtonCom.DrawText = true;
			this.blueToggleButtonCom.Image = ((System.Drawing.Image)(resources.GetObject("blueToggleButtonCom.Image")));
			this.blueToggleButtonCom.Location = new System.Drawing.Point(8, 8);
			this.blueToggleButtonCom.Name = "blueToggleButtonCom";
			this.blueToggleButtonCom.Size = new System.Drawing.Size(96, 64);
			this.blueToggleButtonCom.TabIndex = 21;
			this.blueToggleButtonCom.Text = "Com (RS232)";
			this.blueToggleButtonCom.Toggled = false;
			this.blueToggleButtonCom.Click += new System.EventHandler(this.blueToggleButtonCom_Click);
			this.blueToggleButtonCom.MouseEnter += new EventHandler(this.blueToggleButtonCom_MouseEnter);
			this.blueToggleButtonCom.MouseLeave += new System.EventHandler(this.blueToggleButtonCom_MouseLeave);

			// 
			// panTCPIP
			// 
			this.panTCPIP.Controls.Add(this.blueToggleButtonTcpIp);
			this.panTCPIP.Controls.Add(this.grbTCPIP);
			this.panTCPIP.Location = new System.Drawing.Point(0, 0);
			this.panTCPIP.Name = "panTCPIP";
			this.panTCPIP.Size = new System.Drawing.Size(368, 80);
			this.panTCPIP.TabIndex = 30;
			// 
			// blueToggleButtonTcpIp
			// 
			this.blueToggleButtonTcpIp.DrawImage = true;
			this.blueToggleButtonTcpIp.DrawText = true;
			this.blueToggleButtonTcpIp.Image = ((System.Drawing.Image)(resources.GetObject("blueToggleButtonTcpIp.Image")));
			this.blueToggleButtonTcpIp.Location = new System.Drawing.Point(8, 8);
			this.blueToggleButtonTcpIp.Name = "blueToggleButtonTcpIp";
			this.blueToggleButtonTcpIp.Size = new System.Drawing.Size(96, 64);
			this.blueToggleButtonTcpIp.TabIndex = 21;
			this.blueToggleButtonTcpIp.Text = "Ethernet";
			this.blueToggleButtonTcpIp.Toggled = false;
			this.blueToggleButtonTcpIp.Click += new System.EventHandler(this.blueToggleButtonTcpIp_Click);
			this.blueToggleButtonTcpIp.MouseEnter += new EventHandler(this.blueToggleButtonTcpIp_MouseEnter);
			this.blueToggleButtonTcpIp.MouseLeave += new System.EventHandler(this.blueToggleButtonTcpIp_MouseLeave);
			// 
			// grbTCPIP
			// 
			this.grbTCPIP.Controls.Add(this.btnSearchViaNetmanage);
			this.grbTCPIP.Controls.Add(this.txtIPAddress);
			this.grbTCPIP.Controls.Add(this.lblIPAddress);
			this.grbTCPIP.Location = new System.Drawing.Point(112, 8);
			this.grbTCPIP.Name = "grbTCPIP";
			this.grbTCPIP.Size = new System.Drawing.Size(248, 64);
			this.grbTCPIP.TabIndex = 20;
			this.grbTCPIP.TabStop = false;
			this.grbTCPIP.Text = "Connection data:  ";
			// 
			// btnSearchViaNetmanage
			// 
			this.btnSearchViaNetmanage.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnSearchViaNetmanage.Image = ((System.Drawing.Image)(resources.GetObject("btnSearchViaNetmanage.Image")));
			this.btnSearchViaNetmanage.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnSearchViaNetmanage.Location = new System.Drawing.Point(120, 17);
			this.btnSearchViaNetmanage.Name = "btnSearchViaNetmanage";
			this.btnSearchViaNetmanage.Size = new System.Drawing.Size(120, 36);
			this.btnSearchViaNetmanage.TabIndex = 12;
			this.btnSearchViaNetmanage.Text = "Search network";
			this.btnSearchViaNetmanage.Click += new System.EventHandler(this.btnSearchViaNetmanage_Click);
			// 
			// txtIPAddress
			// 
			this.txtIPAddress.Location = new System.Drawing.Point(16, 32);
			this.txtIPAddress.Name = "txtIPAddress";
			this.txtIPAddress.Size = new System.Drawing.Size(96, 20);
			this.txtIPAddress.TabIndex = 10;
			this.txtIPAddress.Text = "190.201.100.100";
			this.txtIPAddress.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtIPAddress_KeyPress);
			this.txtIPAddress.TextChanged += new System.EventHandler(this.txtIPAddress_TextChanged);
			this.txtIPAddress.Leave += new System.EventHandler(this.txtIPAddress_Leave);
			// 
			// lblIPAddress
			// 
			this.lblIPAddress.Location = new System.Drawing.Point(16, 15);
			this.lblIPAddress.Name = "lblIPAddress";
			this.lblIPAddress.Size = new System.Drawing.Size(112, 20);
			this.lblIPAddress.TabIndex = 11;
			this.lblIPAddress.Text = "IP-Address:";
			this.lblIPAddress.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// panModem
			// 
			this.panModem.Controls.Add(this.blueToggleButtonModem);
			this.panModem.Location = new System.Drawing.Point(0, 160);
			this.panModem.Name = "panModem";
			this.panModem.Size = new System.Drawing.Size(368, 80);
			this.panModem.TabIndex = 32;
			// 
			// blueToggleButtonModem
			// 
			this.blueToggleButtonModem.DrawImage = true;
			this.blueToggleButtonModem.DrawText = true;
			this.blueToggleButtonModem.Image = ((System.Drawing.Image)(resources.GetObject("blueToggleButtonModem.Image")));
			this.blueToggleButtonModem.Location = new System.Drawing.Point(8, 8);
			this.blueToggleButtonModem.Name = "blueToggleButtonModem";
			this.blueToggleButtonModem.Size = new System.Drawing.Size(96, 64);
			this.blueToggleButtonModem.TabIndex = 0;
			this.blueToggleButtonModem.Text = "Modem";
			this.blueToggleButtonModem.Toggled = false;
			this.blueToggleButtonModem.Click += new System.EventHandler(this.blueToggleButtonModem_Click);
			this.blueToggleButtonModem.MouseEnter += new EventHandler(this.blueToggleButtonModem_MouseEnter);
			this.blueToggleButtonModem.MouseLeave += new System.EventHandler(this.blueToggleButtonModem_MouseLeave);
			// 
			// panGateway
			// 
			this.panGateway.Controls.Add(this.grbGateway);
			this.panGateway.Controls.Add(this.blueToggleButtonGatewayDialog);
			this.panGateway.Location = new System.Drawing.Point(0, 240);
			this.panGateway.Name = "panGateway";
			this.panGateway.Size = new System.Drawing.Size(368, 80);
			this.panGateway.TabIndex = 33;
			// 
			// grbGateway
			// 
			this.grbGateway.Controls.Add(this.btnCommunicationParameters);
			this.grbGateway.Controls.Add(this.txtConnectionName);
			this.grbGateway.Controls.Add(this.lblConnectionName);
			this.grbGateway.Location = new System.Drawing.Point(112, 8);
			this.grbGateway.Name = "grbGateway";
			this.grbGateway.Size = new System.Drawing.Size(248, 64);
			this.grbGateway.TabIndex = 26;
			this.grbGateway.TabStop = false;
			this.grbGateway.Text = "Connection data:";
			// 
			// btnCommunicationParameters
			// 
			this.btnCommunicationParameters.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnCommunicationParameters.Location = new System.Drawing.Point(16, 16);
			this.btnCommunicationParameters.Name = "btnCommunicationParameters";
			this.btnCommunicationParameters.Size = new System.Drawing.Size(96, 40);
			this.btnCommunicationParameters.TabIndex = 2;
			this.btnCommunicationParameters.Text = "Communication Parameters ...";
			this.btnCommunicationParameters.Click += new System.EventHandler(this.btnCommunicationParameters_Click);
			// 
			// txtConnectionName
			// 
			this.txtConnectionName.BackColor = System.Drawing.Color.White;
			this.txtConnectionName.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtConnectionName.Location = new System.Drawing.Point(136, 36);
			this.txtConnectionName.Name = "txtConnectionName";
			this.txtConnectionName.ReadOnly = true;
			this.txtConnectionName.TabIndex = 0;
			this.txtConnectionName.Text = "";
			// 
			// lblConnectionName
			// 
			this.lblConnectionName.Location = new System.Drawing.Point(136, 20);
			this.lblConnectionName.Name = "lblConnectionName";
			this.lblConnectionName.Size = new System.Drawing.Size(100, 16);
			this.lblConnectionName.TabIndex = 1;
			this.lblConnectionName.Text = "Connection name:";
			// 
			// blueToggleButtonGatewayDialog
			// 
			this.blueToggleButtonGatewayDialog.DrawImage = true;
			this.blueToggleButtonGatewayDialog.DrawText = true;
			this.blueToggleButtonGatewayDialog.Image = ((System.Drawing.Image)(resources.GetObject("blueToggleButtonGatewayDialog.Image")));
			this.blueToggleButtonGatewayDialog.Location = new System.Drawing.Point(8, 8);
			this.blueToggleButtonGatewayDialog.Name = "blueToggleButtonGatewayDialog";
			this.blueToggleButtonGatewayDialog.Size = new System.Drawing.Size(96, 64);
			this.blueToggleButtonGatewayDialog.TabIndex = 21;
			this.blueToggleButtonGatewayDialog.Text = "Gateway dialog";
			this.blueToggleButtonGatewayDialog.Toggled = false;
			this.blueToggleButtonGatewayDialog.Click += new System.EventHandler(this.blueToggleButtonGatewayDialog_Click);
			this.blueToggleButtonGatewayDialog.MouseEnter += new System.EventHandler(this.blueToggleButtonGatewaydialog_MouseEnter);
			this.blueToggleButtonGatewayDialog.MouseLeave += new System.EventHandler(this.blueToggleButtonGatewaydialog_MouseLeave);
			// 
			// blueButtonStart
			// 
			this.blueButtonStart.DrawGrayBorder = false;
			this.blueButtonStart.DrawImage = true;
			this.blueButtonStart.DrawText = true;
			this.blueButtonStart.GrayBorderColor = System.Drawing.Color.FromArgb(((System.Byte)(150)), ((System.Byte)(150)), ((System.Byte)(150)));
			this.blueButtonStart.Image = ((System.Drawing.Image)(resources.GetObject("blueButtonStart.Image")));
			this.blueButtonStart.Location = new System.Drawing.Point(424, 96);
			this.blueButtonStart.Name = "blueButtonStart";
			this.blueButtonStart.Size = new System.Drawing.Size(136, 136);
			this.blueButtonStart.TabIndex = 21;
			this.blueButtonStart.Text = "Start";
			this.blueButtonStart.Click += new System.EventHandler(this.blueButtonStart_Click);
			this.blueButtonStart.MouseEnter += new System.EventHandler(this.blueButtonStart_MouseEnter);
			this.blueButtonStart.MouseLeave += new System.EventHandler(this.blueButtonStart_MouseLeave);
			// 
			// markControl
			// 
			this.markControl.ActiveCommunicationType = 0;
			this.markControl.BackgroundColor = System.Drawing.Color.FromArgb(((System.Byte)(235)), ((System.Byte)(235)), ((System.Byte)(235)));
			this.markControl.CountCommunicationTypes = 4;
			this.markControl.Location = new System.Drawing.Point(368, 0);
			this.markControl.MarkColor = System.Drawing.Color.LightSteelBlue;
			this.markControl.MarkHeight = 136;
			this.markControl.MarkTop = 88;
			this.markControl.MarkWidth = 136;
			this.markControl.Name = "markControl";
			this.markControl.Size = new System.Drawing.Size(200, 320);
			this.markControl.TabIndex = 34;
			// 
			// panSettings
			// 
			this.panSettings.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.panSettings.Controls.Add(this.panCom);
			this.panSettings.Controls.Add(this.panTCPIP);
			this.panSettings.Controls.Add(this.panModem);
			this.panSettings.Controls.Add(this.panGateway);
			this.panSettings.Controls.Add(this.blueButtonStart);
			this.panSettings.Controls.Add(this.markControl);
			this.panSettings.Location = new System.Drawing.Point(0, 0);
			this.panSettings.Name = "panSettings";
			this.panSettings.Size = new System.Drawing.Size(624, 320);
			this.panSettings.TabIndex = 35;
			// 
			// PLCConnectControl
			// 
			this.Controls.Add(this.panSettings);
			this.Name = "PLCConnectControl";
			this.Size = new System.Drawing.Size(624, 320);
			this.Load += new System.EventHandler(this.PLCConnectControl_Load);
			this.panCom.ResumeLayout(false);
			this.grbSerial.ResumeLayout(false);
			this.panTCPIP.ResumeLayout(false);
			this.grbTCPIP.ResumeLayout(false);
			this.panModem.ResumeLayout(false);
			this.panGateway.ResumeLayout(false);
			this.grbGateway.ResumeLayout(false);
			this.panSettings.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		#region Framework

		public event ToolTopChangedEvent ToolTopChanged;

		/// <summary>
		/// Lets derived classes raise ToolTopChanged; does nothing when no handler is attached.
		/// </summary>
		protected void SetToolTipText( string tooltiptext )
		{
			if( ToolTopChanged != null )
			{
				this.ToolTopChanged( this, tooltiptext );
			}
		}

		/// <summary>
		/// Does nothing while panTCPIP.Visible is false, so a hidden kind cannot be selected.
		/// Otherwise it makes TCP/IP the single toggled, enabled and highlighted choice and
		/// restacks the panels. With dialogParameters present, it resets the gateway output
		/// parameters to the local default and passes the ipaddress field and ApplicationName.
		/// </summary>
		private void SetTcpIpButtonActive()
		{
			if( panTCPIP.Visible )
			{
				communicationType = CommunicationType.TcpIp;
				blueToggleButtonTcpIp.Toggled = true;
				blueToggleButtonCom.Toggled = false;
				blueToggleButtonModem.Toggled = false;
				blueToggleButtonGatewayDialog.Toggled = false;

				grbTCPIP.Enabled = true;
				grbSerial.Enabled = false;
				grbGateway.Enabled = false;

				panTCPIP.BackColor = selectedColor;
				panCom.BackColor = normalColor;
				panModem.BackColor = normalColor;
				panGateway.BackColor = normalColor;
				RefreshControls();
				this.txtIPAddress.Focus();

				if( dialogParameters != null )
				{
					((GatewayParameters)( dialogParameters.pgpOut )).SetLocalGatewayAsDefault();
					dialogParameters.SetTcpIpConnection( IPAddress, this.ApplicationName );
				}
			}
		}
		/// <summary>
		/// Also called directly by the constructor and by the CommunicationType setter.
		/// </summary>
		private void blueToggleButtonTcpIp_Click(object sender, System.EventArgs e)
		{
			SetTcpIpButtonActive();
		}

		private void txtIPAddress_TextChanged( object sender, System.EventArgs e )
		{
			this.ipaddress = this.txtIPAddress.Text;
			if( IPAdressTextChanged != null )
			{
				IPAdressTextChanged( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Enter in the IP box acts like a click on the start button.
		/// </summary>
		private void txtIPAddress_KeyPress( object sender, System.Windows.Forms.KeyPressEventArgs e )
		{
			if( e.KeyChar == '\r' )
			{
				this.blueButtonStart_Click( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// Same pattern as SetTcpIpButtonActive for the serial port; forwards the port currently
		/// mapped by the ComPort property.
		/// </summary>
		private void SetComButtonActive()
		{
			if( panCom.Visible )
			{
				communicationType = CommunicationType.Com;
				blueToggleButtonTcpIp.Toggled = false;
				blueToggleButtonCom.Toggled = true;
				blueToggleButtonModem.Toggled = false;
				blueToggleButtonGatewayDialog.Toggled = false;

				grbTCPIP.Enabled = false;
				grbSerial.Enabled = true;
				grbGateway.Enabled = false;

				panTCPIP.BackColor = normalColor;
				panCom.BackColor = selectedColor;
				panModem.BackColor = normalColor;
				panGateway.BackColor = normalColor;
				RefreshControls();

				if( dialogParameters != null )
				{
					((GatewayParameters)( dialogParameters.pgpOut )).SetLocalGatewayAsDefault();
					dialogParameters.SetSerialConnection( ComPort, this.ApplicationName );
				}
			}
		}
		private void blueToggleButtonCom_Click(object sender, System.EventArgs e)
		{
			SetComButtonActive();
		}

		/// <summary>
		/// No group box is enabled because the modem panel has no inputs; only the application name
		/// is forwarded.
		/// </summary>
		private void SetModemButtonActive()
		{
			if( panModem.Visible )
			{
				communicationType = CommunicationType.Modem;
				blueToggleButtonTcpIp.Toggled = false;
				blueToggleButtonCom.Toggled = false;
				blueToggleButtonModem.Toggled = true;
				blueToggleButtonGatewayDialog.Toggled = false;

				grbTCPIP.Enabled = false;
				grbSerial.Enabled = false;
				grbGateway.Enabled = false;

				panTCPIP.BackColor = normalColor;
				panCom.BackColor = normalColor;
				panModem.BackColor = selectedColor;
				panGateway.BackColor = normalColor;
				RefreshControls();

				if( dialogParameters != null )
				{
					((GatewayParameters)( dialogParameters.pgpOut )).SetLocalGatewayAsDefault();
					dialogParameters.SetModemConnection( this.ApplicationName );
				}
			}
		}
		private void blueToggleButtonModem_Click(object sender, System.EventArgs e)
		{
			SetModemButtonActive();
		}

		/// <summary>
		/// Unlike the other three, this leaves dialogParameters untouched; gateway parameters come
		/// from the driver's dialog opened by btnCommunicationParameters, which receives focus
		/// here.
		/// </summary>
		private void SetGatewayButtonActive()
		{
			if( panGateway.Visible )
			{
				communicationType = CommunicationType.Gateway;
				blueToggleButtonTcpIp.Toggled = false;
				blueToggleButtonCom.Toggled = false;
				blueToggleButtonModem.Toggled = false;
				blueToggleButtonGatewayDialog.Toggled = true;

				grbTCPIP.Enabled = false;
				grbSerial.Enabled = false;
				grbGateway.Enabled = true;

				panTCPIP.BackColor = normalColor;
				panCom.BackColor = normalColor;
				panModem.BackColor = normalColor;
				panGateway.BackColor = selectedColor;
				RefreshControls();
				this.btnCommunicationParameters.Focus();
			}
		}
		private void blueToggleButtonGatewayDialog_Click(object sender, System.EventArgs e)
		{
			SetGatewayButtonActive();
		}

		/// <summary>
		/// Uses a driver newly created by the factory, not the driver field. Returns false when the
		/// factory returns null or the dialog is not closed with OK; on OK the connection name box
		/// shows the driver's instance name.
		/// </summary>
		private bool DisplayGatewayDialog()
		{
			IComDriver driver = ComFactory.Instance.Create( "pdali" );
			if( driver == null )
			{
				return false;
			}
			if( driver.DisplayGatewayDialog( this ) == DialogResult.OK )
			{
				txtConnectionName.Text = driver.GetCommunicationParametersInstanceName();
				return true;
			}
			return false;
		}


		/// <summary>
		/// The gateway kind is selected only after the dialog was confirmed.
		/// </summary>
		private void btnCommunicationParameters_Click(object sender, System.EventArgs e)
		{
			if( DisplayGatewayDialog() )
			{
				this.SetGatewayButtonActive();
			}
		}

		public event System.EventHandler StartClick;

		/// <summary>
		/// Settings are saved only when a StartClick handler exists, and only after it returns;
		/// with no handler a click does nothing.
		/// </summary>
		private void blueButtonStart_Click(object sender, System.EventArgs e)
		{
			if (this.StartClick != null)
			{
				this.StartClick( this, EventArgs.Empty );
				this.SaveLastSettings();
			}
		}



		/// <summary>
		/// Keeps the current kind while its flag still allows it; otherwise selects the first
		/// allowed kind in the order TcpIp, Com, Modem, Gateway. With none allowed, the selection
		/// stays as it is. Callers set both flag and panel visibility first, because the Set
		/// methods check the panel.
		/// </summary>
		private void CheckAndSetPossibleCommunicationType()
		{
			if( ( communicationType == CommunicationType.TcpIp ) &&
				tcpIpVisible )
			{
				return;
			}
			if( ( communicationType == CommunicationType.Com ) &&
				comVisible )
			{
				return;
			}
			if( ( communicationType == CommunicationType.Modem ) &&
				modemVisible )
			{
				return;
			}
			if( ( communicationType == CommunicationType.Gateway ) &&
				gatewayVisible )
			{
				return;
			}
			if( this.tcpIpVisible )
			{
				this.SetTcpIpButtonActive();
			}
			else if( this.comVisible )
			{
				this.SetComButtonActive();
			}
			else if( this.modemVisible )
			{
				this.SetModemButtonActive();
			}
			else if( this.gatewayVisible )
			{
				this.SetGatewayButtonActive();
			}
		}

		/// <summary>
		/// Slot index of each kind inside the bracket control, filled in by RefreshControls.
		/// </summary>
		private int markControlActiveCommunicationTypeTcpIp = 0;
		private int markControlActiveCommunicationTypeCom = 0;
		private int markControlActiveCommunicationTypeModem = 0;
		private int markControlActiveCommunicationTypeGateway = 0;

		/// <summary>
		/// Stacks the panels downward from yOffset and gives each included panel the next slot.
		/// Example with auto-arrange on, Com hidden and yOffset 0: TcpIp top 0 slot 0, Modem top 80
		/// slot 1, Gateway top 160 slot 2. With auto-arrange off, hidden panels still take their 80
		/// px and slot.
		/// </summary>
		private void RefreshControls()
		{
			this.SuspendLayout();
			int top = this.yOffset;
			int markControlActiveCommunicationTypeCount = 0;
			if( tcpIpVisible
				|| !this.autoArrangeCommunicationPanels )
			{
				panTCPIP.Top = top;
				top += panTCPIP.Height;
				this.markControlActiveCommunicationTypeTcpIp = markControlActiveCommunicationTypeCount;
				markControlActiveCommunicationTypeCount++;
			}
			if( comVisible
				|| !this.autoArrangeCommunicationPanels )
			{
				panCom.Top = top;
				top += panCom.Height;
				this.markControlActiveCommunicationTypeCom = markControlActiveCommunicationTypeCount;
				markControlActiveCommunicationTypeCount++;
			}
			if( modemVisible
				|| !this.autoArrangeCommunicationPanels )
			{
				panModem.Top = top;
				top += panModem.Height;
				this.markControlActiveCommunicationTypeModem = markControlActiveCommunicationTypeCount;
				markControlActiveCommunicationTypeCount++;
			}
			if( gatewayVisible
				|| !this.autoArrangeCommunicationPanels )
			{
				panGateway.Top = top;
				top += panGateway.Height;
				this.markControlActiveCommunicationTypeGateway = markControlActiveCommunicationTypeCount;
				markControlActiveCommunicationTypeCount++;
			}

			// The bracket marks the current kind's slot, or slot 0 when that kind is hidden or
			// nothing is selected.
			switch( communicationType )
			{
				case CommunicationType.TcpIp:
					markControl.ActiveCommunicationType = 
						( ( tcpIpVisible ) ? ( this.markControlActiveCommunicationTypeTcpIp ) : ( 0 ) );
					break;
				case CommunicationType.Com:
					markControl.ActiveCommunicationType = 
						( ( comVisible ) ? ( this.markControlActiveCommunicationTypeCom ) : ( 0 ) );
					break;
				case CommunicationType.Modem:
					markControl.ActiveCommunicationType = 
						( ( modemVisible ) ? ( this.markControlActiveCommunicationTypeModem ) : ( 0 ) );
					break;
				case CommunicationType.Gateway:
					markControl.ActiveCommunicationType = 
						( ( gatewayVisible ) ? ( this.markControlActiveCommunicationTypeGateway ) : ( 0 ) );
					break;
				default:
					markControl.ActiveCommunicationType = 0;
					break;
			}

			// Centers the button in panSettings, then shifts it by yOffset: a 320 px panel and a
			// 136 px button give 160 - 68 = 92 plus yOffset. The bracket is recomputed from that.
			blueButtonStart.Top = ( panSettings.Height / 2 - blueButtonStart.Height / 2 ) + yOffset;
			markControl.MarkTop = blueButtonStart.Top - markControl.Top - 8;
			markControl.MarkHeight = blueButtonStart.Height + 16;
			markControl.MarkWidth = blueButtonStart.Width + 16;
			this.ResumeLayout();
		}

		/// <summary>
		/// Kept separately so HideNetmanageWindow can restore the button and the bracket after the
		/// overlay hid them.
		/// </summary>
		private bool startButtonVisible = true;
		[Category("Darstellung"), Browsable(true), DefaultValue(true), Description("Liefert ob das MarkControl und der StartButton sichtbar sind oder legt dies fest.")]
		public bool MarkControlAndStartButtonVisible
		{
			set
			{
				startButtonVisible = value;
				this.markControl.Visible = value;
				this.blueButtonStart.Visible = value;
			}
			get
			{
				return markControl.Visible;
			}
		}
	
		/// <summary>
		/// Moves the four panels horizontally, places the bracket just right of them and the start
		/// button 64 px into the bracket; with XOffset 10 and 368 px panels, bracket Left is 378
		/// and button Left 442. RefreshControls changes only vertical positions.
		/// </summary>
		private int xOffset = 0;
		[Category("Darstellung"), Browsable(true), DefaultValue(0), Description("Liefert den X-offset der Panels oder legt diesen fest.")]
		public int XOffset
		{
			set
			{
				xOffset = value;
				panTCPIP.Left = value;
				panCom.Left = value;
				panModem.Left = value;
				panGateway.Left = value;
				markControl.Left = value + panTCPIP.Width;
				blueButtonStart.Left = markControl.Left + 64;
			}
			get
			{
				return xOffset;
			}
		}

		/// <summary>
		/// Every change restacks the panels and recenters the button.
		/// </summary>
		private int yOffset = 0;
		[Category("Darstellung"), Browsable(true), DefaultValue(0), Description("Liefert den Y-offset der Panels oder legt diesen fest.")]
		public int YOffset
		{
			set
			{
				yOffset = value;
				RefreshControls();
			}
			get
			{
				return yOffset;
			}
		}

		/// <summary>
		/// The getter reads the panel's real visibility, which is false while the overlay is shown;
		/// this flag keeps the allowed state so HideNetmanageWindow and RefreshControls can use it.
		/// </summary>
		private bool tcpIpVisible = true;
		[Category("Verbindungsmöglichkeiten"), Browsable(true), DefaultValue(true), Description("Legt fest, ob die Auswahlschaltfläche der Verbindungsart über Ethernet angezeigt wird oder liefert diese zurück.")]
		public bool TcpIpVisible
		{
			// Order: flag, then panel, then reselect if the current kind just became unavailable,
			// then button enabling and layout.
			set
			{
				tcpIpVisible = value;
				panTCPIP.Visible = value;
				CheckAndSetPossibleCommunicationType();
				UpdatePanelButtons();
			}
			get
			{
				return panTCPIP.Visible;
			}
		}

		private bool comVisible = true;
		[Category("Verbindungsmöglichkeiten"), Browsable(true), DefaultValue(true), Description("Legt fest, ob die Auswahlschaltfläche der Verbindungsart über Com angezeigt wird oder liefert diese zurück.")]
		public bool ComVisible
		{
			set
			{
				comVisible = value;
				panCom.Visible = value;
				CheckAndSetPossibleCommunicationType();
				UpdatePanelButtons();
			}
			get
			{
				return panCom.Visible;
			}
		}

		private bool modemVisible = true;
		[Category("Verbindungsmöglichkeiten"), Browsable(true), DefaultValue(true), Description("Legt fest, ob die Auswahlschaltfläche der Verbindungsart über Modem angezeigt wird oder liefert diese zurück.")]
		public bool ModemVisible
		{
			set
			{
				modemVisible = value;
				panModem.Visible = value;
				CheckAndSetPossibleCommunicationType();
				UpdatePanelButtons();
			}
			get
			{
				return panModem.Visible;
			}
		}

		private bool gatewayVisible = true;
		[Category("Verbindungsmöglichkeiten"), Browsable(true), DefaultValue(true), Description("Legt fest, ob die Auswahlschaltfläche der Verbindungsart über GatewayDialog wählbar angezeigt wird oder liefert diese zurück.")]
		public bool GatewayVisible
		{
			set
			{
				gatewayVisible = value;
				panGateway.Visible = value;
				CheckAndSetPossibleCommunicationType();
				UpdatePanelButtons();
			}
			get
			{
				return panGateway.Visible;
			}
		}

		/// <summary>
		/// With only one allowed kind or none, all four toggle buttons are disabled because there
		/// is nothing to switch between; with two or more, all are enabled. Ends with a relayout.
		/// </summary>
		private void UpdatePanelButtons()
		{
			int count = 0;
			if( gatewayVisible )
			{
				count++;
			}
			if( modemVisible )
			{
				count++;
			}
			if( comVisible )
			{
				count++;
			}
			if( tcpIpVisible )
			{
				count++;
			}
			if( count > 1 )
			{
				blueToggleButtonCom.Enabled = true;
				blueToggleButtonGatewayDialog.Enabled = true;
				blueToggleButtonModem.Enabled = true;
				blueToggleButtonTcpIp.Enabled = true;
			}
			else
			{
				blueToggleButtonCom.Enabled = false;
				blueToggleButtonGatewayDialog.Enabled = false;
				blueToggleButtonModem.Enabled = false;
				blueToggleButtonTcpIp.Enabled = false;
			}
			RefreshControls();
		}

		/// <summary>
		/// Grows or shrinks the start button by the size difference between the old and new images;
		/// going from 64x64 to 96x80 adds 32 px width and 16 px height. The bracket widens by the
		/// same width, and RefreshControls then recenters everything.
		/// </summary>
		[Browsable(true), Category("Darstellung"), Description("Legt das Bild fest, welches im Start-Button angezeigt wird oder liefert dieses zurück.")]
		public Image StartButtonImage
		{
			set
			{
				Image oldImage = blueButtonStart.Image;
				blueButtonStart.Image = value;
				int diffdx = blueButtonStart.Image.Width - oldImage.Width;
				int diffdy = blueButtonStart.Image.Height - oldImage.Height;
				blueButtonStart.Width += diffdx;
				blueButtonStart.Height += diffdy;
				blueButtonStart.Top = this.Height / 2 - blueButtonStart.Height / 2;
				this.markControl.Width += diffdx;
				this.markControl.MarkTop = blueButtonStart.Top - this.markControl.Top - 8;
				this.markControl.MarkHeight = blueButtonStart.Height + 16;
				this.markControl.MarkWidth = blueButtonStart.Width + 16;
				this.RefreshControls();
			}
			get
			{
				return this.blueButtonStart.Image;
			}
		}
		[Browsable(true), Category("Darstellung"), Description("Legt den Text fest, welches im Start-Button angezeigt wird oder liefert diesen zurück.")]
		public string StartButtonText
		{
			set
			{
				this.blueButtonStart.Text = value;
			}
			get
			{
				return this.blueButtonStart.Text;
			}
		}

		[Browsable(true),Category("Darstellung"), Description("Legt fest ob der Button immer Blau erscheinen soll oder liefert diesen Status zurück.")]
		public bool StartButtonStayBlue
		{
			set
			{
				this.blueButtonStart.StayBlue = value;
			}
			get
			{
				return this.blueButtonStart.StayBlue;
			}
		}


		/// <summary>
		/// Also chooses which message box ShowNetmanageWindow uses.
		/// </summary>
		private bool evberenDesign = true;
	
		[Browsable(true), Category("Darstellung"), DefaultValue(true), Description("Legt fest, ob das Control Farben für das neue Design verwendet oder das normale Design oder liefert dieses zurück.")]
		public bool EvberenDesign
		{
			set
			{
				this.evberenDesign = value;
				SetEvberenDesign();
			}
			get
			{
				return this.evberenDesign;
			}
		}


		private Color selectedColor = Color.LightSteelBlue;
		[Browsable(true), Category("Darstellung"), Description("Setzt die Farbe für die Auswahl-Selektion oder liefert diese zurück.")]
		public Color SelectedColor
		{
			// Pushes the color to the overlay and the bracket, then reapplies it to the selected
			// panel.
			set
			{
				this.selectedColor = value;

				netManageControl1.BackColor = selectedColor;
				// Farben vom Markcontrol für Design ändern
				markControl.MarkColor = this.selectedColor;
				SetEvberenDesign();
			}
			get
			{
				return this.selectedColor;
			}
		}


		/// <summary>
		/// Sets normalColor to Transparent and reruns the current kind's Set method so the colors
		/// are repainted; with no kind selected, only normalColor changes.
		/// </summary>
		private void SetEvberenDesign()
		{
			normalColor = Color.Transparent;
			switch( communicationType )
			{
				case CommunicationType.TcpIp:
					SetTcpIpButtonActive();
					break;
				case CommunicationType.Com:
					SetComButtonActive();
					break;
				case CommunicationType.Modem:
					SetModemButtonActive();
					break;
				case CommunicationType.Gateway:
					SetGatewayButtonActive();
					break;
			}
		}


		/// <summary>
		/// Writes the kind string (none when nothing is selected), the ipaddress field and the port
		/// text. For the gateway kind it also writes the "dialogparameters" node of the parameter
		/// XML, then saves the file; LoadLastSettings reads the same keys.
		/// </summary>
		public void SaveLastSettings()
		{
			switch( this.communicationType )
			{
				case CommunicationType.TcpIp:
					Evberen.Utility.Settings.SettingsManager.UserFile.Set( GROUP, "CommunicationType", TCPIPTYPE );
					break;
				case CommunicationType.Modem:
					Evberen.Utility.Settings.SettingsManager.UserFile.Set( GROUP, "CommunicationType", MODEMTYPE );
					break;
				case CommunicationType.Com:
					Evberen.Utility.Settings.SettingsManager.UserFile.Set( GROUP, "CommunicationType", RS232TYPE );
					break;
				case CommunicationType.Gateway:
					Evberen.Utility.Settings.SettingsManager.UserFile.Set( GROUP, "CommunicationType", GATEWAYPARTYPE );
					break;
			}
			Evberen.Utility.Settings.SettingsManager.UserFile.Set( GROUP, "tcpiptarget", this.ipaddress );
			// Stores the item text such as "Com 3", which LoadLastSettings selects again by text.
			Evberen.Utility.Settings.SettingsManager.UserFile.Set( GROUP, "comtarget", (string) this.cbComPort.SelectedItem );
			if( ( dialogParameters != null ) && 
				( this.communicationType == CommunicationType.Gateway ) )
			{
				System.Xml.XmlDocument xmlDialogParameters = this.dialogParameters.GetXmlDialogParameters();
				if( xmlDialogParameters != null )
				{
					Evberen.Utility.Settings.SettingsManager.UserFile.SetNode( GROUP, "gatewaytarget", xmlDialogParameters.SelectSingleNode( "dialogparameters" ) );
				}
			}
			Evberen.Utility.Settings.SettingsManager.UserFile.Save();
		}


		/// <summary>
		/// Reads each key with a default and fills the IP box, whose TextChanged updates ipaddress,
		/// and the port list. It then reapplies the stored kind; unknown strings fall back to the
		/// first allowed kind.
		/// </summary>
		public void LoadLastSettings()
		{
			string comtype = Evberen.Utility.Settings.SettingsManager.UserFile.Get( GROUP, "CommunicationType", TCPIPTYPE);
			string tcpiptarget = Evberen.Utility.Settings.SettingsManager.UserFile.Get( GROUP, "tcpiptarget", Communication.DefaultIpAddress);
			string comportname = Evberen.Utility.Settings.SettingsManager.UserFile.Get( GROUP, "comtarget", "Com 1" );
			System.Xml.XmlNode gatewayParameters = Evberen.Utility.Settings.SettingsManager.UserFile.GetNode( GROUP, "gatewaytarget" );

			this.txtIPAddress.Text = tcpiptarget;
			this.cbComPort.SelectedItem = comportname;
			// Cleared first so the Set method below fully reapplies; if the stored kind's panel is
			// hidden, that call does nothing and the type stays None.
			this.communicationType = CommunicationType.None;

			switch( comtype )
			{
				case RS232TYPE:
					SetComButtonActive();
					break;
				case MODEMTYPE:
					SetModemButtonActive();
					break;
				case TCPIPTYPE:
					SetTcpIpButtonActive();
					break;
				case GATEWAYPARTYPE:
					SetGatewayButtonActive();
					// The stored gateway XML is restored only when both the node and the driver
					// exist; parse or apply errors are ignored and the instance name is read from
					// the driver either way.
					if( ( gatewayParameters != null ) && 
						( driver != null ) )
					{
						try
						{
							System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
							// With no resolver, LoadXml does not fetch external DTDs or entities.
							doc.XmlResolver = null;
							doc.LoadXml( gatewayParameters.OuterXml );
							if( dialogParameters != null )
							{
								dialogParameters.SetXmlDialogParameters( doc );
							}
						}
						catch( System.Exception)
						{
						}
						this.txtConnectionName.Text = driver.GetCommunicationParametersInstanceName();
					}
					break;
				default:
					if( TcpIpVisible )
					{
						SetTcpIpButtonActive();
					}
					else if( ComVisible )
					{
						SetComButtonActive();
					}
					else if( ModemVisible )
					{
						SetModemButtonActive();
					}
					else if ( GatewayVisible )
					{
						SetGatewayButtonActive();
					}
					break;
			}
		}

		private void netManageControl1_VisibleChanged(object sender, System.EventArgs e)
		{
			blueButtonStart.Enabled = !netManageControl1.Visible;
		}

		/// <summary>
		/// Copying the overlay's address into the IP box also updates ipaddress and raises
		/// IPAdressTextChanged; the overlay closes even when reading the address fails.
		/// </summary>
		private void OnApplyClicked( object sender, System.EventArgs e)
		{
			try
			{
				this.txtIPAddress.Text = this.netManageControl1.IPAddress;
			}
			catch( System.Exception ex )
			{
				ErrorLog.WriteError( ex, "SelectedControllerChanged" );
			}
			this.NetmanageWindowVisible = false;
		}

		/// <summary>
		/// Closes the overlay and leaves the IP address unchanged.
		/// </summary>
		private void OnCancelClicked( object sender, System.EventArgs e)
		{
			this.NetmanageWindowVisible = false;
		}

		private void btnSearchViaNetmanage_Click(object sender, System.EventArgs e)
		{
			this.NetmanageWindowVisible = true;
		}

		/// <summary>
		/// The setter stores the value and then runs the matching click handler. If that kind's
		/// panel is hidden, the field keeps the new value while buttons and colors stay as they
		/// were; None only sets the field.
		/// </summary>
		public CommunicationType CommunicationType
		{
			get
			{
				return this.communicationType;
			}
			set
			{
				communicationType = value;

				switch( communicationType )
				{
					case CommunicationType.TcpIp:
						blueToggleButtonTcpIp_Click( this, EventArgs.Empty );
						break;
					case CommunicationType.Com:
						blueToggleButtonCom_Click( this, EventArgs.Empty );
						break;
					case CommunicationType.Modem:
						blueToggleButtonModem_Click( this, EventArgs.Empty );
						break;
					case CommunicationType.Gateway:
						blueToggleButtonGatewayDialog_Click( this, EventArgs.Empty );
						break;
				}
			}
		}

		/// <summary>
		/// A non-null driver replaces DialogParameters with its own; null leaves the previous
		/// DialogParameters in place.
		/// </summary>
		[CLSCompliant(false)]
		public IComDriver Driver
		{
			get
			{
				return this.driver;
			}
			set
			{
				this.driver = value;
				if ( this.driver != null )
				{
					this.DialogParameters = this.driver.GetDialogParameters();
				}
			}
		}

		public string IPAddress
		{
			get
			{
				return this.ipaddress;
			}
			set
			{
				this.ipaddress = value;
				this.txtIPAddress.Text = value;
			}
		}

		/// <summary>
		/// Maps list position to port number: index 0 ("Com 1") gives 1, and setting ComPort 4
		/// selects index 3. With no selection, the index -1 gives (ComPort)0.
		/// </summary>
		public ComPort ComPort
		{
			get
			{
				return (ComPort)( this.cbComPort.SelectedIndex + 1 );
			}
			set
			{
				this.cbComPort.SelectedIndex = (int)value - 1;
			}
		}

		/// <summary>
		/// The getter returns the parameter XML as text, or null in design mode or without
		/// dialogParameters. The setter ignores null, empty input or a missing driver, parses with
		/// external resolution off, applies the XML and shows the new instance name; malformed XML
		/// makes LoadXml throw.
		/// </summary>
		public string CommunicationParameter
		{
			get
			{
				if( this.DesignMode || ( dialogParameters == null ) )
				{
					return null;
				}
				return this.dialogParameters.GetXmlDialogParameters().OuterXml;
			}
			set
			{
				if( ( value == null ) 
					|| ( value == "" )
					|| ( driver == null ) )
				{
					return;
				}
				System.Xml.XmlDocument xmlDom = new System.Xml.XmlDocument();
				xmlDom.XmlResolver = null;
				xmlDom.LoadXml( value );
				
				if ( this.dialogParameters != null )
				{
					this.dialogParameters.SetXmlDialogParameters( xmlDom );
					this.txtConnectionName.Text = this.CommunicationInstanceName;
				}
			}
		}

		/// <summary>
		/// Empty string while no driver is set.
		/// </summary>
		public string CommunicationInstanceName
		{
			get
			{
				if( driver == null )
				{
					return "";
				}
				return driver.GetCommunicationParametersInstanceName();
			}
		}

		#region MouseEvents

		/// <summary>
		/// Each button's MouseEnter sends its own localized tooltip by resource key, and every
		/// MouseLeave sends "tooltip_default".
		/// </summary>
		private void blueToggleButtonCom_MouseEnter( object sender, System.EventArgs e )
		{
			SetToolTopText( MultiLanguageManager.Instance.GetResourceString( this, "tooltip_com" ) );
		}
		private void blueToggleButtonCom_MouseLeave( object sender, System.EventArgs e )
		{
			DefaultToolTipText();
		}

		private void blueToggleButtonTcpIp_MouseEnter( object sender, System.EventArgs e )
		{
			SetToolTopText( MultiLanguageManager.Instance.GetResourceString( this, "tooltip_tcpip" ) );
		}
		private void blueToggleButtonTcpIp_MouseLeave( object sender, System.EventArgs e )
		{
			DefaultToolTipText();
		}

		private void blueToggleButtonModem_MouseEnter( object sender, System.EventArgs e )
		{
			SetToolTopText( MultiLanguageManager.Instance.GetResourceString( this, "tooltip_modem" ) );
		}
		private void blueToggleButtonModem_MouseLeave( object sender, System.EventArgs e )
		{
			DefaultToolTipText();
		}
		private void blueButtonStart_MouseEnter( object sender, System.EventArgs e )
		{
			SetToolTopText( MultiLanguageManager.Instance.GetResourceString( this, "tooltip_start" ) );
		}
		private void blueButtonStart_MouseLeave( object sender, System.EventArgs e )
		{
			DefaultToolTipText();
		}
		private void blueToggleButtonGatewaydialog_MouseEnter( object sender, System.EventArgs e )
		{
			SetToolTopText( MultiLanguageManager.Instance.GetResourceString( this, "tooltip_gatewaydialog" ) );
		}
		private void blueToggleButtonGatewaydialog_MouseLeave( object sender, System.EventArgs e )
		{
			DefaultToolTipText();
		}
		private void DefaultToolTipText()
		{
			SetToolTopText( MultiLanguageManager.Instance.GetResourceString( this, "tooltip_default" ) );
		}

		/// <summary>
		/// Does nothing when no handler is attached to ToolTopChanged.
		/// </summary>
		private void SetToolTopText( string text )
		{
			if( ToolTopChanged != null )
			{
				this.ToolTopChanged( this, text );
			}
		}

		#endregion MouseEvents

		/// <summary>
		/// A failure while loading settings is only logged, so the control still appears with its
		/// constructor defaults.
		/// </summary>
		private void PLCConnectControl_Load(object sender, System.EventArgs e)
		{
			try
			{
				LoadLastSettings();
			}
			catch( Exception ex )
			{
				ErrorLog.WriteError( ex );
			}
		}

		/// <summary>
		/// Passes the edited address to dialogParameters once focus leaves the box; errors are
		/// logged.
		/// </summary>
		private void txtIPAddress_Leave(object sender, System.EventArgs e)
		{
			try
			{
				if( dialogParameters != null )
				{
					this.dialogParameters.SetTcpIpConnection( this.IPAddress, this.ApplicationName );
				}
			}
			catch( Exception ex )
			{
				ErrorLog.WriteError( ex, "txtIPAddress_Leave" );
			}
		}

		/// <summary>
		/// Passes the selected port to dialogParameters once focus leaves the list; errors are
		/// logged.
		/// </summary>
		private void cbComPort_Leave(object sender, System.EventArgs e)
		{
			try
			{
				if( dialogParameters != null )
				{
					dialogParameters.SetSerialConnection( this.ComPort, this.ApplicationName );
				}
			}
			catch( Exception ex )
			{
				ErrorLog.WriteError( ex, "txtIPAddress_Leave" );
			}
		}

		#region Overrides

		private void PLCConnectControl_Resize(object sender, System.EventArgs e)
		{
			RefreshControls();
		}

		#endregion Overrides

		#region IConnectStartable Member

		/// <summary>
		/// Creates a driver through the factory on each call instead of using the Driver property.
		/// TCP/IP connects to the ipaddress field, Com to the mapped port, Modem to
		/// Communication.ModemIpAddress, and Gateway calls the overload without arguments. It
		/// returns false when the factory returns null or no kind is selected.
		/// </summary>
		public bool ConnectStart()
		{
			IComDriver driver = ComFactory.Instance.Create( "pdali" );
			if( driver == null )
			{
				return false;
			}

			switch( this.communicationType )
			{
				case CommunicationType.TcpIp:
					return driver.ConnectStart( this.ipaddress );

				case CommunicationType.Com:
					return driver.ConnectStart( (ComPort)this.ComPort );

				case CommunicationType.Modem:
					return driver.ConnectStart( Communication.ModemIpAddress );

				case CommunicationType.Gateway:
					return driver.ConnectStart();
				default:
					return false;
			}
		}

		#endregion IConnectStartable Member

		#endregion Framework
	}
}
