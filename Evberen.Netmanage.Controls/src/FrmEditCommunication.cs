/*
 * Shows a modal dialog where the user edits a controller's IP address, subnet mask and gateway,
 * then sends the result through CoreEntry. The static EditCommunication clones the controller and
 * fills the three text boxes from the clone's fields. It disables OK when
 * RemoteCommunicationAccess is "0" or IsP600 returns true, and enables the file checkbox only when
 * that access value is "2". When ShowDialog returns OK, it passes the typed strings and one shared
 * write flag to coreEntry.EditCommunication, keyed by the MAC address. The form registers with
 * MultiLanguageManager when constructed and unregisters when disposed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Evberen.Netmanage.Core;
using Evberen.Netmanage.Core.Controller;

using Evberen.Utility.MultiLanguage;

namespace Evberen.Netmanage.Controls
{
    /// <summary>
    /// Dialog for a controller's IP address, subnet mask and gateway. It is driven through
    /// EditCommunication.
    /// </summary>
    public class FrmEditCommunication : System.Windows.Forms.Form
    {
        #region forms controls
        private System.Windows.Forms.CheckBox chkWriteToConfigurationFile;
        private System.Windows.Forms.GroupBox grpParameters;
        private System.Windows.Forms.TextBox txtGateway;
        private System.Windows.Forms.Label lblGateway;
        private System.Windows.Forms.TextBox txtSubnetMask;
        private System.Windows.Forms.Label lblSubnetMask;
        private System.Windows.Forms.TextBox txtIpAddress;
        private System.Windows.Forms.Label lblIpAddress;
        private Evberen.Controls.Elements.XPButton btnOK;
        private Evberen.Controls.Elements.XPButton btnCancel;

        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public FrmEditCommunication()
        {
            InitializeComponent();

            // The form registers after InitializeComponent, so its child controls already exist at
            // that point, and Dispose undoes the registration.
            MultiLanguageManager.Instance.RegisterControl(this);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unregistering happens only on an explicit Dispose (disposing true), which pairs
                // it with the constructor's RegisterControl.
                MultiLanguageManager.Instance.UnRegisterControl(this);

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.chkWriteToConfigurationFile = new System.Windows.Forms.CheckBox();
            this.grpParameters = new System.Windows.Forms.GroupBox();
            this.txtGateway = new System.Windows.Forms.TextBox();
            this.lblGateway = new System.Windows.Forms.Label();
            this.txtSubnetMask = new System.Windows.Forms.TextBox();
            this.lblSubnetMask = new System.Windows.Forms.Label();
            this.txtIpAddress = new System.Windows.Forms.TextBox();
            this.lblIpAddress = new System.Windows.Forms.Label();
            this.btnOK = new Evberen.Controls.Elements.XPButton();
            this.btnCancel = new Evberen.Controls.Elements.XPButton();
            this.grpParameters.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkWriteToConfigurationFile
            // 
            this.chkWriteToConfigurationFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkWriteToConfigurationFile.Location = new System.Drawing.Point(25, 203);
            this.chkWriteToConfigurationFile.Name = "chkWriteToConfigurationFile";
            this.chkWriteToConfigurationFile.Size = new System.Drawing.Size(336, 16);
            this.chkWriteToConfigurationFile.TabIndex = 49;
            this.chkWriteToConfigurationFile.Text = "Write to configuration file (Customer.par)";
            // 
            // grpParameters
            // 
            this.grpParameters.Controls.Add(this.txtGateway);
            this.grpParameters.Controls.Add(this.lblGateway);
            this.grpParameters.Controls.Add(this.txtSubnetMask);
            this.grpParameters.Controls.Add(this.lblSubnetMask);
            this.grpParameters.Controls.Add(this.txtIpAddress);
            this.grpParameters.Controls.Add(this.lblIpAddress);
            this.grpParameters.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.grpParameters.Location = new System.Drawing.Point(8, 16);
            this.grpParameters.Name = "grpParameters";
            this.grpParameters.Size = new System.Drawing.Size(360, 176);
            this.grpParameters.TabIndex = 48;
            this.grpParameters.TabStop = false;
            this.grpParameters.Text = "Changeable parameters:  ";
            // 
            // txtGateway
            // 
            this.txtGateway.Location = new System.Drawing.Point(16, 136);
            this.txtGateway.Name = "txtGateway";
            this.txtGateway.Size = new System.Drawing.Size(160, 20);
            this.txtGateway.TabIndex = 5;
            this.txtGateway.Text = "0.0.0.0";
            // 
            // lblGateway
            // 
            this.lblGateway.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblGateway.Location = new System.Drawing.Point(16, 120);
            this.lblGateway.Name = "lblGateway";
            this.lblGateway.Size = new System.Drawing.Size(112, 16);
            this.lblGateway.TabIndex = 4;
            this.lblGateway.Text = "Gateway:";
            // 
            // txtSubnetMask
            // 
            this.txtSubnetMask.Location = new System.Drawing.Point(16, 88);
            this.txtSubnetMask.Name = "txtSubnetMask";
            this.txtSubnetMask.Size = new System.Drawing.Size(160, 20);
            this.txtSubnetMask.TabIndex = 3;
            this.txtSubnetMask.Text = "0.0.0.0";
            // 
            // lblSubnetMask
            // 
            this.lblSubnetMask.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblSubnetMask.Location = new System.Drawing.Point(16, 72);
            this.lblSubnetMask.Name = "lblSubnetMask";
            this.lblSubnetMask.Size = new System.Drawing.Size(112, 16);
            this.lblSubnetMask.TabIndex = 2;
            this.lblSubnetMask.Text = "SubnetMask:";
            // 
            // txtIpAddress
            // 
            this.txtIpAddress.Location = new System.Drawing.Point(16, 40);
            this.txtIpAddress.Name = "txtIpAddress";
            this.txtIpAddress.Size = new System.Drawing.Size(160, 20);
            this.txtIpAddress.TabIndex = 1;
            this.txtIpAddress.Text = "0.0.0.0";
            // 
            // lblIpAddress
            // 
            this.lblIpAddress.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblIpAddress.Location = new System.Drawing.Point(16, 24);
            this.lblIpAddress.Name = "lblIpAddress";
            this.lblIpAddress.Size = new System.Drawing.Size(112, 16);
            this.lblIpAddress.TabIndex = 0;
            this.lblIpAddress.Text = "IP-Address:";
            // 
            // btnOK
            // 
            this.btnOK.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.btnOK.Location = new System.Drawing.Point(199, 247);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 24);
            this.btnOK.TabIndex = 50;
            this.btnOK.Text = "&OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(287, 247);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 24);
            this.btnCancel.TabIndex = 50;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // FrmEditCommunication
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(376, 278);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.chkWriteToConfigurationFile);
            this.Controls.Add(this.grpParameters);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmEditCommunication";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Edit Communication Parameters";
            this.grpParameters.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// These properties pass text through unchanged; no address format is checked here.
        /// </summary>
        public string IPAddress
        {
            get { return txtIpAddress.Text; }
            set { txtIpAddress.Text = value; }
        }

        public string SubnetMask
        {
            get { return txtSubnetMask.Text; }
            set { txtSubnetMask.Text = value; }
        }

        public string Gateway
        {
            get { return txtGateway.Text; }
            set { txtGateway.Text = value; }
        }

        public bool WriteToConfigurationFile
        {
            get { return chkWriteToConfigurationFile.Checked; }
            set { chkWriteToConfigurationFile.Checked = value; }
        }

        /// <summary>
        /// This is exposed so EditCommunication can disable OK. With OK disabled, the dialog can
        /// still close, but never with DialogResult.OK, so no change is sent.
        /// </summary>
        public Evberen.Controls.Elements.XPButton OkButton
        {
            get { return btnOK; }
        }

        public CheckBox WriteToConfigurationFileCheckBox
        {
            get { return chkWriteToConfigurationFile; }
        }

        /// <summary>
        /// Only the clone is read here, so the controller passed in is never modified by this
        /// method.
        /// </summary>
        public static void EditCommunication(CoreEntry coreEntry, Controller controller)
        {
            //
            // Clone controller.
            // indicated controller is result of clone and not
            // original controller.
            //
            Controller controllerClone = (Controller)controller.Clone();

            FrmEditCommunication frmEditCommunication = new FrmEditCommunication();

            // The fields are copied into the boxes as stored strings, so whatever format the
            // controller holds is what the user sees and edits.
            frmEditCommunication.IPAddress = controllerClone["IP_Address"];
            frmEditCommunication.SubnetMask = controllerClone["IP_SubNetMask"];
            frmEditCommunication.Gateway = controllerClone["IP_Gateway"];

            //
            // Check if changing of Communication Paramter is possible.
            //
            if (controllerClone["RemoteCommunicationAccess"] == "0" ||
                controllerClone.IsP600())
            {
                // With remote access "0" or IsP600 true, the user can view the values but cannot
                // submit them.
                frmEditCommunication.OkButton.Enabled = false;
            }

            bool bWriteToConfigurationFileCheckBoxEnabled = false;

            // The file option is available only when RemoteCommunicationAccess is "2". Otherwise
            // the box stays unchecked, which gives writeToFlash 1.
            bWriteToConfigurationFileCheckBoxEnabled =
                controllerClone["RemoteCommunicationAccess"] == "2" ? true : false;

            // For example, with access "1" OK stays enabled but the box is disabled and unchecked,
            // so a submit sends writeToFlash 1.
            frmEditCommunication.WriteToConfigurationFileCheckBox.Enabled = bWriteToConfigurationFileCheckBoxEnabled;

            //
            // Display window.
            //
            DialogResult dr = frmEditCommunication.ShowDialog();
            // Cancel, Escape or closing the window leave a result other than OK, so nothing
            // reaches coreEntry.
            if (dr == DialogResult.OK)
            {
                // 2 when writing to the configuration file, otherwise 1. The same flag goes with
                // all four values.
                int writeToFlash =
                    frmEditCommunication.WriteToConfigurationFile ? 2 : 1;


                // Changes are applied by MAC address through coreEntry, not to the clone. The
                // NetBIOS name is sent back unchanged.
                coreEntry.EditCommunication(controllerClone["MacAddress"], // MAC Address
                    coreEntry.EngineSettings.EditCommunicationUser,     // User Name
                    coreEntry.EngineSettings.EditCommunicationPassword, // Password
                    frmEditCommunication.IPAddress,
                    writeToFlash,
                    frmEditCommunication.SubnetMask,
                    writeToFlash,
                    frmEditCommunication.Gateway,
                    writeToFlash,
                    controllerClone["NetbiosName"],
                    writeToFlash);
            }

            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
            frmEditCommunication.Dispose();
        }

        /// <summary>
        /// ShowDialog returns this value, and EditCommunication applies changes only on OK.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // Setting DialogResult on a modal form ends ShowDialog with this value, and Close asks
            // for the same end.
            DialogResult = DialogResult.OK;

            Close();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // btnCancel already has DialogResult.Cancel from the designer, and this handler sets
            // the same value explicitly before closing.
            DialogResult = DialogResult.Cancel;

            Close();
        }
    }
}
