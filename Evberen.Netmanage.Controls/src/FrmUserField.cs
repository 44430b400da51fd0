using System;
using System.Windows.Forms;

using Evberen.Utility.MultiLanguage;

namespace Evberen.Netmanage.Controls
{
	/// <summary>
	/// Small dialog for one text value, such as a user field of a controller or the name of a
	/// favourite. The caption is the form's Text, the entered text is Value.
	/// </summary>
	public class FrmUserField : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblQuestion;
		private System.Windows.Forms.TextBox txtValue;
		private Evberen.Controls.Elements.XPButton btnOK;
		private Evberen.Controls.Elements.XPButton btnCancel;

		public FrmUserField()
		{
			InitializeComponent();

			MultiLanguageManager.Instance.RegisterControl(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				MultiLanguageManager.Instance.UnRegisterControl(this);
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.lblQuestion = new System.Windows.Forms.Label();
			this.txtValue = new System.Windows.Forms.TextBox();
			this.btnOK = new Evberen.Controls.Elements.XPButton();
			this.btnCancel = new Evberen.Controls.Elements.XPButton();
			this.SuspendLayout();
			// 
			// lblQuestion
			// 
			this.lblQuestion.Location = new System.Drawing.Point(8, 8);
			this.lblQuestion.Name = "lblQuestion";
			this.lblQuestion.Size = new System.Drawing.Size(264, 16);
			this.lblQuestion.TabIndex = 0;
			// 
			// txtValue
			// 
			this.txtValue.Location = new System.Drawing.Point(8, 28);
			this.txtValue.Name = "txtValue";
			this.txtValue.Size = new System.Drawing.Size(264, 20);
			this.txtValue.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(104, 60);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 24);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "&OK";
			// 
			// btnCancel
			// 
			this.btnCancel.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(192, 60);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "&Cancel";
			// 
			// FrmUserField
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(280, 92);
			this.Controls.Add(this.lblQuestion);
			this.Controls.Add(this.txtValue);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmUserField";
			this.ShowInTaskbar = false;
			// Left and Top are set by the callers, around the cursor.
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The text shown above the input box.
		/// </summary>
		public string Question
		{
			get { return lblQuestion.Text; }
			set { lblQuestion.Text = value; }
		}

		public string Value
		{
			get { return txtValue.Text; }
			set { txtValue.Text = value; }
		}
	}
}
