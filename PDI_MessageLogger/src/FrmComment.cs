using System;
using System.Windows.Forms;

namespace PDI_MessageLogger
{
	/// <summary>
	/// Dialog to edit the comment of a message logger entry; Content holds the edited text
	/// after OK.
	/// </summary>
	public class FrmComment : Form
	{
		private TextBox txtComment;
		private Button btnOk;
		private Button btnCancel;

		public FrmComment(string comment)
		{
			InitializeComponent();
			txtComment.Text = comment;
		}

		public string Content
		{
			get { return txtComment.Text; }
		}

		private void InitializeComponent()
		{
			this.txtComment = new TextBox();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// txtComment
			// 
			this.txtComment.Location = new System.Drawing.Point(8, 8);
			this.txtComment.Multiline = true;
			this.txtComment.Name = "txtComment";
			this.txtComment.Size = new System.Drawing.Size(376, 96);
			this.txtComment.TabIndex = 0;
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(224, 112);
			this.btnOk.Name = "btnOk";
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(308, 112);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// 
			// FrmComment
			// 
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(392, 144);
			this.Controls.Add(this.txtComment);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmComment";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Comment";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
