using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Evberen.Utility.MultiLanguage;
using Evberen.Utility.Misc;

namespace Evberen.Controls.Elements
{
	/// <summary>
	/// Ein Steuerelement zur Anzeige des Fortschritts, wahlweise mit Zeitangabe,
	/// Übertragungsrate und Abbrechen-Schaltfläche.
	/// </summary>
	public class ProgressControl : System.Windows.Forms.UserControl,IMultiLanguageRoot
	{
		private System.Windows.Forms.Label lblGlobalProgress;
		private System.Windows.Forms.ProgressBar detailProgressBar;
		private System.Windows.Forms.ProgressBar globalProgressBar;
		private System.Windows.Forms.Label lblDetailProgress;
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.Label lblTimeInfo;
		private System.Windows.Forms.Label lblTransferRate;
		private System.Windows.Forms.Label lblTimeInfoValue;
		private System.Windows.Forms.Label lblTransferRateValue;
		private System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.Container components = null;
		private bool showTransferRate=false;
		private bool showCancelButton=false;
		private bool showDetailProgressBar=true;
		private TimeInfoShowModes timeInfoShowMode = TimeInfoShowModes.None;
		private string hours="",minutes="",seconds="",transferRateByte="",transferRateKByte="";

		/// <summary>
		/// Legt fest, ob die Zeitangabe die geschätzte restliche Dauer oder die bisher vergangene Zeit anzeigt;
		/// die Anzeigefelder aktivieren sich entsprechend.
		/// </summary>
		public enum TimeInfoShowModes 
		{
			/// <summary>
			/// Die Zeitangabe wird nicht angezeigt.
			/// </summary>
			None,
			/// <summary>
			/// Die Zeitangabe ist die geschätzte restliche Dauer.
			/// </summary>
			LeftTime,
			/// <summary>
			/// Die Zeitangabe ist die Dauer, seit Arbeit an dieser Aufgabe begonnen wurde.
			/// </summary>
			ElapsedTime
		}

		/// <summary>
		/// Initialisiert ein neues ProgressControl.
		/// </summary>
		public ProgressControl()
		{
			// The labels still hold designer sample text until cleared here; Init then resets the
			// bars and applies visibility and localized unit strings through RefreshControls.
			InitializeComponent();
			lblInfo.Text="";
			lblTimeInfoValue.Text="";
			lblTransferRateValue.Text="";
			Init();				
			// Registering for language changes lets RefreshControls reload the unit and caption
			// strings whenever the language switches.
			MultiLanguageManager.Instance.languageChanged+=new EventHandler(OnLanguageChanged);
            MultiLanguageManager.Instance.RegisterControl(this);
		}

		/// <summary>
		/// Liest / oder setzt, ob der Fortschrittsbalken für die Detailanzeige angezeigt werden soll.
		/// </summary>
		[
		Category("Darstellung"),
		Browsable(true),
		DefaultValue(true),
		Description("Liest / oder setzt, ob der Fortschrittsbalken für die Detailanzeige angezeigt werden soll.")
		]
		public bool ShowDetailProgressBar
		{
			get{return showDetailProgressBar;}
			set
			{
				showDetailProgressBar=value;
				RefreshControls();
			}
		}		
	

		/// <summary>
		/// Liest / oder setzt, ob die Restzeit, die verbrauchte Zeit oder nichts angezeigt werden soll.
		/// </summary>
		[
		Category("Darstellung"),
		Browsable(true),
		DefaultValue(false),
		Description("Liest / oder setzt, ob die Restzeit, die verbrauchte Zeit oder nichts angezeigt werden soll.")
		]
		public TimeInfoShowModes TimeInfoShowMode
		{
			get{return timeInfoShowMode;}
			set
			{
				// A refresh runs only on an actual change; ShowDetailProgressBar and
				// ShowCancelButton refresh on every assignment.
				if(timeInfoShowMode!=value)
				{
					timeInfoShowMode=value;
					RefreshControls();
				}
			}
		}

		
		/// <summary>
		/// Liest / oder setzt, ob die Transferrate angezeigt werden soll.
		/// </summary>
		[
		Category("Darstellung"),
		Browsable(true),
		DefaultValue(false),		
		Description("Liest / oder setzt, ob die Transferrate angezeigt werden soll.")
		]
		public bool ShowTransferRate
		{
			get{return showTransferRate;}
			set
			{
				if(showTransferRate!=value)
				{
					showTransferRate=value;
					RefreshControls();
				}
			}

		}


		/// <summary>
		/// Liest / oder setzt, ob der Cancel Button angezeigt werden soll.
		/// </summary>
		[
		Category("Darstellung"),
		Browsable(true),
		DefaultValue(false),
		Description("Liest / oder setzt, ob der Cancel Button angezeigt werden soll.")
		]
		public bool ShowCancelButton
		{
			get{return showCancelButton;}
			set
			{
				showCancelButton=value;
				RefreshControls();
			}
		}


		/// <summary>
		/// Liest / oder setzt, ob der Cancel Button aktiviert ist.
		/// </summary>
		[
		Category("Darstellung"),
		Browsable(true),
		DefaultValue(true),
		Description("Liest / oder setzt, ob der Cancel Button aktiviert ist.")
		]
		public bool EnableCancelButton
		{
			get{return btnCancel.Enabled;}
			set{btnCancel.Enabled=value;}
		}

		/// <summary>
		/// Ruft die ProgressBar ab die für den Gesamtfortschritt zuständig ist.
		/// </summary>
		public ProgressBar GlobalProgressBar 
		{
			get{return this.globalProgressBar;}
		}

		/// <summary>
		/// Ruft das Label ab, das die Gesamtfortschrittsanzeige beschriftet.
		/// </summary>
		public Label GlobalProgressLabel 
		{
			get{return this.lblGlobalProgress;}
		}		
		
		/// <summary>
		/// Ruft das Label ab, das die Detailfortschrittsanzeige beschriftet.
		/// </summary>
		public Label DetailProgressLabel 
		{
			get{return this.lblDetailProgress;}
		}

		/// <summary>
		/// Ruft das Label ab, das zusätzliche Informationen anzeigt.
		/// </summary>
		public Label InfoLabel
		{
			get{return this.lblInfo;}
		}
		
		/// <summary>
		/// Ruft die ProgressBar ab, die für den Detailfortschritt zuständig ist. 
		/// </summary>
		public ProgressBar DetailProgressBar 
		{
			get{return this.detailProgressBar;}
		}

		/// <summary>
		/// Update the left time label.
		/// </summary>
		/// <param name="progress"></param>
		private void UpdateLeftTime(Progress progress)
		{
			if(timeInfoShowMode!=TimeInfoShowModes.LeftTime) 
			{
				return;
			}	

			else if(progress.LeftHours>0 && progress.LeftMinutes>0 && progress.LeftSeconds>0)
				lblTimeInfoValue.Text=string.Format("{0:0} {1} {2:0} {3} {4:0} {5}",progress.LeftHours,hours,progress.LeftMinutes%60,minutes,progress.LeftSeconds%60,seconds);
			else if(progress.LeftMinutes>0 && progress.LeftSeconds>0)
				lblTimeInfoValue.Text=string.Format("{2:0} {3} {4:0} {5}",progress.LeftHours,hours,progress.LeftMinutes%60,minutes,progress.LeftSeconds%60,seconds);
			else if(progress.LeftSeconds>0)
				lblTimeInfoValue.Text=string.Format("{4:0} {5}",progress.LeftHours,hours,progress.LeftMinutes%60,minutes,progress.LeftSeconds%60,seconds);		
			else
				lblTimeInfoValue.Text="";
		}
		

		/// <summary>
		/// Update the elapsed time label.
		/// </summary>
		/// <param name="progress"></param>
		private void UpdateElapsedTime(Progress progress)
		{
			if(timeInfoShowMode!=TimeInfoShowModes.ElapsedTime) 
			{
				return;
			}	

			else if(progress.ElapsedHours>0 && progress.ElapsedMinutes>0 && progress.ElapsedSeconds>0)
				lblTimeInfoValue.Text=string.Format("{0:0} {1} {2:0} {3} {4:0} {5}",progress.ElapsedHours,hours,progress.ElapsedMinutes%60,minutes,progress.ElapsedSeconds%60,seconds);
			else if(progress.ElapsedMinutes>0 && progress.ElapsedSeconds>0)
				lblTimeInfoValue.Text=string.Format("{2:0} {3} {4:0} {5}",progress.ElapsedHours,hours,progress.ElapsedMinutes%60,minutes,progress.ElapsedSeconds%60,seconds);
			else if(progress.ElapsedSeconds>=0)
				lblTimeInfoValue.Text=string.Format("{4:0} {5}",progress.ElapsedHours,hours,progress.ElapsedMinutes%60,minutes,progress.ElapsedSeconds%60,seconds);		
			else
				lblTimeInfoValue.Text="";
		}
		

		/// <summary>
		/// Update the approximated transfer rate.
		/// </summary>
		/// <param name="progress"></param>
		private void UpdateTransferRate(Progress progress)
		{
			if(!showTransferRate)
			{			
				return;
			}
			// A zero rate leaves the value empty instead of showing "0 Byte(s)/Sek.".
			if(progress.RatePerSecond==0)
			{
				lblTransferRateValue.Text="";
			}
			else if(progress.RatePerSecond<1024)
			{
				lblTransferRateValue.Text=progress.RatePerSecond.ToString()+" "+transferRateByte;
			}
			else
			{
				// Rates of 1024 and above are shown in KB; for 3000 this gives 2 KB/Sek. if
				// RatePerSecond is an integer type.
				lblTransferRateValue.Text=(progress.RatePerSecond/1024).ToString()+" "+transferRateKByte;
			}

		}
		

		/// <summary>
		/// Refresh the positions, visibility of the controls according to the assigned properties.
		/// </summary>
		private void RefreshControls()
		{
			SuspendLayout();
			detailProgressBar.Visible=showDetailProgressBar;
			lblDetailProgress.Visible=showDetailProgressBar;
			btnCancel.Visible=showCancelButton;
			lblTransferRate.Visible=showTransferRate;
			lblTransferRateValue.Visible=showTransferRate;
			lblTimeInfo.Visible=timeInfoShowMode!=TimeInfoShowModes.None;
			lblTimeInfoValue.Visible=timeInfoShowMode!=TimeInfoShowModes.None;
			// The unit strings are cached in fields here so the per-update formatting methods need
			// no resource lookup; they stay empty until the first RefreshControls run.
			hours = MultiLanguageManager.Instance.GetResourceString(this,"Hours","Std.");
			minutes = MultiLanguageManager.Instance.GetResourceString(this,"Minutes","Min.");
			seconds = MultiLanguageManager.Instance.GetResourceString(this,"Seconds","Sek.");
			transferRateByte = MultiLanguageManager.Instance.GetResourceString(this,"TransferRateByte","Byte(s)/Sek.");
			transferRateKByte = MultiLanguageManager.Instance.GetResourceString(this,"TransferRateKByte","KB/Sek.");

			if(timeInfoShowMode==TimeInfoShowModes.ElapsedTime)
			{
				lblTimeInfo.Text=MultiLanguageManager.Instance.GetResourceString(this,"ElapsedTime","Gesamtdauer:");
			}
			else if(timeInfoShowMode==TimeInfoShowModes.LeftTime)
			{
				lblTimeInfo.Text=MultiLanguageManager.Instance.GetResourceString(this,"LeftTime","Geschätzte Dauer:");
			}
			else
			{
				// With the time display off, the stale value text is cleared as well, so switching
				// a mode back on starts empty.
				lblTimeInfo.Text="";
				lblTimeInfoValue.Text="";
			}
			if(showTransferRate)
			{
				lblTransferRate.Text=MultiLanguageManager.Instance.GetResourceString(this,"TransferRate","Übertragungsrate:");
			}
			else
			{				
				lblTransferRate.Text="";
				lblTransferRateValue.Text="";
			}
			ResumeLayout();
			
		}


		/// <summary>
		/// Initialisiert die Fortschrittsanzeige und alle ihre Komponenten.
		/// </summary>
		public void Init()
		{ 
			detailProgressBar.Value=0;
			lblDetailProgress.Text="";
			globalProgressBar.Value = 0;
			lblGlobalProgress.Text="";
			lblInfo.Text="";
			lblTimeInfoValue.Text="";
			lblTransferRateValue.Text="";
			// Init must run after InitializeComponent because it depends on the label and bar
			// instances being created.
			RefreshControls();
		}
		

		/// <summary>
		/// Update the indicators displays percentage of total completion.
		/// </summary>
		/// <param name="progress"></param>
		public void SetGlobalProgress(Progress progress)
		{
			SuspendLayout();
			// The range is forced to 0..100 because PercentElapsed is assigned directly as the
			// value; a value outside the bar's range makes ProgressBar throw
			// ArgumentOutOfRangeException.
			if(globalProgressBar.Minimum!=0)
			{
				globalProgressBar.Minimum = 0;
			}
			if(globalProgressBar.Maximum!=100)
				globalProgressBar.Maximum = 100;
			globalProgressBar.Value = progress.PercentElapsed;
			// Both time updaters are called, but each returns unless its mode is active, so at
			// most one writes the shared time label.
			UpdateElapsedTime(progress);
			UpdateLeftTime(progress);
			UpdateTransferRate(progress);
			ResumeLayout();
			
		}


		/// <summary>
		/// Update the indicators displays percentage of single step completion.
		/// </summary>
		/// <param name="progress"></param>
		public void SetDetailProgress(Progress progress)
		{
			SuspendLayout();
			// The range is reset before every value assignment so that a range changed through
			// DetailProgressBar cannot make a percentage fall outside it.
			detailProgressBar.Minimum=0;
			detailProgressBar.Maximum=100;
			detailProgressBar.Value=progress.PercentElapsed;
			ResumeLayout();
		}


		/// <summary>
		/// Benutzte Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				MultiLanguageManager.Instance.languageChanged-=new EventHandler(OnLanguageChanged);
				MultiLanguageManager.Instance.UnRegisterControl(this);
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit einem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblGlobalProgress = new System.Windows.Forms.Label();
			this.detailProgressBar = new System.Windows.Forms.ProgressBar();
			this.globalProgressBar = new System.Windows.Forms.ProgressBar();
			this.lblDetailProgress = new System.Windows.Forms.Label();
			this.lblInfo = new System.Windows.Forms.Label();
			this.lblTimeInfo = new System.Windows.Forms.Label();
			this.lblTransferRate = new System.Windows.Forms.Label();
			this.lblTimeInfoValue = new System.Windows.Forms.Label();
			this.lblTransferRateValue = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblGlobalProgress
			// 
			this.lblGlobalProgress.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.lblGlobalProgress.Location = new System.Drawing.Point(80, 124);
			this.lblGlobalProgress.Name = "lblGlobalProgress";
			this.lblGlobalProgress.Size = new System.Drawing.Size(392, 16);
			this.lblGlobalProgress.TabIndex = 47;
			this.lblGlobalProgress.Text = "Overall Progress:";
			// 
			// detailProgressBar
			// 
			this.detailProgressBar.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.detailProgressBar.Location = new System.Drawing.Point(80, 92);
			this.detailProgressBar.Name = "detailProgressBar";
			this.detailProgressBar.Size = new System.Drawing.Size(392, 24);
			this.detailProgressBar.TabIndex = 45;
			// 
			// globalProgressBar
			// 
			this.globalProgressBar.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.globalProgressBar.Location = new System.Drawing.Point(80, 140);
			this.globalProgressBar.Name = "globalProgressBar";
			this.globalProgressBar.Size = new System.Drawing.Size(392, 24);
			this.globalProgressBar.TabIndex = 44;
			// 
			// lblDetailProgress
			// 
			this.lblDetailProgress.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.lblDetailProgress.Location = new System.Drawing.Point(80, 76);
			this.lblDetailProgress.Name = "lblDetailProgress";
			this.lblDetailProgress.Size = new System.Drawing.Size(392, 16);
			this.lblDetailProgress.TabIndex = 46;
			this.lblDetailProgress.Text = "Single Step Progress:";
			// 
			// lblInfo
			// 
			this.lblInfo.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.lblInfo.Location = new System.Drawing.Point(80, 214);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(392, 48);
			this.lblInfo.TabIndex = 48;
			this.lblInfo.Text = "InformationText";
			// 
			// lblTimeInfo
			// 
			this.lblTimeInfo.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblTimeInfo.Location = new System.Drawing.Point(80, 171);
			this.lblTimeInfo.Name = "lblTimeInfo";
			this.lblTimeInfo.Size = new System.Drawing.Size(136, 16);
			this.lblTimeInfo.TabIndex = 49;
			this.lblTimeInfo.Text = "Approximated time period:";
			// 
			// lblTransferRate
			// 
			this.lblTransferRate.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lblTransferRate.Location = new System.Drawing.Point(80, 191);
			this.lblTransferRate.Name = "lblTransferRate";
			this.lblTransferRate.Size = new System.Drawing.Size(136, 16);
			this.lblTransferRate.TabIndex = 49;
			this.lblTransferRate.Text = "Übertragungsrate:";
			// 
			// lblTimeInfoValue
			// 
			this.lblTimeInfoValue.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.lblTimeInfoValue.Location = new System.Drawing.Point(216, 171);
			this.lblTimeInfoValue.Name = "lblTimeInfoValue";
			this.lblTimeInfoValue.Size = new System.Drawing.Size(256, 16);
			this.lblTimeInfoValue.TabIndex = 49;
			this.lblTimeInfoValue.Text = "3 Min. 12 Sek.";
			// 
			// lblTransferRateValue
			// 
			this.lblTransferRateValue.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.lblTransferRateValue.Location = new System.Drawing.Point(216, 192);
			this.lblTransferRateValue.Name = "lblTransferRateValue";
			this.lblTransferRateValue.Size = new System.Drawing.Size(256, 16);
			this.lblTransferRateValue.TabIndex = 49;
			this.lblTransferRateValue.Text = "128 KB/Sek.";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.Location = new System.Drawing.Point(446, 272);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 23);
			this.btnCancel.TabIndex = 50;
			this.btnCancel.Text = "&Abbrechen";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// ProgressControl
			// 
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.lblGlobalProgress);
			this.Controls.Add(this.detailProgressBar);
			this.Controls.Add(this.globalProgressBar);
			this.Controls.Add(this.lblDetailProgress);
			this.Controls.Add(this.lblTransferRate);
			this.Controls.Add(this.lblTimeInfo);
			this.Controls.Add(this.lblTimeInfoValue);
			this.Controls.Add(this.lblTransferRateValue);
			this.Name = "ProgressControl";
			this.Size = new System.Drawing.Size(544, 304);
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Event when cancel button is clicked.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Only subscribers are notified; the control itself does not stop or disable anything
			// on cancel.
			if (this.Canceled != null)
				this.Canceled(this,System.EventArgs.Empty);
		
		}

		#region Language

		private void OnLanguageChanged(object sender, System.EventArgs e)
		{
			// Reloads the captions and unit strings in the new language; the shown numeric values
			// keep their old unit text until the next progress update.
			RefreshControls();
		}

		#endregion

		#region Events Forwarded
		/// <summary>
		/// Erreignis das auftritt wenn 'Abbrechen' gedrückt wird.
		/// </summary>
		public event System.EventHandler Canceled;
		#endregion



	}
}
