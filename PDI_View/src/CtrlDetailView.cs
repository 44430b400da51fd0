/*
 * Provides a detail control derived from TabDetailControl that adds no child controls and only
 * sets its page name to "detailview", which Pagename then returns; disposal just releases the
 * designer container when one exists.
 */
namespace PDI_View
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using Evberen.Controls.Elements.TabbedAdv.Interfaces;
    using PDInfoManager;
		
	public class CtrlDetailView : TabDetailControl
	{
        protected string pagename;

        private System.ComponentModel.Container components = null;

        public CtrlDetailView()
        {
            InitializeComponent();

            // Set after InitializeComponent; Pagename only reads it, though derived classes can
            // reassign the protected field.
            this.pagename = "detailview";
        }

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

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Name = "CtrlDetailDiagnostics";
            this.ResumeLayout(false);
        }

        public string Pagename
        {
            get
            {
                return this.pagename;
            }
        }	
	}


}
