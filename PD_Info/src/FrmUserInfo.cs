using System;
using System.Windows.Forms;
using System.Xml;
using Evberen.Utility.Misc;
using PDInfoManager;

namespace PD_Info
{
	/// <summary>
	/// Modal dialog for the machine details kept with the data (pdinfo/data/userinfo); OK writes
	/// them into Manager.Data, Cancel leaves the data as they are.
	/// </summary>
	public class FrmUserInfo : Form
	{
		private System.Windows.Forms.Label lblUserName;
		private System.Windows.Forms.Label lblMachineName;
		private System.Windows.Forms.Label lblControllerHardware;
		private System.Windows.Forms.Label lblComment;
		private System.Windows.Forms.TextBox txtUserName;
		private System.Windows.Forms.TextBox txtMachineName;
		private System.Windows.Forms.TextBox txtControllerHardware;
		private System.Windows.Forms.TextBox txtComment;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public FrmUserInfo()
		{
			InitializeComponent();

			XmlNode userInfo = Manager.Instance.Data.GetUserInfo();
			txtUserName.Text = XmlHelper.GetValueByPath(userInfo, "username", Environment.UserName);
			txtMachineName.Text = XmlHelper.GetValueByPath(userInfo, "machinename", "");
			txtControllerHardware.Text = XmlHelper.GetValueByPath(userInfo, "controllerhardware", "");
			txtComment.Text = XmlHelper.GetValueByPath(userInfo, "comment", "");
		}

		/// <summary>
		/// Same element names as the user data page of PDI_UserData.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			XmlDocument doc = new XmlDocument();
			XmlNode userInfo = doc.AppendChild(doc.CreateElement("userinfo"));
			userInfo.AppendChild(doc.CreateElement("username")).InnerText = txtUserName.Text;
			userInfo.AppendChild(doc.CreateElement("machinename")).InnerText = txtMachineName.Text;
			userInfo.AppendChild(doc.CreateElement("controllerhardware")).InnerText = txtControllerHardware.Text;
			userInfo.AppendChild(doc.CreateElement("comment")).InnerText = txtComment.Text;
			Manager.Instance.Data.SetUserInfo(doc.DocumentElement);
		}

		#region Vom Windows Form-Designer generierter Code
		private void InitializeComponent()
		{
			this.lblUserName = new System.Windows.Forms.Label();
			this.lblMachineName = new System.Windows.Forms.Label();
			this.lblControllerHardware = new System.Windows.Forms.Label();
			this.lblComment = new System.Windows.Forms.Label();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.txtMachineName = new System.Windows.Forms.TextBox();
			this.txtControllerHardware = new System.Windows.Forms.TextBox();
			this.txtComment = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labels
			// 
			this.lblUserName.Location = new System.Drawing.Point(8, 11);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new System.Drawing.Size(136, 16);
			this.lblUserName.Text = "User name:";
			this.lblMachineName.Location = new System.Drawing.Point(8, 39);
			this.lblMachineName.Name = "lblMachineName";
			this.lblMachineName.Size = new System.Drawing.Size(136, 16);
			this.lblMachineName.Text = "Machine name:";
			this.lblControllerHardware.Location = new System.Drawing.Point(8, 67);
			this.lblControllerHardware.Name = "lblControllerHardware";
			this.lblControllerHardware.Size = new System.Drawing.Size(136, 16);
			this.lblControllerHardware.Text = "Controller hardware:";
			this.lblComment.Location = new System.Drawing.Point(8, 95);
			this.lblComment.Name = "lblComment";
			this.lblComment.Size = new System.Drawing.Size(136, 16);
			this.lblComment.Text = "Comment:";
			// 
			// text boxes
			// 
			this.txtUserName.Location = new System.Drawing.Point(152, 8);
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new System.Drawing.Size(232, 20);
			this.txtUserName.TabIndex = 0;
			this.txtMachineName.Location = new System.Drawing.Point(152, 36);
			this.txtMachineName.Name = "txtMachineName";
			this.txtMachineName.Size = new System.Drawing.Size(232, 20);
			this.txtMachineName.TabIndex = 1;
			this.txtControllerHardware.Location = new System.Drawing.Point(152, 64);
			this.txtControllerHardware.Name = "txtControllerHardware";
			this.txtControllerHardware.Size = new System.Drawing.Size(232, 20);
			this.txtControllerHardware.TabIndex = 2;
			this.txtComment.Location = new System.Drawing.Point(152, 92);
			this.txtComment.Multiline = true;
			this.txtComment.Name = "txtComment";
			this.txtComment.Size = new System.Drawing.Size(232, 64);
			this.txtComment.TabIndex = 3;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(216, 168);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 23);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(304, 168);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 23);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "Cancel";
			// 
			// FrmUserInfo
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(392, 200);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.lblUserName, this.lblMachineName, this.lblControllerHardware, this.lblComment,
				this.txtUserName, this.txtMachineName, this.txtControllerHardware, this.txtComment,
				this.btnOK, this.btnCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmUserInfo";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Controller information";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
