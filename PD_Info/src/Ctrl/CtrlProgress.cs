/*
 * Progress page driven through the EventManager by addresses like
 * "progress[min=0,max=100,info='...']". Showing or updating it copies the min, max, position, info
 * and hideok parameters into the bar, the label and hideOK. While it is shown, the main-window and
 * print buttons are disabled, and hiding it enables them again. After Load, Manager progress
 * reports are also written straight into the bar. A hidden test panel runs a timer demo through
 * the same ShowPage path.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Evberen.Utility.Events;
using Evberen.Utility.Logger;
using PDInfoManager;

namespace PD_Info.Ctrl
{
	/// <summary>
	/// Summary description for CtrlProgress.
	/// </summary>
	public class CtrlProgress : UserControl, IEventPage
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnTestProgress;
		private System.Windows.Forms.Button btnTestDiagnostics;
		private System.Windows.Forms.Label lblProgress;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Timer timer;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Name under which the EventManager addresses this page.
		/// </summary>
		private string pagename = "progress";
		/// <summary>
		/// Returned by ApproveHide; true unless the last hideok parameter said otherwise.
		/// </summary>
		private bool hideOK=true;

		public CtrlProgress()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.Load += new EventHandler(CtrlProgress_Load);
		}

		private void CtrlProgress_Load(object sender, EventArgs e)
		{
			try
			{
				// Subscribing at Load rather than in the constructor; a failure is logged and the
				// page still works from parameters alone.
				Manager.Instance.CurrentComProgress += new Manager.ProgressHandler(this.OnPDInfoManagerProgressUpdate);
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
			this.lblProgress = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnTestDiagnostics = new System.Windows.Forms.Button();
			this.btnTestProgress = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblProgress
			// 
			this.lblProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblProgress.Location = new System.Drawing.Point(216, 168);
			this.lblProgress.Name = "lblProgress";
			this.lblProgress.Size = new System.Drawing.Size(416, 16);
			this.lblProgress.TabIndex = 1;
			this.lblProgress.Text = "Please wait ...";
			// 
			// progressBar
			// 
			this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.progressBar.Location = new System.Drawing.Point(216, 184);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(416, 23);
			this.progressBar.TabIndex = 2;
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.Add(this.btnTestDiagnostics);
			this.panel1.Controls.Add(this.btnTestProgress);
			this.panel1.Location = new System.Drawing.Point(224, 280);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(400, 100);
			this.panel1.TabIndex = 3;
			this.panel1.Visible = false;
			// 
			// btnTestDiagnostics
			// 
			this.btnTestDiagnostics.Location = new System.Drawing.Point(24, 56);
			this.btnTestDiagnostics.Name = "btnTestDiagnostics";
			this.btnTestDiagnostics.Size = new System.Drawing.Size(104, 23);
			this.btnTestDiagnostics.TabIndex = 1;
			this.btnTestDiagnostics.Text = "TestDiagnostics";
			this.btnTestDiagnostics.Click += new System.EventHandler(this.btnTestDiagnostics_Click);
			// 
			// btnTestProgress
			// 
			this.btnTestProgress.Location = new System.Drawing.Point(24, 16);
			this.btnTestProgress.Name = "btnTestProgress";
			this.btnTestProgress.Size = new System.Drawing.Size(104, 23);
			this.btnTestProgress.TabIndex = 0;
			this.btnTestProgress.Text = "TestProgress";
			this.btnTestProgress.Click += new System.EventHandler(this.btnTestProgress_Click);
			// 
			// panel2
			// 
			this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
			this.panel2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(235)), ((System.Byte)(235)), ((System.Byte)(235)));
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(168, 400);
			this.panel2.TabIndex = 32;
			// 
			// CtrlProgress
			// 
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.lblProgress);
			this.Name = "CtrlProgress";
			this.Size = new System.Drawing.Size(680, 400);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion	


		#region interface implementations

		#region IEventPage Members

		/// <summary>
		/// Parameters are applied before the buttons are disabled; HidePageEvent re-enables them.
		/// </summary>
		public virtual void ShowPageEvent(System.Collections.Hashtable parameters, bool isTop)
		{
			ParamPageEvent(parameters);	
            EventManager.Instance.ParamPage("basepage[btnmainwindow='disable',btnprint='disable']");
		}
		
		/// <summary>
		/// Every key is optional, and a missing key leaves its value as it was. Min and max are
		/// applied before position, so a new range is in place before the value is checked. Numbers
		/// that fail to parse, or that ProgressBar rejects as out of range, are silently ignored.
		/// </summary>
		public virtual void ParamPageEvent(System.Collections.Hashtable parameters)
		{
			string strMin = (string)parameters["min"];
			string strMax = (string)parameters["max"];
			string strPos = (string)parameters["position"];
			string strInfo = (string)parameters["info"];
			string strHide = (string)parameters["hideok"];
			
			if(strMin != null)
			{
				try{this.progressBar.Minimum = int.Parse(strMin);} catch(Exception){}
			} 
			
			if(strMax != null)
			{
				try{this.progressBar.Maximum = int.Parse(strMax);} catch(Exception){}
			} 
			
			if(strPos != null)
			{
				try{this.progressBar.Value = int.Parse(strPos);} catch(Exception){}				
			}
			
			if(strInfo != null)
				this.lblProgress.Text = strInfo;

			// Only the exact, case-sensitive text "true" allows hiding; any other given value
			// blocks it.
			if(strHide !=null)
				hideOK = strHide.CompareTo("true") == 0;
		}

		public void HidePageEvent()
		{
            EventManager.Instance.ParamPage("basepage[btnmainwindow='enable',btnprint='enable']");
		}

		public string Pagename
		{
			get {return pagename; }
		}
		#endregion

        #region temp
        private void btnTestProgress_Click(object sender, EventArgs e)
        {
            EventManager.Instance.ShowPage("progress[min=0,max=100, info='Bitte warten ich arbeite ...']");

            // Each tick fires every 400 ms.
            this.timer = new Timer();
            this.timer.Interval = 400;
            this.timer.Tick += new EventHandler(OnTick);
            this.timer.Start();
        }

        private void OnTick(object sender, EventArgs e)
        {
            // Each tick moves the bar by 10 through ShowPage and stops once the next step would
            // reach Maximum. For example, with max 100 and value 90, 100 >= 100 stops the timer
            // and resets the position to 0.
            if (this.progressBar.Value + 10 >= this.progressBar.Maximum)
            {
                this.timer.Stop();
                EventManager.Instance.ShowPage("progress[position=0, info='Fertig!']");
            }
            else
            {
                EventManager.Instance.ShowPage("progress[position=" + (this.progressBar.Value + 10) + "]");
            }
        }

        private void btnTestDiagnostics_Click(object sender, EventArgs e)
        {
            EventManager.Instance.ShowPage("[message='Testmessage.....']");
        }
        #endregion
        #region Manager callbacks
        // Manager Callbacks
        // Progress bar update
        private void OnPDInfoManagerProgressUpdate(uint permille)
        {
            // The value is written unscaled, so the bar's Minimum and Maximum must span it; a max
            // of 1000 covers the whole permille range.
            this.progressBar.Value = (int)permille;
        }
		#endregion

        #region IEventPage Members


        /// <summary>
        /// Lets a caller keep the progress page up until a parameter sets hideok to "true".
        /// </summary>
        public bool ApproveHide()
        {
            return this.hideOK;
        }

        public System.Collections.ArrayList GetDataIds() { return null; }


        #endregion

        public void DataChanged() {}
		#endregion
	}
}
