/*
 * Designer-built form with zero client height, a fixed dialog border and no maximize or minimize
 * box. Its icon comes from resources, and Engine sets its title and hides it.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Evberen.Netmanage.Core;

namespace Evberen.NetmanageServer
{
	public class FrmNetmanageServer : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;

		public FrmNetmanageServer()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmNetmanageServer));
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(488, 0);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmNetmanageServer";
			this.Text = "FrmNetmanageServer";
		}
	}
}
