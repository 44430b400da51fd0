namespace PDI_UserData {
    partial class CtrlPlugInUserData {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        private void InitializeComponent() {
            this.lblComment = new System.Windows.Forms.Label();
            this.txtComment = new System.Windows.Forms.TextBox();
            this.lblControllerHardware = new System.Windows.Forms.Label();
            this.txtControllerHardware = new System.Windows.Forms.TextBox();
            this.lblMachineName = new System.Windows.Forms.Label();
            this.txtMachineName = new System.Windows.Forms.TextBox();
            this.lblUserName = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.lblTimestamp = new System.Windows.Forms.Label();
            this.lblDatatime = new System.Windows.Forms.Label();
            this.lblControllerHardwareMax4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblComment
            // 
            this.lblComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblComment.Location = new System.Drawing.Point(8, 176);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(440, 16);
            this.lblComment.TabIndex = 26;
            this.lblComment.Text = "Comment:";
            // 
            // txtComment
            // 
            this.txtComment.AcceptsReturn = true;
            this.txtComment.AcceptsTab = true;
            this.txtComment.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtComment.Location = new System.Drawing.Point(8, 192);
            this.txtComment.MaxLength = 2097152;
            this.txtComment.Multiline = true;
            this.txtComment.Name = "txtComment";
            this.txtComment.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtComment.Size = new System.Drawing.Size(440, 80);
            this.txtComment.TabIndex = 25;
            this.txtComment.Text = "";
            // 
            // lblControllerHardware
            // 
            this.lblControllerHardware.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblControllerHardware.Location = new System.Drawing.Point(8, 128);
            this.lblControllerHardware.Name = "lblControllerHardware";
            this.lblControllerHardware.Size = new System.Drawing.Size(440, 16);
            this.lblControllerHardware.TabIndex = 24;
            this.lblControllerHardware.Text = "Hardwarecode of controller:";
            // 
            // txtControllerHardware
            // 
            this.txtControllerHardware.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtControllerHardware.Location = new System.Drawing.Point(8, 144);
            this.txtControllerHardware.Name = "txtControllerHardware";
            this.txtControllerHardware.Size = new System.Drawing.Size(440, 20);
            this.txtControllerHardware.TabIndex = 23;
            this.txtControllerHardware.Text = "";
            // 
            // lblMachineName
            // 
            this.lblMachineName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMachineName.Location = new System.Drawing.Point(8, 80);
            this.lblMachineName.Name = "lblMachineName";
            this.lblMachineName.Size = new System.Drawing.Size(440, 16);
            this.lblMachineName.TabIndex = 22;
            this.lblMachineName.Text = "Controller title:";
            // 
            // txtMachineName
            // 
            this.txtMachineName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtMachineName.Location = new System.Drawing.Point(8, 96);
            this.txtMachineName.Name = "txtMachineName";
            this.txtMachineName.Size = new System.Drawing.Size(440, 20);
            this.txtMachineName.TabIndex = 21;
            this.txtMachineName.Text = "";
            // 
            // lblUserName
            // 
            this.lblUserName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblUserName.Location = new System.Drawing.Point(8, 32);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(440, 16);
            this.lblUserName.TabIndex = 20;
            this.lblUserName.Text = "User:";
            // 
            // txtUserName
            // 
            this.txtUserName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtUserName.Location = new System.Drawing.Point(8, 48);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(440, 20);
            this.txtUserName.TabIndex = 19;
            this.txtUserName.Text = "";
            // 
            // lblTimestamp
            // 
            this.lblTimestamp.Location = new System.Drawing.Point(8, 8);
            this.lblTimestamp.Name = "lblTimestamp";
            this.lblTimestamp.Size = new System.Drawing.Size(128, 16);
            this.lblTimestamp.TabIndex = 18;
            this.lblTimestamp.Text = "Data collected:";
            // 
            // lblDatatime
            // 
            this.lblDatatime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDatatime.Location = new System.Drawing.Point(144, 8);
            this.lblDatatime.Name = "lblDatatime";
            this.lblDatatime.Size = new System.Drawing.Size(296, 16);
            this.lblDatatime.TabIndex = 27;
            this.lblDatatime.Text = "2005-01-10 15:00";
            // 
            // lblControllerHardwareMax4
            // 
            this.lblControllerHardwareMax4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblControllerHardwareMax4.Location = new System.Drawing.Point(8, 128);
            this.lblControllerHardwareMax4.Name = "lblControllerHardwareMax4";
            this.lblControllerHardwareMax4.Size = new System.Drawing.Size(440, 16);
            this.lblControllerHardwareMax4.TabIndex = 28;
            this.lblControllerHardwareMax4.Text = "Hardwarecode of the controller (see logistical type plate; front side MAx-4; HW: " +
                "...)";
            // 
            // CtrlPlugInUserData
            // 
            this.Controls.Add(this.lblControllerHardwareMax4);
            this.Controls.Add(this.lblDatatime);
            this.Controls.Add(this.lblComment);
            this.Controls.Add(this.txtComment);
            this.Controls.Add(this.lblControllerHardware);
            this.Controls.Add(this.txtControllerHardware);
            this.Controls.Add(this.lblMachineName);
            this.Controls.Add(this.txtMachineName);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.lblTimestamp);
            this.Name = "CtrlPlugInUserData";
            this.Size = new System.Drawing.Size(456, 280);
            this.Load += new System.EventHandler(this.CtrlPlugInUserData_Load);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lblComment;
        private System.Windows.Forms.TextBox txtComment;
        private System.Windows.Forms.Label lblControllerHardware;
        private System.Windows.Forms.TextBox txtControllerHardware;
        private System.Windows.Forms.Label lblMachineName;
        private System.Windows.Forms.TextBox txtMachineName;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label lblTimestamp;
        private System.Windows.Forms.Label lblDatatime;
        private System.Windows.Forms.Label lblControllerHardwareMax4;
        #endregion
    }
}
