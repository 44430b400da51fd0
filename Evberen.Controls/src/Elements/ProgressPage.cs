using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Evberen.Utility.Misc;
using Evberen.Utility.Events;
using Evberen.Utility.MultiLanguage;

namespace Evberen.Controls.Elements
{
	/// <summary>
	/// Zeigt ein größeres Fortschritts-Formular mit Standardelementen einer Fotschrittsanzeige
	/// </summary>
	public class ProgressPage : System.Windows.Forms.UserControl,IEventPage,IMultiLanguageRoot
	{
		private System.Windows.Forms.Label lblGlobalProgress;
		private System.Windows.Forms.ProgressBar detailProgressBar;
		private System.Windows.Forms.ProgressBar globalProgressBar;
		private System.Windows.Forms.Label lblDetailProgress;
		private System.Windows.Forms.Label lblInfo;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		public ProgressPage()
		{
			InitializeComponent();
			lblInfo.Text="";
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
		/// Benutzte Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null)
					components.Dispose();
			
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
			this.SuspendLayout();
			// 
			// lblGlobalProgress
			// 
			this.lblGlobalProgress.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.lblGlobalProgress.Location = new System.Drawing.Point(80, 144);
			this.lblGlobalProgress.Name = "lblGlobalProgress";
			this.lblGlobalProgress.Size = new System.Drawing.Size(456, 16);
			this.lblGlobalProgress.TabIndex = 47;
			this.lblGlobalProgress.Text = "Overall Progress:";
			// 
			// detailProgressBar
			// 
			this.detailProgressBar.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.detailProgressBar.Location = new System.Drawing.Point(80, 112);
			this.detailProgressBar.Name = "detailProgressBar";
			this.detailProgressBar.Size = new System.Drawing.Size(456, 24);
			this.detailProgressBar.TabIndex = 45;
			// 
			// globalProgressBar
			// 
			this.globalProgressBar.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.globalProgressBar.Location = new System.Drawing.Point(80, 160);
			this.globalProgressBar.Name = "globalProgressBar";
			this.globalProgressBar.Size = new System.Drawing.Size(456, 24);
			this.globalProgressBar.TabIndex = 44;
			// 
			// lblDetailProgress
			// 
			this.lblDetailProgress.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.lblDetailProgress.Location = new System.Drawing.Point(80, 96);
			this.lblDetailProgress.Name = "lblDetailProgress";
			this.lblDetailProgress.Size = new System.Drawing.Size(456, 16);
			this.lblDetailProgress.TabIndex = 46;
			this.lblDetailProgress.Text = "Single Step Progress:";
			// 
			// lblInfo
			// 
			this.lblInfo.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.lblInfo.Location = new System.Drawing.Point(80, 200);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(456, 48);
			this.lblInfo.TabIndex = 48;
			this.lblInfo.Text = "InformationText";
			this.lblInfo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// ProgressPage
			// 
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.lblGlobalProgress);
			this.Controls.Add(this.detailProgressBar);
			this.Controls.Add(this.globalProgressBar);
			this.Controls.Add(this.lblDetailProgress);
			this.Name = "ProgressPage";
			this.Size = new System.Drawing.Size(608, 344);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Liest den Namen der Seite aus (siehe IEventPage.Pagename).
		/// </summary>
		public string Pagename
		{
			get {return "ProgressPage";}
		}


		/// <summary>
		/// Einstellungen vor der Anzeige vornehmen.
		/// </summary>
		/// <param name="parameters">Parameter.</param>
		/// <param name="isTop">Einen Hinweis, ob die Basepage die oberste Page ist.</param>
		public void ShowPageEvent(Hashtable parameters, bool isTop)
		{
			string tooltip="";
			// Each display of the page resets the base page tooltip to an empty string.
			EventManager.Instance.ParamPage(@"basepage[tooltip="""+tooltip+@"""]");
		}


		private void OnLanguageChanged(object sender, System.EventArgs e)
		{
		}


		/// <summary>
		/// Liefert die Ids der angezeigten Daten (siehe IEventPage.GetDataIds); diese Seite hat keine.
		/// </summary>
		public System.Collections.ArrayList GetDataIds()
		{
			// Returns null rather than an empty list, so callers must handle a null result.
			return null;
		}


		/// <summary>
		/// Mitteilung, daß Daten verändert wurden.
		/// </summary>
		public void DataChanged()
		{
		}


		
		/// <summary>
		/// Parameter lesen und setzen.
		/// </summary>
		/// <param name="parameters">Parameter.</param>
		public void ParamPageEvent(Hashtable parameters)
		{
			if(parameters["DetailProgressLabelText"]!=null)
			{
				DetailProgressLabel.Text=(string)parameters["DetailProgressLabelText"];
			}
			if(parameters["GlobalProgressLabelText"]!=null)
			{
				GlobalProgressLabel.Text=(string)parameters["GlobalProgressLabelText"];
			}
			if(parameters["InfoLabelText"]!=null)
			{
				lblInfo.Text=(string)parameters["InfoLabelText"];
			}
			// Numeric parameters arrive as strings; unparsable values or values rejected by the
			// ProgressBar are silently ignored, and the other parameters are still applied.
			if(parameters["DetailProgressBarMin"]!=null)
			{
				try{
					DetailProgressBar.Minimum=int.Parse((string)parameters["DetailProgressBarMin"]);
				}
				catch
				{
				}
			}
			if(parameters["DetailProgressBarMax"]!=null)
			{
				try{
					DetailProgressBar.Maximum=int.Parse((string)parameters["DetailProgressBarMax"]);
				}
				catch
				{
				}
			}
			if(parameters["GlobalProgressBarMin"]!=null)
			{
				try{
					GlobalProgressBar.Minimum=int.Parse((string)parameters["GlobalProgressBarMin"]);
				}
				catch
				{
				}
			}
			if(parameters["GlobalProgressBarMax"]!=null)
			{
				try{
					GlobalProgressBar.Maximum=int.Parse((string)parameters["GlobalProgressBarMax"]);
				}
				catch
				{
				}
			}
			if(parameters["DetailProgressBarValue"]!=null)
			{
				try{
					DetailProgressBar.Value=int.Parse((string)parameters["DetailProgressBarValue"]);
				}
				catch
				{
				}
			}
			if(parameters["GlobalProgressBarValue"]!=null)
			{
				try{
					GlobalProgressBar.Value=int.Parse((string)parameters["GlobalProgressBarValue"]);
				}
				catch
				{
				}
			}
			if(parameters["DetailProgressBarVisible"]!=null)
			{
				// Only the exact lowercase string "true" shows the bar and its label; any other
				// text, such as "True", hides both.
				DetailProgressLabel.Visible=((string)parameters["DetailProgressBarVisible"]=="true");
				DetailProgressBar.Visible=((string)parameters["DetailProgressBarVisible"]=="true");
			}
			if(parameters["GlobalProgressBarVisible"]!=null)
			{
				GlobalProgressLabel.Visible=((string)parameters["GlobalProgressBarVisible"]=="true");
				GlobalProgressBar.Visible=((string)parameters["GlobalProgressBarVisible"]=="true");
			}
			
		}


		/// <summary>
		/// Darf diese Seite verlassen werden bzw. müssen noch Arbeiten erledigt werden?
		/// </summary>
		public bool ApproveHide()
		{
			return true;
		}


		/// <summary>
		/// Einstellungen vor dem Verlassen der Seite vornehmen.
		/// </summary>
		public void HidePageEvent()
		{
		}
	}
}
