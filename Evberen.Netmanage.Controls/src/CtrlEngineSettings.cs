/*
 * Presents the engine's auto-refresh, signal and auto-remove settings as a WinForms panel, and
 * moves them between its text boxes and check boxes and coreEntry.EngineSettings. Init loads the
 * stored settings and shows each time value in whole seconds. SaveSettings reads the boxes back,
 * converts them to milliseconds and saves. Either the CoreEntry constructor or Init must set
 * coreEntry before SaveSettings runs. The control registers with MultiLanguageManager when
 * constructed and unregisters in Dispose.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Evberen.Netmanage.Core;
using Evberen.Netmanage.Controls.TextBoxes;
using Evberen.Utility.MultiLanguage;

namespace Evberen.Netmanage.Controls
{
    public class CtrlEngineSettings : UserControl, IMultiLanguageRoot
    {
        /// <summary>
        /// Source and target of every setting; set by the CoreEntry constructor and replaced on
        /// each Init call.
        /// </summary>
        private CoreEntry coreEntry;        
        private System.Windows.Forms.GroupBox grpAutoRefresh;
        private System.Windows.Forms.CheckBox chkAutorefreshEnable;
        private System.Windows.Forms.Label lblAutorefreshInterval;
        private System.Windows.Forms.GroupBox grpSignal;
        private System.Windows.Forms.Label lblSignalTimeout;
        private System.Windows.Forms.GroupBox grpAutoremove;
        private System.Windows.Forms.Label lblAutoremoveTimeout;
        private System.Windows.Forms.CheckBox chkAutoremoveEnable;
        private IntegerTextBox txtAutorefreshInterval;
        private IntegerTextBox txtSignalTimeout;
        private IntegerTextBox txtAutoremoveTimeout;

        public CtrlEngineSettings(CoreEntry coreEntry)
            : this()
        {
            this.coreEntry = coreEntry;
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public CtrlEngineSettings()
        {
            // This call is required by the Windows.Forms Form Designer.
            InitializeComponent();

            //
            // Check Flags
            //
            txtAutorefreshInterval.Flags |= 3;
            // These OR operations run after InitializeComponent, so the added bits combine with
            // the Flags value 65536 assigned there instead of replacing it.
            txtSignalTimeout.Flags |= 3;
            txtAutoremoveTimeout.Flags |= 3;

            txtAutorefreshInterval.Flags |= 12;
            txtSignalTimeout.Flags |= 12;
            txtAutoremoveTimeout.Flags |= 12;

            txtAutorefreshInterval.Flags |= 192;
            txtSignalTimeout.Flags |= 192;
            txtAutoremoveTimeout.Flags |= 192;

            MultiLanguageManager.Instance.RegisterControl(this);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Undoes the registration made in the constructor; it runs only on an explicit
                // dispose, not during finalization.
                MultiLanguageManager.Instance.UnRegisterControl(this);

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.grpAutoRefresh = new System.Windows.Forms.GroupBox();
            this.txtAutorefreshInterval = new Evberen.Netmanage.Controls.TextBoxes.IntegerTextBox();
            this.lblAutorefreshInterval = new System.Windows.Forms.Label();
            this.chkAutorefreshEnable = new System.Windows.Forms.CheckBox();
            this.grpSignal = new System.Windows.Forms.GroupBox();
            this.lblSignalTimeout = new System.Windows.Forms.Label();
            this.txtSignalTimeout = new Evberen.Netmanage.Controls.TextBoxes.IntegerTextBox();
            this.grpAutoremove = new System.Windows.Forms.GroupBox();
            this.lblAutoremoveTimeout = new System.Windows.Forms.Label();
            this.chkAutoremoveEnable = new System.Windows.Forms.CheckBox();
            this.txtAutoremoveTimeout = new Evberen.Netmanage.Controls.TextBoxes.IntegerTextBox();
            this.grpAutoRefresh.SuspendLayout();
            this.grpSignal.SuspendLayout();
            this.grpAutoremove.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpAutoRefresh
            // 
            this.grpAutoRefresh.Controls.Add(this.txtAutorefreshInterval);
            this.grpAutoRefresh.Controls.Add(this.lblAutorefreshInterval);
            this.grpAutoRefresh.Controls.Add(this.chkAutorefreshEnable);
            this.grpAutoRefresh.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpAutoRefresh.Location = new System.Drawing.Point(0, 0);
            this.grpAutoRefresh.Name = "grpAutoRefresh";
            this.grpAutoRefresh.Size = new System.Drawing.Size(249, 96);
            this.grpAutoRefresh.TabIndex = 0;
            this.grpAutoRefresh.TabStop = false;
            this.grpAutoRefresh.Text = "Auto refresh:  ";
            // 
            // txtAutorefreshInterval
            // 
            this.txtAutorefreshInterval.AllowNegative = false;
            this.txtAutorefreshInterval.DigitsInGroup = 0;
            this.txtAutorefreshInterval.Flags = 65536;
            this.txtAutorefreshInterval.Location = new System.Drawing.Point(16, 64);
            this.txtAutorefreshInterval.MaxDecimalPlaces = 0;
            this.txtAutorefreshInterval.MaxWholeDigits = 5;
            this.txtAutorefreshInterval.Name = "txtAutorefreshInterval";
            this.txtAutorefreshInterval.Prefix = "";
            this.txtAutorefreshInterval.RangeMax = 86400;
            this.txtAutorefreshInterval.RangeMin = 1;
            this.txtAutorefreshInterval.Size = new System.Drawing.Size(120, 20);
            this.txtAutorefreshInterval.TabIndex = 2;            
            // 
            // lblAutorefreshInterval
            // 
            this.lblAutorefreshInterval.Location = new System.Drawing.Point(16, 48);
            this.lblAutorefreshInterval.Name = "lblAutorefreshInterval";
            this.lblAutorefreshInterval.Size = new System.Drawing.Size(224, 16);
            this.lblAutorefreshInterval.TabIndex = 1;
            this.lblAutorefreshInterval.Text = "Interval (seconds):";
            // 
            // chkAutorefreshEnable
            // 
            this.chkAutorefreshEnable.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkAutorefreshEnable.Location = new System.Drawing.Point(16, 24);
            this.chkAutorefreshEnable.Name = "chkAutorefreshEnable";
            this.chkAutorefreshEnable.Size = new System.Drawing.Size(144, 16);
            this.chkAutorefreshEnable.TabIndex = 0;
            this.chkAutorefreshEnable.Text = "Enable";
            // 
            // grpSignal
            // 
            this.grpSignal.Controls.Add(this.lblSignalTimeout);
            this.grpSignal.Controls.Add(this.txtSignalTimeout);
            this.grpSignal.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpSignal.Location = new System.Drawing.Point(0, 104);
            this.grpSignal.Name = "grpSignal";
            this.grpSignal.Size = new System.Drawing.Size(249, 72);
            this.grpSignal.TabIndex = 1;
            this.grpSignal.TabStop = false;
            this.grpSignal.Text = "Signal:  ";
            // 
            // lblSignalTimeout
            // 
            this.lblSignalTimeout.Location = new System.Drawing.Point(16, 24);
            this.lblSignalTimeout.Name = "lblSignalTimeout";
            this.lblSignalTimeout.Size = new System.Drawing.Size(224, 16);
            this.lblSignalTimeout.TabIndex = 1;
            this.lblSignalTimeout.Text = "Timeout (seconds):";
            // 
            // txtSignalTimeout
            // 
            this.txtSignalTimeout.AllowNegative = false;
            this.txtSignalTimeout.DigitsInGroup = 0;
            this.txtSignalTimeout.Flags = 65536;
            this.txtSignalTimeout.Location = new System.Drawing.Point(16, 40);
            this.txtSignalTimeout.MaxDecimalPlaces = 0;
            this.txtSignalTimeout.MaxWholeDigits = 5;
            this.txtSignalTimeout.Name = "txtSignalTimeout";
            this.txtSignalTimeout.Prefix = "";
            this.txtSignalTimeout.RangeMax = 86400;
            this.txtSignalTimeout.RangeMin = 1;
            this.txtSignalTimeout.Size = new System.Drawing.Size(120, 20);
            this.txtSignalTimeout.TabIndex = 4;
            // 
            // grpAutoremove
            // 
            this.grpAutoremove.Controls.Add(this.lblAutoremoveTimeout);
            this.grpAutoremove.Controls.Add(this.chkAutoremoveEnable);
            this.grpAutoremove.Controls.Add(this.txtAutoremoveTimeout);
            this.grpAutoremove.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpAutoremove.Location = new System.Drawing.Point(0, 184);
            this.grpAutoremove.Name = "grpAutoremove";
            this.grpAutoremove.Size = new System.Drawing.Size(249, 96);
            this.grpAutoremove.TabIndex = 2;
            this.grpAutoremove.TabStop = false;
            this.grpAutoremove.Text = "Auto remove of inactive controller:  ";
            // 
            // lblAutoremoveTimeout
            // 
            this.lblAutoremoveTimeout.Location = new System.Drawing.Point(16, 48);
            this.lblAutoremoveTimeout.Name = "lblAutoremoveTimeout";
            this.lblAutoremoveTimeout.Size = new System.Drawing.Size(224, 16);
            this.lblAutoremoveTimeout.TabIndex = 1;
            this.lblAutoremoveTimeout.Text = "Timeout (seconds):";
            // 
            // chkAutoremoveEnable
            // 
            this.chkAutoremoveEnable.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkAutoremoveEnable.Location = new System.Drawing.Point(16, 24);
            this.chkAutoremoveEnable.Name = "chkAutoremoveEnable";
            this.chkAutoremoveEnable.Size = new System.Drawing.Size(144, 16);
            this.chkAutoremoveEnable.TabIndex = 6;
            this.chkAutoremoveEnable.Text = "Enable";
            // 
            // txtAutoremoveTimeout
            // 
            this.txtAutoremoveTimeout.AllowNegative = false;
            this.txtAutoremoveTimeout.DigitsInGroup = 0;
            this.txtAutoremoveTimeout.Flags = 65536;
            this.txtAutoremoveTimeout.Location = new System.Drawing.Point(16, 64);
            this.txtAutoremoveTimeout.MaxDecimalPlaces = 0;
            this.txtAutoremoveTimeout.MaxWholeDigits = 5;
            this.txtAutoremoveTimeout.Name = "txtAutoremoveTimeout";
            this.txtAutoremoveTimeout.Prefix = "";
            this.txtAutoremoveTimeout.RangeMax = 86400;
            this.txtAutoremoveTimeout.RangeMin = 0;
            this.txtAutoremoveTimeout.Size = new System.Drawing.Size(120, 20);
            this.txtAutoremoveTimeout.TabIndex = 8;            
            // 
            // CtrlEngineSettings
            // 
            this.Controls.Add(this.grpAutoremove);
            this.Controls.Add(this.grpSignal);
            this.Controls.Add(this.grpAutoRefresh);
            this.Name = "CtrlEngineSettings";
            this.Size = new System.Drawing.Size(256, 280);
            this.grpAutoRefresh.ResumeLayout(false);
            this.grpSignal.ResumeLayout(false);
            this.grpAutoremove.ResumeLayout(false);
            this.ResumeLayout(false);

        }             

        public void Init(CoreEntry coreEntry)
        {
            this.coreEntry = coreEntry;

            try
            {
                // Any failure while loading is swallowed, so the boxes then show whatever values
                // EngineSettings already holds.
                coreEntry.EngineSettings.Load();
            }
            catch { }

            // Stored values are milliseconds and are shown as seconds; integer division truncates,
            // so 1500 ms shows as 1.
            txtAutorefreshInterval.Text = (coreEntry.EngineSettings.AutoRefreshCommunicationInterval / 1000).ToString();
            chkAutorefreshEnable.Checked = coreEntry.EngineSettings.AutoRefreshEnabled;

            txtSignalTimeout.Text = (coreEntry.EngineSettings.SignalTimeout / 1000).ToString();

            txtAutoremoveTimeout.Text = (coreEntry.EngineSettings.DeleteTimeout / 1000).ToString();
            chkAutoremoveEnable.Checked = coreEntry.EngineSettings.AutoRemoveDeletableController;
        }

        public void SaveSettings()
        {
            // Converts seconds back to milliseconds: 30 becomes 30000, and the box maximum 86400
            // gives 86400000, which is within int range. int.Parse throws on text that is not an
            // integer, such as an empty box. Values assigned before such a failure stay in
            // EngineSettings in memory, but Save is not reached.
            coreEntry.EngineSettings.AutoRefreshCommunicationInterval = 1000 * int.Parse(txtAutorefreshInterval.Text);
            coreEntry.EngineSettings.AutoRefreshEnabled = chkAutorefreshEnable.Checked;

            coreEntry.EngineSettings.SignalTimeout = 1000 * int.Parse(txtSignalTimeout.Text);

            coreEntry.EngineSettings.DeleteTimeout = 1000 * int.Parse(txtAutoremoveTimeout.Text);
            coreEntry.EngineSettings.AutoRemoveDeletableController = chkAutoremoveEnable.Checked;

            coreEntry.EngineSettings.Save();
        }

        private void txtAutorefreshInterval_KeyPress(object sender, KeyPressEventArgs e)
        {
            
        }
    }
}
