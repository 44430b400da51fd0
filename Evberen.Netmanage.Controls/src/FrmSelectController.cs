using System;
using System.Windows.Forms;

using Evberen.Netmanage.Core;
using Evberen.Netmanage.Core.Controller;
using Evberen.Netmanage.Core.List;

namespace Evberen.Netmanage.Controls
{
	/// <summary>
	/// Lists the controllers found on the network and returns the MAC address of the one chosen
	/// with OK. The given MacAddress is selected when it is listed.
	/// </summary>
	public class FrmSelectController : System.Windows.Forms.Form
	{
		private CtrlControllerGlobalView ctrlControllerGlobalView;
		private Evberen.Controls.Elements.XPButton btnOK;
		private Evberen.Controls.Elements.XPButton btnCancel;
		private CoreEntry coreEntry;
		private string macAddress = "";

		public FrmSelectController()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.coreEntry != null)
			{
				this.coreEntry.Dispose();
				this.coreEntry = null;
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.ctrlControllerGlobalView = new CtrlControllerGlobalView();
			this.btnOK = new Evberen.Controls.Elements.XPButton();
			this.btnCancel = new Evberen.Controls.Elements.XPButton();
			this.SuspendLayout();
			// 
			// ctrlControllerGlobalView
			// 
			this.ctrlControllerGlobalView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.ctrlControllerGlobalView.AllowShowColumnSetDialog = false;
			this.ctrlControllerGlobalView.Location = new System.Drawing.Point(8, 8);
			this.ctrlControllerGlobalView.Name = "ctrlControllerGlobalView";
			this.ctrlControllerGlobalView.Size = new System.Drawing.Size(464, 280);
			this.ctrlControllerGlobalView.TabIndex = 0;
			this.ctrlControllerGlobalView.ListDoubleClick += new CtrlControllerGlobalView.ControllerSelectedHandler(this.OnListDoubleClick);
			// 
			// btnOK
			// 
			this.btnOK.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.Location = new System.Drawing.Point(304, 296);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 24);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "&OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(392, 296);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			// 
			// FrmSelectController
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(480, 328);
			this.Controls.Add(this.ctrlControllerGlobalView);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Name = "FrmSelectController";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select controller";
			this.Load += new System.EventHandler(this.FrmSelectController_Load);
			this.ResumeLayout(false);
		}

		public string MacAddress
		{
			get { return this.macAddress; }
			set { this.macAddress = value; }
		}

		/// <summary>
		/// The controller search starts only when the dialog is shown.
		/// </summary>
		private void FrmSelectController_Load(object sender, EventArgs e)
		{
			ListColumnSet columnSet = new ListColumnSet("Default");
			columnSet.AddControllerColumn("MacAddress").Width = 130;
			columnSet.AddControllerColumn("Controller");
			columnSet.AddControllerColumn("IP_Address");
			columnSet.AddControllerColumn("ProjectName").Width = 120;

			this.coreEntry = new CoreEntry();
			this.ctrlControllerGlobalView.Init(this.coreEntry, columnSet);
			this.coreEntry.StartListening();
			this.coreEntry.RefreshCommunication();
			this.ctrlControllerGlobalView.SelectController(this.macAddress);
		}

		private void SelectAndClose(Controller controller)
		{
			if (controller != null)
			{
				this.macAddress = controller.Id;
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			SelectAndClose(this.ctrlControllerGlobalView.SelectedController);
		}

		private void OnListDoubleClick(Controller controller)
		{
			SelectAndClose(controller);
		}
	}
}
