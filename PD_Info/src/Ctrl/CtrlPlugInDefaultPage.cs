using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Evberen.Utility.Events;

namespace PD_Info.Ctrl
{
	/// <summary>
	/// Summary description for CtrlPlugInDefaultPage.
	/// </summary>
	public class CtrlPlugInDefaultPage : UserControl, IEventPage
	{
		/// <summary>
		/// Placeholder shown when no add-on library supplied an entry.
		/// </summary>
		private System.Windows.Forms.Label labelInfo;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Page name used for the "plugin/" address when this placeholder is the selected tab.
		/// </summary>
		private string pagename = "noplugin";

		public CtrlPlugInDefaultPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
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
			this.labelInfo = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelInfo
			// 
			this.labelInfo.Anchor = (((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelInfo.Location = new System.Drawing.Point(48, 147);
			this.labelInfo.Name = "labelInfo";
			this.labelInfo.Size = new System.Drawing.Size(552, 91);
			this.labelInfo.TabIndex = 0;
			this.labelInfo.Text = "No plugins available ...";
			this.labelInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// CtrlPlugInDefaultPage
			// 
			this.Controls.Add(this.labelInfo);
			this.Name = "CtrlPlugInDefaultPage";
			this.Size = new System.Drawing.Size(648, 384);
			this.ResumeLayout(false);

		}
		#endregion	


		#region interface implementations

		#region IEventPage Members

		public string Pagename
		{
			get {return pagename; }
		}

        public void ShowPageEvent(System.Collections.Hashtable parameters, bool isTop){}

		public void HidePageEvent(){}
        public void ParamPageEvent(System.Collections.Hashtable parameters){}
        /// <summary>
        /// Always allows hiding, because the page holds no state.
        /// </summary>
        public bool ApproveHide() { return true; }
        /// <summary>
        /// No data ids, so no data change is delivered to this page.
        /// </summary>
        public System.Collections.ArrayList GetDataIds() { return null; }

		#endregion

        public void DataChanged() {}
		#endregion
	}
}
