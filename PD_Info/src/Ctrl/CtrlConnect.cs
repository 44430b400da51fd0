/*
 * Shows a page where the user picks how to reach a controller (serial port, modem, TCP/IP or
 * gateway parameters). It starts the connection through the Manager singleton and shows a waiting
 * panel until the Manager's ConnectFinished event reports the outcome. Host page events drive it:
 * "connect" reloads the stored connection into the embedded PLCConnectControl, "autoreconnect"
 * reconnects at once, and "connect_commandline" writes command-line choices into user settings
 * before connecting. The connecting and hideOK flags, shared by Connect, OnConnectFinished,
 * HidePageEvent and ApproveHide, decide whether the page may be left. The last connection is kept
 * as a small XML node with type and target, which RefreshData and PreparePrint read back.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using Evberen.Controls;
using Evberen.Com;
using Evberen.Utility;
using Evberen.Utility.MultiLanguage;
using Evberen.Utility.Design.Designable;
using Evberen.Utility.Render;
using Evberen.Utility.Events;
using Evberen.Utility.Help;
using Evberen.Utility.Printing;

using PDInfoManager;
using PDInfoGUIServices.Communication;
using EvberenControls = Evberen.Controls;

using Evberen.Controls.PLCConnect;
using Evberen.Controls.Forms;
using System.Net;
using Evberen.Utility.Settings;
using PD_Info.Commandline;
using Evberen.Utility.Logger;





namespace PD_Info.Ctrl
{
	/// <summary>
	/// A user control made of a left info panel plus two same-sized right panels, the selection
	/// dialog and the connecting animation, only one of which is shown at a time.
	/// </summary>
	public class CtrlConnect : System.Windows.Forms.UserControl, IMultiLanguageRoot, IEventPage, IPrintPage, IHelpProvider
	{

        /// <summary>
        /// These literal type values are written into the connection XML and user settings, and
        /// RefreshData and PreparePrint switch on the same strings, so changing one means changing
        /// both places.
        /// </summary>
        public const string RS232TYPE = "rs232";
        public const string MODEMTYPE = "modem";
        public const string TCPIPTYPE = "tcpip";
        public const string GATEWAYPARTYPE = "gatewayparameter";
        /// <summary>
        /// Component key under which every connection setting in the user settings file is stored.
        /// </summary>
        public const string SETTINGS_COMPONENT = "PLCConnect";

        private System.Windows.Forms.Panel pnlDialog;		
		private System.Windows.Forms.Panel pnlConnecting;
        /// <summary>
        /// Copied from the embedded control just before each Connect call; OnConnectFinished uses
        /// it to pick the error text, so it describes the last attempt, not the current selection.
        /// </summary>
        private CommunicationType comType;
        private Panel panel1;
        private Label lblToolTipInfo;
        private PictureBox pictureBox2;
        private PictureBox pictureBox3;
        private Label lblConnectMessage;
        private PLCConnectControl plcConnectControl1;
        private PictureBox picAnnimation;
		private System.ComponentModel.Container components = null;

		public CtrlConnect()
		{
			InitializeComponent();
			normalColor = Color.Transparent;
			Load += new EventHandler(CtrlConnect_Load);

            DefaultToolTipText();

            // The designer code sets this to false; setting it here, after InitializeComponent,
            // makes true the value that takes effect.
            plcConnectControl1.StartButtonStayBlue = true;

            plcConnectControl1.NetmanageWindowVisible = false;
            plcConnectControl1.StartClick += new EventHandler(plcConnectControl1_StartClick);
		}

		void CtrlConnect_Load(object sender, System.EventArgs e)
		{
			try
			{
				
				
				// The ConnectFinished handler is attached here rather than in the constructor; any
				// exception from the subscription or from reloading the last settings is only
				// logged, so the page still loads.
				Manager.Instance.ConnectFinished += new Manager.ConnectResultHandler(OnConnectFinished);
			
				//Read last status
				
				LoadLastSettings();
			}
			catch (Exception ex)
			{
                ErrorLog.WriteError(ex);
			}
		}




		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CtrlConnect));
            this.pnlDialog = new System.Windows.Forms.Panel();
            this.plcConnectControl1 = new Evberen.Controls.PLCConnect.PLCConnectControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblToolTipInfo = new System.Windows.Forms.Label();
            this.pnlConnecting = new System.Windows.Forms.Panel();
            this.picAnnimation = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lblConnectMessage = new System.Windows.Forms.Label();
            this.pnlDialog.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlConnecting.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlDialog
            // 
            this.pnlDialog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDialog.Controls.Add(this.plcConnectControl1);
            this.pnlDialog.Location = new System.Drawing.Point(168, 0);
            this.pnlDialog.Name = "pnlDialog";
            this.pnlDialog.Size = new System.Drawing.Size(600, 392);
            this.pnlDialog.TabIndex = 14;
            this.pnlDialog.Visible = false;
            // 
            // plcConnectControl1
            // 
            this.plcConnectControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.plcConnectControl1.ApplicationName = null;
            this.plcConnectControl1.AutoArrangeCommunicationPanels = false;
            this.plcConnectControl1.BackColor = System.Drawing.Color.White;
            this.plcConnectControl1.CommunicationParameter = null;
            this.plcConnectControl1.CommunicationType = Evberen.Controls.PLCConnect.CommunicationType.TcpIp;
            this.plcConnectControl1.ComPort = Evberen.Com.ComPort.ComPort1;
            this.plcConnectControl1.IPAddress = "203.0.113.101";
            this.plcConnectControl1.Location = new System.Drawing.Point(0, 0);
            this.plcConnectControl1.Name = "plcConnectControl1";
            this.plcConnectControl1.NetmanageShowToolTips = true;
            this.plcConnectControl1.NetmanageToolTipIsDelayed = true;
            this.plcConnectControl1.NetmanageWindowVisible = false;
            this.plcConnectControl1.SelectedColor = System.Drawing.Color.LightSteelBlue;
            this.plcConnectControl1.Size = new System.Drawing.Size(600, 392);
            this.plcConnectControl1.StartButtonImage = ((System.Drawing.Image)(resources.GetObject("plcConnectControl1.StartButtonImage")));
            this.plcConnectControl1.StartButtonStayBlue = false;
            this.plcConnectControl1.StartButtonText = "Connect to ...";
            this.plcConnectControl1.TabIndex = 33;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(235)))), ((int)(((byte)(235)))));
            this.panel1.Controls.Add(this.lblToolTipInfo);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(168, 392);
            this.panel1.TabIndex = 31;
            // 
            // lblToolTipInfo
            // 
            this.lblToolTipInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblToolTipInfo.Location = new System.Drawing.Point(8, 8);
            this.lblToolTipInfo.Name = "lblToolTipInfo";
            this.lblToolTipInfo.Size = new System.Drawing.Size(152, 376);
            this.lblToolTipInfo.TabIndex = 16;
            this.lblToolTipInfo.Text = "Info";
            // 
            // pnlConnecting
            // 
            this.pnlConnecting.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlConnecting.Controls.Add(this.picAnnimation);
            this.pnlConnecting.Controls.Add(this.pictureBox3);
            this.pnlConnecting.Controls.Add(this.pictureBox2);
            this.pnlConnecting.Controls.Add(this.lblConnectMessage);
            this.pnlConnecting.Location = new System.Drawing.Point(168, 0);
            this.pnlConnecting.Name = "pnlConnecting";
            this.pnlConnecting.Size = new System.Drawing.Size(600, 392);
            this.pnlConnecting.TabIndex = 15;
            this.pnlConnecting.Visible = false;
            // 
            // picAnnimation
            // 
            this.picAnnimation.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.picAnnimation.Image = ((System.Drawing.Image)(resources.GetObject("picAnnimation.Image")));
            this.picAnnimation.Location = new System.Drawing.Point(237, 186);
            this.picAnnimation.Name = "picAnnimation";
            this.picAnnimation.Size = new System.Drawing.Size(162, 14);
            this.picAnnimation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picAnnimation.TabIndex = 8;
            this.picAnnimation.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(401, 141);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(104, 112);
            this.pictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox3.TabIndex = 2;
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(112, 136);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(136, 120);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 1;
            this.pictureBox2.TabStop = false;
            // 
            // lblConnectMessage
            // 
            this.lblConnectMessage.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblConnectMessage.Location = new System.Drawing.Point(132, 104);
            this.lblConnectMessage.Name = "lblConnectMessage";
            this.lblConnectMessage.Size = new System.Drawing.Size(336, 16);
            this.lblConnectMessage.TabIndex = 0;
            this.lblConnectMessage.Text = "Try to connect to controller ...";
            this.lblConnectMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CtrlConnect
            // 
            this.AutoScroll = true;
            this.Controls.Add(this.pnlConnecting);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pnlDialog);
            this.Name = "CtrlConnect";
            this.Size = new System.Drawing.Size(768, 392);
            this.pnlDialog.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.pnlConnecting.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        #region Interface IEventPage
        /// <summary>
        /// Each action string is tested separately with CompareTo against the cast value; a missing
        /// "action" key does nothing, and a non-string value would throw an InvalidCastException
        /// out of this method.
        /// </summary>
        public void ShowPageEvent(Hashtable parameters,bool isTop)
		{
            if (parameters["action"] != null)
            {
                if (((string)parameters["action"]).CompareTo("connect") == 0)
                {
                    RefreshData();
                    // Clearing hideOK means the next ApproveHide call cancels the connect step
                    // instead of letting the page go.
                    hideOK = false;
                    DisplayConnecting(false);
                }
                if (((string)parameters["action"]).CompareTo("fatalcomerror") == 0)
                {
                    DisplayConnecting(false);
                    connecting = false;
                }
                if (((string)parameters["action"]).CompareTo("autoreconnect") == 0)
                {
                    // This flag makes a failed reconnect in OnConnectFinished also report
                    // AutoReconnectNotSuccessfull.
                    bIsAutoReconnect = true;
                    hideOK = false;
                    connecting = true;

                    // comType is not refreshed on this path, so a failure message is chosen from
                    // the type of the previous attempt.
                    PDInfoManager.Manager.Instance.ReConnect();
                    DisplayConnecting(true);
                }

                if (((string)parameters["action"]).CompareTo("connect_commandline") == 0)
                {
                    RefreshData();
                    hideOK = false;
                    DisplayConnecting(false);

                    try
                    {
                        if (CommandLine.Instance.HasCommand("connect"))
                        {
                            Command con = CommandLine.Instance.GetCommand("connect");
                            string gatemanstream = null;
                            
                            // Only the first matching subcommand is used, checked in the order ip,
                            // com, modem, gateway; with none of them, the stored settings are
                            // reused unchanged.
                            if (con.HasSubCommand("ip"))
                            {
                                Command ip = con.GetSubCommand("ip");
                                string tcpip = (string)ip.Parameters["ip"];
                                
                                SettingsManager.UserFile.Set(SETTINGS_COMPONENT, "CommunicationType", TCPIPTYPE);
                                SettingsManager.UserFile.Set(SETTINGS_COMPONENT, "tcpiptarget", tcpip);
                            }
                            else if (con.HasSubCommand("com"))
                            {
                                Command com = con.GetSubCommand("com");
                                string comno = (string)com.Parameters["com"];
                                
                                SettingsManager.UserFile.Set(SETTINGS_COMPONENT, "CommunicationType", "com");
                                // Only the value "2" selects "Com 2"; "1", "3" or anything else
                                // stores "Com 1". A missing parameter makes comno null and the
                                // CompareTo call throws, which the catch below logs.
                                SettingsManager.UserFile.Set(SETTINGS_COMPONENT, "comtarget", comno.CompareTo("2") == 0 ? "Com 2" : "Com 1");
                            }
                            else if (con.HasSubCommand(MODEMTYPE))
                            {
                                SettingsManager.UserFile.Set(SETTINGS_COMPONENT, "CommunicationType", MODEMTYPE);
                            }
                            else if (con.HasSubCommand("gateway"))
                            {
                                Command gate = con.GetSubCommand("gateway");
                                gatemanstream = (string)gate.Parameters["base64"];
                                
                                SettingsManager.UserFile.Set(SETTINGS_COMPONENT, "CommunicationType", GATEWAYPARTYPE);
                                SettingsManager.UserFile.Set(SETTINGS_COMPONENT, "gatewaytarget", gatemanstream);
                            }

                            // Writing the settings first and then reloading them pushes the
                            // command-line choice into the embedded control, which the next line
                            // reads back as the connection type.
                            LoadLastSettings();
                            // The given gateway parameters go in after LoadLastSettings: its focus
                            // change writes the stored IP address into the same parameters.
                            if (gatemanstream != null)
                                PDInfoManager.Manager.Instance.SetComParFromBase64(gatemanstream);
                            // Must come before Connect, because Connect switches on comType to
                            // choose the transport.
                            comType = plcConnectControl1.CommunicationType;
                            Connect();
                        }
                    }
                    catch (Exception e)
                    {
                        ErrorLog.WriteError(e);
                    }
                }
            }
		}
		/// <summary>
		/// Leaving the page while an attempt is still running disconnects it; the connecting flag
		/// is left for OnConnectFinished to clear.
		/// </summary>
		public void HidePageEvent()
		{
            if (connecting)
            {
                System.Diagnostics.Debug.WriteLine("Fehler beim Verlassen des CtrlConnect: Verbindung wurde noch aufgebaut => Verbindung getrennt");
                PDInfoManager.Manager.Instance.Disconnect();
            }	

		}

        public string Pagename
        {
            get { return pagename; }
        }

        #region Daten

        private string pagename = "connect";
        /// <summary>
        /// True from Connect or an auto-reconnect until OnConnectFinished or a "fatalcomerror"
        /// action; while true, ApproveHide refuses to leave.
        /// </summary>
        private bool connecting = false;
        /// <summary>
        /// Set to false when the page is shown for connecting and to true on success or after one
        /// cancelled leave request.
        /// </summary>
        private bool hideOK = false;
        private bool bIsAutoReconnect = false;
        #endregion
        #endregion


                

        #region Methods

        /// <summary>
        /// The type is pasted into the markup, so only the fixed type constants belong there, while
        /// the target goes in through InnerText and is escaped; a load or lookup failure is logged
        /// and the stored connection is left untouched.
        /// </summary>
        void SetConDataInXML(string type, string target)
        {
            try
            {
                XmlDocument conDoc = new XmlDocument();
                conDoc.LoadXml("<connection><type>" + type + "</type><target></target></connection>");
                conDoc.SelectSingleNode("connection/target").InnerText = target;
                PDInfoManager.Manager.Instance.Data.SetConnection(conDoc.DocumentElement);
            }
            catch (Exception e)
            {
                ErrorLog.WriteError(e);
            }
        }

        /// <summary>
        /// Builds a log line from the localized start text plus the transport details, marks the
        /// page as connecting, switches to the waiting panel, starts the Manager for the chosen
        /// transport and then records type and target in the connection data.
        /// </summary>
        void Connect()
        {
            string s = MultiLanguageManager.Instance.GetResourceString(this, "comlog_connectstart") + "\n";
            connecting = true;

               switch (comType)
                {
                    case EvberenControls.PLCConnect.CommunicationType.Modem:
                        // The modem path passes a fixed address to ConnectStart and records an
                        // empty target.
                        s += "Modem " + "203.0.113.100";
                        DisplayConnecting(true);
                        Manager.Instance.ConnectStart("203.0.113.100");
                        SetConDataInXML(MODEMTYPE, "");
                        break;

                    case EvberenControls.PLCConnect.CommunicationType.Com:
                        s += "RS232 Com" + plcConnectControl1.ComPort.ToString();
                        DisplayConnecting(true);
                        // For a serial connection the enum value itself is passed to ConnectStart,
                        // and its ToString text becomes the stored target that RefreshData parses
                        // back.
                        Manager.Instance.ConnectStart(plcConnectControl1.ComPort);
                        SetConDataInXML(RS232TYPE, plcConnectControl1.ComPort.ToString());
                        break;

                    case EvberenControls.PLCConnect.CommunicationType.TcpIp:
                        s += "TCP/IP " + plcConnectControl1.IPAddress;
                        DisplayConnecting(true);
                        Manager.Instance.ConnectStart(plcConnectControl1.IPAddress);
                        SetConDataInXML(TCPIPTYPE, plcConnectControl1.IPAddress);
                        break;

                    case EvberenControls.PLCConnect.CommunicationType.Gateway:
                        s += "GatewayDialog " + Manager.Instance.GetComParInstanceName();
                        DisplayConnecting(true);
                        // The parameterless start relies on communication parameters already held
                        // by the Manager, such as those set through SetComParFromBase64.
                        Manager.Instance.ConnectStart();
                        SetConDataInXML(GATEWAYPARTYPE, plcConnectControl1.CommunicationParameter);
                        break;
                }


            // The false flag marks an ordinary entry; OnConnectFinished passes true for failure
            // messages.
            PDInfoManager.Manager.Instance.Data.AddConnectionLogEntry(s,false);

		}

		private void frameButtonCollectData_Click(object sender, System.EventArgs e)
		{
			Connect();
		}
	
		/// <summary>
		/// Both panels sit at the same location and size, so besides toggling visibility and input,
		/// the shown one is brought to the front.
		/// </summary>
		private void DisplayConnecting(bool display)
		{
			pnlConnecting.Enabled = display;
			pnlConnecting.Visible = display;
			pnlDialog.Enabled = !display;
			pnlDialog.Visible = !display;
			if (display)
				pnlConnecting.BringToFront();
			else 
				pnlDialog.BringToFront();
		}


		/// <summary>
		/// Clears connecting first so that ApproveHide no longer blocks, whatever the outcome.
		/// </summary>
		private void OnConnectFinished(bool success,ConnectErrors error)
		{
			connecting = false;
			if (success)
			{				
				// With hideOK set, the next ApproveHide call returns true and the page can be
				// left.
				hideOK = true;
				SaveLastSettings();
				GUIComManager.Instance.Connected();
			}
			else
			{
				string msgID = "";
				switch (error)
				{
					// Both errors share a transport-specific text; for example a noDetails failure
					// while comType is TcpIp yields the "ConnectErr_TcpIP" string.
					case ConnectErrors.cantOpenChannel:				
					case ConnectErrors.noDetails:
						switch (comType)
						{
							case EvberenControls.PLCConnect.CommunicationType.TcpIp:
								msgID = MultiLanguageManager.Instance.GetResourceString(this,"ConnectErr_TcpIP");
								break;
							case EvberenControls.PLCConnect.CommunicationType.Com:
								msgID = MultiLanguageManager.Instance.GetResourceString(this,"ConnectErr_RS232");
								break;
							case EvberenControls.PLCConnect.CommunicationType.Modem:
								msgID = MultiLanguageManager.Instance.GetResourceString(this,"ConnectErr_Modem");
								break;
							case EvberenControls.PLCConnect.CommunicationType.Gateway:
								msgID = MultiLanguageManager.Instance.GetResourceString(this,"ConnectErr_GatewayPar");
								break;
						}
						break;
					case ConnectErrors.cantReach3SGateway:		
						msgID = MultiLanguageManager.Instance.GetResourceString(this,"ConnectErr_cantReach3SGateway");
						break;
					// Any other error value falls back to the internal-error text.
					default:
						msgID = MultiLanguageManager.Instance.GetResourceString(this,"ConnectErr_internalError");
                        break;
				}

				PDInfoManager.Manager.Instance.Data.AddConnectionLogEntry(msgID, true);

				ErrorLog.WriteError(new Exception("Fehler beim Verbinden: " + error.ToString()));


				// After the message the selection dialog is shown again so the user can retry.
				EvberenMessageBox.Show(this, msgID, MultiLanguageManager.Instance.GetResourceString(this,"ConnectErr_caption"));
				DisplayConnecting(false);
                // The flag is reset so that a later manual failure does not report a failed
                // auto-reconnect.
                if (bIsAutoReconnect)
                {
                    bIsAutoReconnect = false;
                    GUIComManager.Instance.AutoReconnectNotSuccessfull();
                }
			}
		}

        void SaveLastSettings()
        {
            plcConnectControl1.SaveLastSettings();
        }

        void LoadLastSettings()
        {
            plcConnectControl1.LoadLastSettings();
        }

        /// <summary>
        /// Fills the embedded control from the stored connection node; with no node nothing
        /// changes, and any exception, such as a missing child or an unparsable port name, is
        /// swallowed, leaving the control partly updated.
        /// </summary>
        public void RefreshData()
        {
            try
            {
                XmlNode conNode = PDInfoManager.Manager.Instance.Data.GetConnection();
                if (conNode == null)
                    return;
                string target = conNode.SelectSingleNode("target").InnerText;
                XmlNode gatewaydata = conNode.SelectSingleNode("gatewaydata");
                switch (conNode.SelectSingleNode("type").InnerText)
                {
                    case ("rs232"):
                        // Parsing ignores case, so a target written by Connect as
                        // ComPort.ToString(), for example "ComPort1", maps back to the same enum
                        // value.
                        plcConnectControl1.ComPort = (ComPort)Enum.Parse(typeof(ComPort),target,true);
                        plcConnectControl1.CommunicationType = EvberenControls.PLCConnect.CommunicationType.Com;
                        break;
                    case ("modem"):
                        plcConnectControl1.CommunicationType = EvberenControls.PLCConnect.CommunicationType.Modem;
                        break;
                    case ("tcpip"):
                        plcConnectControl1.IPAddress = target;
                        plcConnectControl1.CommunicationType = EvberenControls.PLCConnect.CommunicationType.TcpIp;
                        break;
                    case ("gatewayparameter"):
                        // Gateway parameters come from a "gatewaydata" child rather than from the
                        // target, and become an empty string when that child is absent.
                        plcConnectControl1.CommunicationParameter = gatewaydata != null ? gatewaydata.InnerText : "";
                        plcConnectControl1.CommunicationType = EvberenControls.PLCConnect.CommunicationType.Gateway;
                        break;
                }
            }
            catch (Exception)
            { }
        }

		public void ParamPageEvent(Hashtable parameters)
		{		
					
		}
		/// <summary>
		/// With no attempt running and hideOK false, the first call sets hideOK, tells the GUI
		/// communication manager the connect was cancelled and refuses; a second call then returns
		/// true.
		/// </summary>
		public bool ApproveHide()
		{
			if (connecting)
				return false;
                else if (!hideOK)
                {
                    hideOK = true;
                    PDInfoGUIServices.Communication.GUIComManager.Instance.ConnectCanceled();
                    return false;
                }
			else 
				return true;

		}
				
		#endregion

		#region IDataConsumer Members

       

		/// <summary>
		/// Names the single data path this page reads, the stored connection.
		/// </summary>
		public System.Collections.ArrayList GetDataIds()
		{
			ArrayList ret = new ArrayList();			
			ret.Add("pdinfo/data/connection");
			return ret;
		}

		/// <summary>
		/// Left empty, so changes to the connection data do not refresh the page by themselves.
		/// </summary>
		public void DataChanged()
		{
			
		}

		#endregion

		#region Interface IPrintPage Members

		/// <summary>
		/// Builds a one-column HTML table describing the stored connection; when there is none, the
		/// null node throws, the error is logged and the result is an empty table, still returning
		/// true.
		/// </summary>
		public bool PreparePrint(Evberen.Utility.Printing.PrintInfo info)
		{
			info.Title = PrintPageName;
			info.HTML = "<table>";
			try
			{
				XmlNode conNode = PDInfoManager.Manager.Instance.Data.GetConnection();
				string target = conNode.SelectSingleNode("target").InnerText;
				switch (conNode.SelectSingleNode("type").InnerText)
				{
					case ("rs232"):
						// A target equal to "2" prints Com2; any other serial target prints Com1.
						if (target.CompareTo("2") == 0)
							info.HTML += "<tr><td>Com2</td></tr>";
						else
							info.HTML += "<tr><td>Com1</td></tr>";
						break;
					case ("modem"):
						info.HTML += "<tr><td>Modem</td></tr>";
						break;
					case ("tcpip"):
						// The TCP/IP target is inserted as stored, while the gateway instance name
						// below is first converted for XML.
						info.HTML = info.HTML + "<tr><td>TCP/IP: " + target + "</td></tr>";
						break;
					case ("gatewayparameter"):
						info.HTML = info.HTML + "<tr><td>Gateway Dialog: " + Evberen.Utility.Misc.XmlHelper.ConvertText2Xml(PDInfoManager.Manager.Instance.GetComParInstanceName()) + "</td></tr>";
						break;
				}

			}
			catch (Exception ex){
                ErrorLog.WriteError(ex);}
			
			
			info.HTML += "</table>";	
			return true;
		}

		public string PrintPageName
		{
			get { return MultiLanguageManager.Instance.GetResourceString(this, "displayname"); }
		}
		
		/// <summary>
		/// Marks this page as a header page with rank 1 among the print pages.
		/// </summary>
		public bool IsHeaderPage
		{
			get { return true; }
		}

		public int PrintRank
		{
			get { return 1; }
		}
	
		#endregion

		#region Tooltip-Stuff

		/// <summary>
		/// Each MouseEnter handler in this region puts a localized hint into the side label, and
		/// the matching MouseLeave restores the default hint.
		/// </summary>
		private void frameToggleButtonRS232Com2_MouseEnter(object sender, System.EventArgs e)
		{
			lblToolTipInfo.Text = MultiLanguageManager.Instance.GetResourceString(this, "tooltip_com2");
		}

		private void frameToggleButtonRS232Com2_MouseLeave(object sender, System.EventArgs e)
		{
			DefaultToolTipText();
		}

		private void frameToggleButtonRS232Com1_MouseEnter(object sender, System.EventArgs e)
		{
			lblToolTipInfo.Text = MultiLanguageManager.Instance.GetResourceString(this, "tooltip_com1");
		}

		private void frameToggleButtonRS232Com1_MouseLeave(object sender, System.EventArgs e)
		{
			DefaultToolTipText();
		}

		private void frameToggleButtonRS232_MouseEnter(object sender, System.EventArgs e)
		{
			lblToolTipInfo.Text = MultiLanguageManager.Instance.GetResourceString(this, "tooltip_rs232");
		}

		private void frameToggleButtonRS232_MouseLeave(object sender, System.EventArgs e)
		{
			DefaultToolTipText();
		}



		private void frameToggleButtonTcpIp_MouseEnter(object sender, System.EventArgs e)
		{
			lblToolTipInfo.Text = MultiLanguageManager.Instance.GetResourceString(this, "tooltip_tcpip");
		}

		private void frameToggleButtonTcpIp_MouseLeave(object sender, System.EventArgs e)
		{
			DefaultToolTipText();
		}

		private void frameToggleButtonModem_MouseEnter(object sender, System.EventArgs e)
		{
			lblToolTipInfo.Text = MultiLanguageManager.Instance.GetResourceString(this, "tooltip_modem");
		}

		private void frameToggleButtonModem_MouseLeave(object sender, System.EventArgs e)
		{
			DefaultToolTipText();
		}

		
		private void btnContinueCollectData_MouseEnter(object sender, System.EventArgs e)
		{
			lblToolTipInfo.Text = MultiLanguageManager.Instance.GetResourceString(this, "tooltip_collectdata");
		}

		private void btnContinueCollectData_MouseLeave(object sender, System.EventArgs e)
		{
			DefaultToolTipText();
		}

		private void frameToggleButtonGatewaydialog_MouseEnter(object sender, System.EventArgs e)
		{
			lblToolTipInfo.Text = MultiLanguageManager.Instance.GetResourceString(this, "tooltip_gatewaydialog");
		}

		private void frameToggleButtonGatewaydialog_MouseLeave(object sender, System.EventArgs e)
		{
			DefaultToolTipText();
		}

		private void frameButtonCollectData_MouseEnter(object sender, System.EventArgs e)
		{
			lblToolTipInfo.Text = MultiLanguageManager.Instance.GetResourceString(this, "tooltip_collectdata");
		}

		private void frameButtonCollectData_MouseLeave(object sender, System.EventArgs e)
		{
			DefaultToolTipText();
		}

		/// <summary>
		/// Uses the resource key exactly as spelled here; the resource file has to contain the same
		/// key.
		/// </summary>
		private void DefaultToolTipText()
		{
			lblToolTipInfo.Text = MultiLanguageManager.Instance.GetResourceString(this, "tooltip_detault");
		}

		#endregion

		/// <summary>
		/// Enter starts a connection through the same path as the collect button, which calls
		/// Connect without first copying the type from the embedded control.
		/// </summary>
		private void txtIPAddress_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
				frameButtonCollectData_Click(this,new System.EventArgs());
		}

        #region IHelpProvider Members

        public void HelpRequestedExt(object sender, HelpEventArgsExt helpEventArgsExt)
        {
            
        }

        #endregion


        /// <summary>
        /// Set to Transparent in the constructor; selectedColor keeps its fixed light grey.
        /// </summary>
        private Color normalColor;
        private Color selectedColor = Color.FromArgb(220, 220, 220);
        /// <summary>
        /// Reads the type from the embedded control before connecting, so the error texts in
        /// OnConnectFinished match this attempt.
        /// </summary>
        void plcConnectControl1_StartClick(object sender, EventArgs e)
        {
            comType = plcConnectControl1.CommunicationType;
            Connect();
        }

        private bool connectsuccess;
        private Evberen.Com.ConnectErrors connecterror;
        /// <summary>
        /// Stores the reported success flag and error code in the two fields above.
        /// </summary>
        void OnConnectStartFinished(object sender, bool success, Evberen.Com.ConnectErrors error)
        {
            connectsuccess = success;
            connecterror = error;
        }

       
    }
}
