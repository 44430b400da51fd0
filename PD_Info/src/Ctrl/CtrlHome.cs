/*
 * Home page of the diagnostics GUI. Six buttons on it start collecting data, open a file, view
 * data, send the data by mail, save it, or show user information. Page events arrive as Hashtables
 * in ParamPageEvent; their keys switch buttons on or off, mark a finished data refresh, or open a
 * file named on the command line. Loading, opening, saving and the save prompt share the fields
 * AreCurrentDataSaved, userInfoWasDisplayed and lastfilename, which decide whether the user is
 * asked to save and which file name is suggested. Data is loaded and saved through the Manager
 * singleton, and collecting data is handed to GUIComManager.
 */
namespace PD_Info.Ctrl
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Evberen.Utility.Events;
	using Evberen.Utility.Help;
	using PD_Info.eMail;
	using Evberen.Utility.MultiLanguage;
	using Evberen.Utility.Logger;
	using Evberen.Controls.Forms;
	using Evberen.Utility.Settings;
	using Evberen.Controls.Elements;
	using PD_Info.Commandline;
	using PDInfoGUIServices.OpenSave;
	using PDInfoManager;
	using PDInfoGUIServices.Communication;

	#region Class CtrlHome
	/// <summary>
	/// Startseite
	/// </summary>
	public class CtrlHome : System.Windows.Forms.UserControl, IMultiLanguageRoot, IEventPage, IHelpProvider
	{
		#region Fields

		/// <summary>
		/// Designer container; Dispose releases it when it is not null.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private BlueButton frameButtonLoad;
		public BlueButton frameButtonShow;
		private BlueButton frameButtonEMail;
		private BlueButton frameButtonSave;
		private BlueButton frameButtonOpen;
		private BlueButton frameButtonUserInfo;
		private SendMail			sendMail;
		private Panel panel1;
		private System.Windows.Forms.Label lblToolTipInfo;
		private System.Windows.Forms.Label lblLastRefresh;
		/// <summary>
		/// Set to "home" in the constructor; used as the page prefix of the parameter strings
		/// passed to GUIComManager in frameButtonLoad_Click.
		/// </summary>
		private string pagename;
		private ArrowControl arrowTopLeft;
		private ArrowControl arrowBottomRight;
		private ArrowControl arrowBottomLeft;
		private ArrowControl arrowTopRight;
		/// <summary>
		/// Empty means the current data has no file yet; otherwise SaveData suggests this path
		/// again.
		/// </summary>
		private string lastfilename;
		/// <summary>
		/// Holds the default DateTime(0) until the first refresh, which OnLanguageChanged treats as
		/// "never refreshed".
		/// </summary>
		private DateTime lastRefresh;
		/// <summary>
		/// While false, saving and mailing first show FrmUserInfo and go on only after it returns
		/// OK.
		/// </summary>
		public bool userInfoWasDisplayed;
		/// <summary>
		/// When false, loading or opening other data first asks through QuestionSaveYesNoCancel.
		/// </summary>
		public bool AreCurrentDataSaved;
		#endregion

		#region Methods
		public CtrlHome()
		{
			InitializeComponent();
			pagename = "home";
			sendMail = new SendMail();
			lastfilename = "";
			// Nothing is loaded yet, so there is nothing to save on close.
			AreCurrentDataSaved = true;
			// Runs after InitializeComponent because lblToolTipInfo must already exist.
			DefaultToolTipText();
			// Must follow InitializeComponent so that every child control is in Controls when its
			// Location is recorded.
			InitPositions();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}
		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Designer layout. Show, EMail, Save and UserInfo start disabled, and ChangeButtons(true)
		/// enables them once data is present; Load and Open start enabled.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CtrlHome));
			this.frameButtonShow = new Evberen.Controls.Elements.BlueButton();
			this.frameButtonEMail = new Evberen.Controls.Elements.BlueButton();
			this.frameButtonSave = new Evberen.Controls.Elements.BlueButton();
			this.frameButtonOpen = new Evberen.Controls.Elements.BlueButton();
			this.frameButtonUserInfo = new Evberen.Controls.Elements.BlueButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblLastRefresh = new System.Windows.Forms.Label();
			this.lblToolTipInfo = new System.Windows.Forms.Label();
			this.frameButtonLoad = new Evberen.Controls.Elements.BlueButton();
			this.arrowTopLeft = new Evberen.Controls.Elements.ArrowControl();
			this.arrowBottomRight = new Evberen.Controls.Elements.ArrowControl();
			this.arrowBottomLeft = new Evberen.Controls.Elements.ArrowControl();
			this.arrowTopRight = new Evberen.Controls.Elements.ArrowControl();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// frameButtonShow
			// 
			this.frameButtonShow.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.frameButtonShow.BackColor = System.Drawing.Color.Transparent;
			this.frameButtonShow.DrawGrayBorder = false;
			this.frameButtonShow.DrawImage = true;
			this.frameButtonShow.DrawText = true;
			this.frameButtonShow.Enabled = false;
			this.frameButtonShow.GrayBorderColor = System.Drawing.Color.FromArgb(((System.Byte)(150)), ((System.Byte)(150)), ((System.Byte)(150)));
			this.frameButtonShow.Image = ((System.Drawing.Image)(resources.GetObject("frameButtonShow.Image")));
			this.frameButtonShow.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.frameButtonShow.Location = new System.Drawing.Point(384, 120);
			this.frameButtonShow.Name = "frameButtonShow";
			this.frameButtonShow.Size = new System.Drawing.Size(168, 160);
			this.frameButtonShow.TabIndex = 4;
			this.frameButtonShow.Text = "View data";
			this.frameButtonShow.Click += new System.EventHandler(this.frameButtonShow_Click);
			this.frameButtonShow.MouseEnter += new System.EventHandler(this.frameButtonShow_MouseEnter);
			this.frameButtonShow.MouseLeave += new System.EventHandler(this.frameButtonShow_MouseLeave);
			// 
			// frameButtonEMail
			// 
			this.frameButtonEMail.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.frameButtonEMail.BackColor = System.Drawing.Color.Transparent;
			this.frameButtonEMail.DrawGrayBorder = false;
			this.frameButtonEMail.DrawImage = true;
			this.frameButtonEMail.DrawText = true;
			this.frameButtonEMail.Enabled = false;
			this.frameButtonEMail.GrayBorderColor = System.Drawing.Color.FromArgb(((System.Byte)(150)), ((System.Byte)(150)), ((System.Byte)(150)));
			this.frameButtonEMail.Image = ((System.Drawing.Image)(resources.GetObject("frameButtonEMail.Image")));
			this.frameButtonEMail.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.frameButtonEMail.Location = new System.Drawing.Point(608, 48);
			this.frameButtonEMail.Name = "frameButtonEMail";
			this.frameButtonEMail.Size = new System.Drawing.Size(120, 116);
			this.frameButtonEMail.TabIndex = 5;
			this.frameButtonEMail.Text = "Send ...";
			this.frameButtonEMail.Click += new System.EventHandler(this.frameButtonEMail_Click);
			this.frameButtonEMail.MouseEnter += new System.EventHandler(this.frameButtonEMail_MouseEnter);
			this.frameButtonEMail.MouseLeave += new System.EventHandler(this.frameButtonEMail_MouseLeave);
			// 
			// frameButtonSave
			// 
			this.frameButtonSave.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.frameButtonSave.BackColor = System.Drawing.Color.Transparent;
			this.frameButtonSave.DrawGrayBorder = false;
			this.frameButtonSave.DrawImage = true;
			this.frameButtonSave.DrawText = true;
			this.frameButtonSave.Enabled = false;
			this.frameButtonSave.GrayBorderColor = System.Drawing.Color.FromArgb(((System.Byte)(150)), ((System.Byte)(150)), ((System.Byte)(150)));
			this.frameButtonSave.Image = ((System.Drawing.Image)(resources.GetObject("frameButtonSave.Image")));
			this.frameButtonSave.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.frameButtonSave.Location = new System.Drawing.Point(608, 256);
			this.frameButtonSave.Name = "frameButtonSave";
			this.frameButtonSave.Size = new System.Drawing.Size(120, 116);
			this.frameButtonSave.TabIndex = 6;
			this.frameButtonSave.Text = "Save ...";
			this.frameButtonSave.Click += new System.EventHandler(this.frameButtonSave_Click);
			this.frameButtonSave.MouseEnter += new System.EventHandler(this.frameButtonSave_MouseEnter);
			this.frameButtonSave.MouseLeave += new System.EventHandler(this.frameButtonSave_MouseLeave);
			// 
			// frameButtonOpen
			// 
			this.frameButtonOpen.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.frameButtonOpen.BackColor = System.Drawing.Color.Transparent;
			this.frameButtonOpen.DrawGrayBorder = false;
			this.frameButtonOpen.DrawImage = true;
			this.frameButtonOpen.DrawText = true;
			this.frameButtonOpen.GrayBorderColor = System.Drawing.Color.FromArgb(((System.Byte)(150)), ((System.Byte)(150)), ((System.Byte)(150)));
			this.frameButtonOpen.Image = ((System.Drawing.Image)(resources.GetObject("frameButtonOpen.Image")));
			this.frameButtonOpen.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.frameButtonOpen.Location = new System.Drawing.Point(200, 256);
			this.frameButtonOpen.Name = "frameButtonOpen";
			this.frameButtonOpen.Size = new System.Drawing.Size(120, 116);
			this.frameButtonOpen.TabIndex = 7;
			this.frameButtonOpen.Text = "Open ...";
			this.frameButtonOpen.Click += new System.EventHandler(this.frameButtonOpen_Click);
			this.frameButtonOpen.MouseEnter += new System.EventHandler(this.frameButtonOpen_MouseEnter);
			this.frameButtonOpen.MouseLeave += new System.EventHandler(this.frameButtonOpen_MouseLeave);
			// 
			// frameButtonUserInfo
			// 
			this.frameButtonUserInfo.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.frameButtonUserInfo.BackColor = System.Drawing.Color.Transparent;
			this.frameButtonUserInfo.DrawGrayBorder = false;
			this.frameButtonUserInfo.DrawImage = true;
			this.frameButtonUserInfo.DrawText = true;
			this.frameButtonUserInfo.Enabled = false;
			this.frameButtonUserInfo.GrayBorderColor = System.Drawing.Color.FromArgb(((System.Byte)(150)), ((System.Byte)(150)), ((System.Byte)(150)));
			this.frameButtonUserInfo.Image = ((System.Drawing.Image)(resources.GetObject("frameButtonUserInfo.Image")));
			this.frameButtonUserInfo.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.frameButtonUserInfo.Location = new System.Drawing.Point(408, 291);
			this.frameButtonUserInfo.Name = "frameButtonUserInfo";
			this.frameButtonUserInfo.Size = new System.Drawing.Size(120, 72);
			this.frameButtonUserInfo.TabIndex = 8;
			this.frameButtonUserInfo.Text = "Controller information";
			this.frameButtonUserInfo.Click += new System.EventHandler(this.frameButtonUserInfo_Click);
			this.frameButtonUserInfo.MouseEnter += new System.EventHandler(this.frameButtonUserInfo_MouseEnter);
			this.frameButtonUserInfo.MouseLeave += new System.EventHandler(this.frameButtonUserInfo_MouseLeave);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)));
			this.panel1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(235)), ((System.Byte)(235)), ((System.Byte)(235)));
			this.panel1.Controls.Add(this.lblLastRefresh);
			this.panel1.Controls.Add(this.lblToolTipInfo);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(168, 424);
			this.panel1.TabIndex = 14;
			// 
			// lblLastRefresh
			// 
			this.lblLastRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblLastRefresh.Location = new System.Drawing.Point(8, 344);
			this.lblLastRefresh.Name = "lblLastRefresh";
			this.lblLastRefresh.Size = new System.Drawing.Size(152, 72);
			this.lblLastRefresh.TabIndex = 1;
			this.lblLastRefresh.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// lblToolTipInfo
			// 
			this.lblToolTipInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblToolTipInfo.Location = new System.Drawing.Point(8, 8);
			this.lblToolTipInfo.Name = "lblToolTipInfo";
			this.lblToolTipInfo.Size = new System.Drawing.Size(152, 328);
			this.lblToolTipInfo.TabIndex = 0;
			this.lblToolTipInfo.Text = "Info";
			// 
			// frameButtonLoad
			// 
			this.frameButtonLoad.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.frameButtonLoad.BackColor = System.Drawing.Color.Transparent;
			this.frameButtonLoad.DrawGrayBorder = false;
			this.frameButtonLoad.DrawImage = true;
			this.frameButtonLoad.DrawText = true;
			this.frameButtonLoad.GrayBorderColor = System.Drawing.Color.FromArgb(((System.Byte)(150)), ((System.Byte)(150)), ((System.Byte)(150)));
			this.frameButtonLoad.Image = ((System.Drawing.Image)(resources.GetObject("frameButtonLoad.Image")));
			this.frameButtonLoad.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.frameButtonLoad.Location = new System.Drawing.Point(200, 48);
			this.frameButtonLoad.Name = "frameButtonLoad";
			this.frameButtonLoad.Size = new System.Drawing.Size(120, 116);
			this.frameButtonLoad.TabIndex = 7;
			this.frameButtonLoad.Text = "Collect data ...";
			this.frameButtonLoad.Click += new System.EventHandler(this.frameButtonLoad_Click);
			this.frameButtonLoad.MouseEnter += new System.EventHandler(this.frameButtonLoad_MouseEnter);
			this.frameButtonLoad.MouseLeave += new System.EventHandler(this.frameButtonLoad_MouseLeave);
			// 
			// arrowTopLeft
			// 
			this.arrowTopLeft.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.arrowTopLeft.ArrowDirection = Evberen.Controls.Elements.ArrowControl.Direction.Left;
			this.arrowTopLeft.ArrowWidth = 24F;
			this.arrowTopLeft.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(200)), ((System.Byte)(200)), ((System.Byte)(200)));
			this.arrowTopLeft.LinePos = 0.5F;
			this.arrowTopLeft.LineWidth = 9F;
			this.arrowTopLeft.Location = new System.Drawing.Point(328, 96);
			this.arrowTopLeft.Name = "arrowTopLeft";
			this.arrowTopLeft.Size = new System.Drawing.Size(48, 96);
			this.arrowTopLeft.TabIndex = 15;
			this.arrowTopLeft.Text = "arrowControl1";
			// 
			// arrowBottomRight
			// 
			this.arrowBottomRight.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.arrowBottomRight.ArrowDirection = Evberen.Controls.Elements.ArrowControl.Direction.Left;
			this.arrowBottomRight.ArrowWidth = 24F;
			this.arrowBottomRight.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(200)), ((System.Byte)(200)), ((System.Byte)(200)));
			this.arrowBottomRight.LinePos = 0.5F;
			this.arrowBottomRight.LineWidth = 9F;
			this.arrowBottomRight.Location = new System.Drawing.Point(558, 216);
			this.arrowBottomRight.Name = "arrowBottomRight";
			this.arrowBottomRight.Size = new System.Drawing.Size(48, 96);
			this.arrowBottomRight.TabIndex = 15;
			this.arrowBottomRight.Text = "arrowControl1";
			// 
			// arrowBottomLeft
			// 
			this.arrowBottomLeft.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.arrowBottomLeft.ArrowDirection = Evberen.Controls.Elements.ArrowControl.Direction.Right;
			this.arrowBottomLeft.ArrowWidth = 24F;
			this.arrowBottomLeft.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(200)), ((System.Byte)(200)), ((System.Byte)(200)));
			this.arrowBottomLeft.LinePos = 0.5F;
			this.arrowBottomLeft.LineWidth = 9F;
			this.arrowBottomLeft.Location = new System.Drawing.Point(328, 208);
			this.arrowBottomLeft.Name = "arrowBottomLeft";
			this.arrowBottomLeft.Size = new System.Drawing.Size(48, 96);
			this.arrowBottomLeft.TabIndex = 15;
			this.arrowBottomLeft.Text = "arrowControl1";
			// 
			// arrowTopRight
			// 
			this.arrowTopRight.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.arrowTopRight.ArrowDirection = Evberen.Controls.Elements.ArrowControl.Direction.Right;
			this.arrowTopRight.ArrowWidth = 24F;
			this.arrowTopRight.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(200)), ((System.Byte)(200)), ((System.Byte)(200)));
			this.arrowTopRight.LinePos = 0.5F;
			this.arrowTopRight.LineWidth = 9F;
			this.arrowTopRight.Location = new System.Drawing.Point(558, 88);
			this.arrowTopRight.Name = "arrowTopRight";
			this.arrowTopRight.Size = new System.Drawing.Size(48, 96);
			this.arrowTopRight.TabIndex = 15;
			this.arrowTopRight.Text = "arrowControl1";
			// 
			// CtrlHome
			// 
			this.Controls.Add(this.arrowTopLeft);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.frameButtonUserInfo);
			this.Controls.Add(this.frameButtonOpen);
			this.Controls.Add(this.frameButtonSave);
			this.Controls.Add(this.frameButtonEMail);
			this.Controls.Add(this.frameButtonShow);
			this.Controls.Add(this.frameButtonLoad);
			this.Controls.Add(this.arrowBottomRight);
			this.Controls.Add(this.arrowBottomLeft);
			this.Controls.Add(this.arrowTopRight);
			this.Name = "CtrlHome";
			this.Size = new System.Drawing.Size(760, 424);
			this.Resize += new System.EventHandler(this.CtrlHome_Resize);
			this.Load += new System.EventHandler(this.CtrlHome_Load);
			this.DoubleClick += new System.EventHandler(this.CtrlHome_DoubleClick);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

        }

		#endregion
		

		/// <summary>
		/// isTop is not used; the parameters are applied first, then the arrows are redrawn.
		/// </summary>
		public void ShowPageEvent(System.Collections.Hashtable parameters, bool isTop)
		{
			ParamPageEvent(parameters);
			RefreshControls();
			RefreshPositions();
		}

		/// <summary>
		/// Each key is read on its own, so one Hashtable can combine a refresh notice, button
		/// commands and a command-line open.
		/// </summary>
		public void ParamPageEvent(System.Collections.Hashtable parameters)
		{
			// Only the presence of both keys counts, not their values; a table with just
			// "dataupdated" leaves the buttons as they are.
			if (parameters["dataupdated"] != null && parameters["success"] != null)
			{
				LastRefresh();
				ChangeButtons(true);
			}

			#region Knopfsteuerung
			// Standard-Kommandos für individuelle Knöpfe
			
			string val_btnload = (string)parameters["btnload"];
			// Only the exact values "disable" and "enable" change the button; any other string or
			// a missing key leaves it unchanged. The same rule applies to each button key below.
			if (val_btnload != null)
				if (val_btnload.Equals("disable"))
					this.frameButtonLoad.Enabled = false;
				else if (val_btnload.Equals("enable"))
					this.frameButtonLoad.Enabled = true;


			string val_btnopen = (string)parameters["btnopen"];
			if (val_btnopen != null)
				if (val_btnopen.Equals("disable"))
					this.frameButtonOpen.Enabled = false;
				else if (val_btnopen.Equals("enable"))
					this.frameButtonOpen.Enabled = true;


			string val_btnshow = (string)parameters["btnshow"];
			if (val_btnshow != null)
				if (val_btnshow.Equals("disable"))
					this.frameButtonShow.Enabled = false;
				else if (val_btnshow.Equals("enable"))
					this.frameButtonShow.Enabled = true;


			string val_btnuserinfo = (string)parameters["btnuserinfo"];
			if (val_btnuserinfo != null)
				if (val_btnuserinfo.Equals("disable"))
					this.frameButtonUserInfo.Enabled = false;
				else if (val_btnuserinfo.Equals("enable"))
					this.frameButtonUserInfo.Enabled = true;


			string val_btnsave = (string)parameters["btnsave"];
			if (val_btnsave != null)
				if (val_btnsave.Equals("disable"))
					this.frameButtonSave.Enabled = false;
				else if (val_btnsave.Equals("enable"))
					this.frameButtonSave.Enabled = true;


			string val_btnemail = (string)parameters["btnemail"];
			if (val_btnemail != null)
				if (val_btnemail.Equals("disable"))
					this.frameButtonEMail.Enabled = false;
				else if (val_btnemail.Equals("enable"))
					this.frameButtonEMail.Enabled = true;
			#endregion

			#region CommandLine
			// Zeile Kommandos

			if (parameters["commandLineOpen"] != null)
			{
				// Errors from fetching the "open" command or reading its "file" parameter are only
				// written to the log, with no message box.
				try
				{
					Command cmd = CommandLine.Instance.GetCommand("open");
					
					string filename = (string) cmd.Parameters["file"];
					if (filename != null)
					{
						try
						{
							// The same steps as a successful frameButtonOpen_Click. Data from a
							// file counts as unsaved and as already carrying user info, so saving
							// later skips the user info dialog.
							Manager.Instance.LoadData(filename);							
							ChangeButtons(true);
							AreCurrentDataSaved = false;
							lastfilename = filename;
							LastRefresh();
							userInfoWasDisplayed = true;
							Manager.Instance.DataLoadedFromFile = true;
						}
						catch (PDInfoManager.XmlData.DataFileNotCompatibleException ex)
						{
							// An incompatible file gets its own message, while other load errors
							// below get a general one; both disable the data buttons.
							ErrorLog.WriteError(ex);
							EvberenMessageBox.Show(this, MultiLanguageManager.Instance.GetResourceString(this,"msgb_filenotcompatible_message"), MultiLanguageManager.Instance.GetResourceString(this,"msgb_loadfileerror_caption")
								, MessageBoxButtons.OK, MessageBoxIcon.Error);
							ChangeButtons(false);
						}
						catch (Exception ex)
						{
							ErrorLog.WriteError(ex);
							EvberenMessageBox.Show(this, MultiLanguageManager.Instance.GetResourceString(this,"msgb_loadfileerror_message"), MultiLanguageManager.Instance.GetResourceString(this,"msgb_loadfileerror_caption")
								, MessageBoxButtons.OK, MessageBoxIcon.Error);
							ChangeButtons(false);
						}
					}
				}
				catch (Exception ex)
				{
					ErrorLog.WriteError(ex);
				}
			}

			#endregion
		}

		/// <summary>
		/// Stamps the current time and reuses the language handler so the label text is built in
		/// one place.
		/// </summary>
		public void LastRefresh()
		{
			this.lastRefresh = System.DateTime.Now;
			this.OnLanguageChanged(this, EventArgs.Empty);
		}

		private void OnLanguageChanged(object sender, EventArgs e)
		{
			// Until LastRefresh has run, lastRefresh equals DateTime(0) and the label is left as
			// it is.
			if (this.lastRefresh.CompareTo(new System.DateTime(0)) != 0)
				this.lblLastRefresh.Text = MultiLanguageManager.Instance.GetResourceString(this,"lastrefresh") + "\n" + lastRefresh.ToString();
		}

		private void CtrlHome_Load(object sender, System.EventArgs e)
		{
			// Subscribed on Load, so a language switch rebuilds the refresh label in the new
			// language.
			MultiLanguageManager.Instance.languageChanged += new EventHandler(this.OnLanguageChanged);
		}



		public string Pagename
		{
			get { return this.pagename; }
		}

		#region Events
		#region Events auf Button-Klick, Texbox-Aenderung etc.

		/// <summary>
		/// Springt zur Seite PlugIns
		/// </summary>
		private void frameButtonShow_Click(object sender, System.EventArgs e)
		{
			// EventManager die Seite wechseln
			EventManager.Instance.ShowPage("plugin");
		}

		/// <summary>
		/// Returns true when the caller may replace the current data, false when it must stop.
		/// Cancel keeps everything. Yes keeps the data when SaveData fails or the dialog is
		/// cancelled. No, or a successful save, resets Manager data, marks it saved and disables
		/// the data buttons.
		/// </summary>
		public bool QuestionSaveYesNoCancel()
		{
			// Events-Handler: Zuerst Event ans oberste Control übergeben, ob man
			//   die Seite wegschalten darf
			EventManager.Instance.GetTopControl().ApproveHide();

			DialogResult ret = EvberenMessageBox.Show(this, MultiLanguageManager.Instance.GetResourceString(this,"msgb_save_message"), MultiLanguageManager.Instance.GetResourceString(this,"msgb_save_caption"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

			if (ret == DialogResult.Cancel)
				return false;
			else
			{
				if (ret == DialogResult.Yes)
					if (!this.SaveData())
						return false;
				PDInfoManager.Manager.Instance.Data.Reset();
				AreCurrentDataSaved = true;
				ChangeButtons(false);
				return true;
			}
		}

		/// <summary>
		/// Springt zum geladenen Progrramm
		/// </summary>
		private void frameButtonLoad_Click(object sender, System.EventArgs e)
		{
			// The user is asked to save only when unsaved data is flagged; a Cancel aborts
			// collection.
			if (!AreCurrentDataSaved)
				if (!QuestionSaveYesNoCancel())
					return;

			// Only for a live connection whose data did not come from a file: the user can answer
			// Yes (the default button is No) to disconnect before collecting from a new
			// controller.
			if (Manager.Instance.IsConnected && !Manager.Instance.DataLoadedFromFile)
				if (DialogResult.Yes == EvberenMessageBox.Show(this,
						MultiLanguageManager.Instance.GetResourceString(this,"msgb_newcontroller_message"),
						MultiLanguageManager.Instance.GetResourceString(this,"msgb_newcontroller_caption"),
						MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
				Manager.Instance.Disconnect();

			// With pagename "home" the strings are "home[dataupdated,success]" and
			// "home[dataupdated]"; ParamPageEvent enables the data buttons only when both keys
			// arrive.
			GUIComManager.Instance.DoCommunication(ExecuteCom.UpdateData, this.pagename + "[dataupdated,success]", this.pagename + "[dataupdated]");
			// Freshly collected data has no user info and no file yet, so saving will ask for
			// both.
			this.userInfoWasDisplayed = false;
			this.lastfilename = "";
			Manager.Instance.DataLoadedFromFile = false;
		}

		/// <summary>
		/// Öffnet eine PDI-Datei und lädt die Daten in die Anwendung
		/// </summary>
		private void frameButtonOpen_Click(object sender, EventArgs e)
		{
			// Unlike Load, Open also asks when Manager reports changed data even though this page
			// flags it as saved.
			if (!AreCurrentDataSaved || Manager.Instance.Data.HasDataChanged)
				if (!QuestionSaveYesNoCancel())
					return;	

			PDIFileDialog openDialog = new PDIFileDialog();
			// The filter order puts PDI files first, then XML, then all files.
			openDialog.Filter = openDialog.FilterPdiFiles + "|" + openDialog.FilterXmlFiles + "|" + openDialog.FilterAllFiles;

			if ( openDialog.ShowOpenFileDialog(this) == DialogResult.OK )
			{
				try
				{
					// On success the data counts as unsaved and the file name is remembered as the
					// next save suggestion.
					Manager.Instance.LoadData(openDialog.FileName);
					ChangeButtons(true);
					AreCurrentDataSaved = false;
					lastfilename = openDialog.FileName;
					LastRefresh();
					userInfoWasDisplayed = true;
					Manager.Instance.DataLoadedFromFile = true;
				}
				catch (PDInfoManager.XmlData.DataFileNotCompatibleException ex)
				{
					ErrorLog.WriteError(ex);
					EvberenMessageBox.Show(this, MultiLanguageManager.Instance.GetResourceString(this,"msgb_filenotcompatible_message"), MultiLanguageManager.Instance.GetResourceString(this,"msgb_loadfileerror_caption")
						, MessageBoxButtons.OK, MessageBoxIcon.Error);
					ChangeButtons(false);
				}
				catch (Exception ex)
				{
					ErrorLog.WriteError(ex);
					EvberenMessageBox.Show(this, MultiLanguageManager.Instance.GetResourceString(this,"msgb_loadfileerror_message"), MultiLanguageManager.Instance.GetResourceString(this,"msgb_loadfileerror_caption")
						, MessageBoxButtons.OK, MessageBoxIcon.Error);
					ChangeButtons(false);
				}
			}
		}

		/// <summary>
		/// UserInfo anzeigen
		/// </summary>
		private void frameButtonUserInfo_Click(object sender, System.EventArgs e)
		{
			// Only OK marks user info as given; closing the dialog any other way leaves the flag
			// as it was.
			FrmUserInfo frm = new FrmUserInfo();
			if (DialogResult.OK == frm.ShowDialog(this))
					userInfoWasDisplayed = true;
		}
		
		/// <summary>
		/// Speichert das aktuelle Programm unter der vorgegebenen Adresse ab
		/// </summary>
		private void frameButtonSave_Click(object sender, System.EventArgs e)
		{
			// Leaves AreCurrentDataSaved unchanged when the user cancels or saving fails.
			if (SaveData())
				AreCurrentDataSaved = true;
		}

		/// <summary>
		/// Erzellt eine neue eMail mit dem aktuellen Programm als Anhang (wenn keine Benutzerinfos vorhanden, zuerst Frame anzeigen)
		/// </summary>
		private void frameButtonEMail_Click(object sender, System.EventArgs e)
		{
			// When the user info dialog is not confirmed, nothing is sent.
			if (!userInfoWasDisplayed)
			{
				FrmUserInfo frm = new FrmUserInfo();
				if (DialogResult.OK == frm.ShowDialog(this))
					userInfoWasDisplayed = true;
			}

			if (userInfoWasDisplayed)
			{	
				try
				{
					// Format "s" gives a sortable timestamp whose time part looks like "14:05:09";
					// colons are not allowed in Windows file names, so Replace turns it into
					// "14_05_09".
					string filename = "PacDrive-Diagnostics-Data_" + System.DateTime.Now.ToString("s") + ".pdi";
					filename = filename.Replace(':','_');
					// The attachment is written under the per-user application data folder, not
					// the last save directory.
					filename = Application.UserAppDataPath + @"\" + filename;

					// The file is written before Send is called; a false result and any exception
					// show the same error message. AreCurrentDataSaved is not changed here.
					Manager.Instance.SaveData(filename);
					if(! this.sendMail.Send(filename, this.Handle))
						EvberenMessageBox.Show(this, MultiLanguageManager.Instance.GetResourceString(this,"msgb_sendmailerror_message"), MultiLanguageManager.Instance.GetResourceString(this,"msgb_sendmailerror_caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				catch (Exception)
				{
					EvberenMessageBox.Show(this, MultiLanguageManager.Instance.GetResourceString(this,"msgb_sendmailerror_message"), MultiLanguageManager.Instance.GetResourceString(this,"msgb_sendmailerror_caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
		#endregion

		#endregion

		#region Aktivierung von Buttons abhängig vom Erfolg
		/// <summary>
		/// Load and Open are left alone; they are changed only through the "btnload" and "btnopen"
		/// keys.
		/// </summary>
		public void ChangeButtons(bool enableButtons)
		{
			this.frameButtonShow.Enabled = enableButtons;
			this.frameButtonSave.Enabled = enableButtons;
			this.frameButtonEMail.Enabled = enableButtons;
			this.frameButtonUserInfo.Enabled = enableButtons;
		}

		private void CtrlHome_DoubleClick(object sender, System.EventArgs e)
		{
		}
		#endregion

		#region Daten abspeichern und verschicken
		/// <summary>
		/// Returns true only after Manager.SaveData succeeded; a refused user info dialog, a
		/// cancelled save dialog or any error returns false.
		/// </summary>
		private bool SaveData()
		{
			if (!this.userInfoWasDisplayed)
			{
				FrmUserInfo frm = new FrmUserInfo();
				if (DialogResult.OK != frm.ShowDialog(this))
					return false;
				userInfoWasDisplayed = true;
			}

			try
			{
				// Vorgabeverzeichnis auf letztes Verzeichnis setzen und Dateinamen bestimmen
				string dir = SettingsManager.UserFile.Get("filesavedialog","lastdirectory",Environment.GetFolderPath(Environment.SpecialFolder.Personal));
				
				// A configured default directory takes precedence over the remembered last
				// directory, which in turn falls back to the Personal folder.
				if (UserConfig.Instance.DefaultFileSaveDirectory != null)
					dir = UserConfig.Instance.DefaultFileSaveDirectory;
				
				// Example: with no previous file and dir "D:\Data" the suggestion is
				// "D:\Data\Diagnostics.pdi".
				string filename = 
					(lastfilename != string.Empty ? lastfilename : System.IO.Path.Combine(dir, "Diagnostics.pdi"));

				// falls in der werksseitigen INI-Datei ein Dateiname definiert wurde, wird der ebenfalls
				// vorgeschlagen. Damit der Dateiname auch noch vom Benutzer geändert werden kann, brauchen
				// wir einen SaveDialog
				if (UserConfig.Instance.AutoFileSaveFilename != null)
				{
					// A configured name pattern replaces both suggestions above; FilenameCreator
					// builds it from the pattern and the user info and picks the next name in dir.
					FilenameCreator fnc = new FilenameCreator(UserConfig.Instance.AutoFileSaveFilename,
						PDInfoManager.Manager.Instance.Data.GetUserInfo() );
					filename = System.IO.Path.Combine(dir, fnc.GetNextName(dir));
				}

				// da es sein kann, dass die oben ausgerechnete Datei nicht existiert, erstellen wir
				// die Dateistruktur für die Datei, welche auf jeden Fall existeiren muss, damit
				// wir diese vorschlagen können
				PDIFileDialog dlg = new PDIFileDialog();
				// Failures here are swallowed, and the dialog then opens without a preset name.
				try
				{
					string newdir = System.IO.Path.GetDirectoryName(filename);
					if (!System.IO.Directory.Exists(newdir))
						System.IO.Directory.CreateDirectory(newdir);
					dlg.FileName = filename;
				}
				catch { }

				// Vorschlagsdatei für Save-Dialog vorbereiten
				dlg.Filter = dlg.FilterPdiFiles + "|" + dlg.FilterXmlFiles + "|" + dlg.FilterAllFiles;

				if ( dlg.ShowSaveFileDialog(this) != DialogResult.OK )
					return false;

				try
				{
					Manager.Instance.SaveData(dlg.FileName);
					// The directory is remembered only after a successful save, so a failed save
					// does not change the next suggestion.
					SettingsManager.UserFile.Set("filesavedialog", "lastdirectory", System.IO.Path.GetDirectoryName(dlg.FileName));
					lastfilename = dlg.FileName;
				}
				catch (Exception)
				{
					EvberenMessageBox.Show(this, MultiLanguageManager.Instance.GetResourceString(this,"msgb_savefileerror_message"), MultiLanguageManager.Instance.GetResourceString(this,"msgb_savefileerror_caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}
			catch (Exception ex)
			{
				// Failures outside the inner save attempt only reach debug output and show no
				// message to the user.
				System.Diagnostics.Debug.WriteLine(ex);
				return false;
			}
			System.Diagnostics.Debug.WriteLine("Speichern abgeschlossen");
			return true;
		}
		#endregion

		#region IEventPage-Member
		/// <summary>
		/// Nothing needs to happen when this page is hidden.
		/// </summary>
		public void HidePageEvent()
		{
		}

		/// <value>
		/// "Ja, diese Seite darf verlassen werden!"
		/// </value>
		public bool ApproveHide()
		{
			return true;
		}
		#endregion

		#region Nothing
		/// <summary>
		/// Returns null; these members have no content on this page.
		/// </summary>
		public ArrayList GetDataIds()
		{
			return null;
		}
		public void DataChanged()
		{
		}
		#endregion

		#region ToolTip Events
		/// <summary>
		/// Each MouseEnter shows that button's resource text in the side panel, and each MouseLeave
		/// restores the default text.
		/// </summary>
		private void frameButtonOpen_MouseEnter(object sender, System.EventArgs e)
		{
			this.lblToolTipInfo.Text = MultiLanguageManager.Instance.GetResourceString(this,"tooltip_open");
		}

		private void frameButtonLoad_MouseLeave(object sender, System.EventArgs e)
		{
			this.DefaultToolTipText();
		}

		private void frameButtonLoad_MouseEnter(object sender, System.EventArgs e)
		{
			this.lblToolTipInfo.Text = MultiLanguageManager.Instance.GetResourceString(this,"tooltip_load");
		}

		private void frameButtonOpen_MouseLeave(object sender, System.EventArgs e)
		{
			this.DefaultToolTipText();
		}

		private void frameButtonShow_MouseEnter(object sender, System.EventArgs e)
		{
			this.lblToolTipInfo.Text = MultiLanguageManager.Instance.GetResourceString(this,"tooltip_viewdata");
		}

		private void frameButtonShow_MouseLeave(object sender, System.EventArgs e)
		{
			this.DefaultToolTipText();
		}

		private void frameButtonUserInfo_MouseEnter(object sender, System.EventArgs e)
		{
			this.lblToolTipInfo.Text = MultiLanguageManager.Instance.GetResourceString(this,"tooltip_machineinfo");
		}

		private void frameButtonUserInfo_MouseLeave(object sender, System.EventArgs e)
		{
			this.DefaultToolTipText();
		}

		private void frameButtonEMail_MouseEnter(object sender, System.EventArgs e)
		{
			this.lblToolTipInfo.Text = MultiLanguageManager.Instance.GetResourceString(this,"tooltip_email");
		}

		private void frameButtonEMail_MouseLeave(object sender, System.EventArgs e)
		{
			this.DefaultToolTipText();
		}

		private void frameButtonSave_MouseEnter(object sender, System.EventArgs e)
		{
			this.lblToolTipInfo.Text = MultiLanguageManager.Instance.GetResourceString(this,"tooltip_save");
		}

		private void frameButtonSave_MouseLeave(object sender, System.EventArgs e)
		{
			this.DefaultToolTipText();
		}

		private void DefaultToolTipText()
		{
			// The resource key is used exactly as written and must match the key in the language
			// resources.
			this.lblToolTipInfo.Text = MultiLanguageManager.Instance.GetResourceString(this,"tooltip_detault");
		}
		#endregion

		#region IHelpProvider-Member
		/// <summary>
		/// Help requests are accepted and ignored.
		/// </summary>
		public void HelpRequestedExt(object sender, HelpEventArgsExt helpEventArgsExt)
		{
		}

		#endregion Arrow
		/// <summary>
		/// Repaints the arrows after a size change, since the buttons are anchored to none and move
		/// with the layout.
		/// </summary>
		private void CtrlHome_Resize(object sender, System.EventArgs e)
		{
			RefreshControls();
			RefreshPositions();
		}

		private void RefreshControls()
		{
			// Only ArrowControl children are invalidated; the buttons and panel repaint through
			// normal layout.
			foreach (System.Windows.Forms.Control ctrl in this.Controls)
			{
				if (ctrl is ArrowControl)
					ctrl.Invalidate();
			}
		}

		private void InitPositions()
		{
			foreach (System.Windows.Forms.Control ctrl in this.Controls)
			{
				// Overwrites any existing Tag with the designer Location, stored as a boxed Point.
				ctrl.Tag = ctrl.Location;
			}
		}

		/// <summary>
		/// Has an empty body, so calls from ShowPageEvent and Resize have no effect here.
		/// </summary>
		private void RefreshPositions()
		{
		}
		#endregion
	}
	#endregion
}
