/*
 * Checkbox dialog that lets the user choose which print pages to print. The caller fills Pages,
 * HeaderPages and ToSelectPages before showing it. On load, the list is built from Pages minus the
 * header pages, with the ToSelectPages entries pre-checked. Pressing the print button collects the
 * header pages (if the checkbox is ticked) plus the checked list entries into ToPrintPages, and
 * closes the form with OK. The form registers with the multi-language manager while loaded and
 * unregisters when closed.
 */
#region using directives
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Evberen.Controls.Forms;
using Evberen.Utility.MultiLanguage;
using Evberen.Controls.Elements;
using Evberen.Utility.Printing;
#endregion

namespace Evberen.Controls.Printing
{

	/// <summary>
	/// Summary description for FrmPrintDialog.
	/// </summary>
	public class FrmPrintDialog : Evberen.Controls.Forms.EvberenForm, IMultiLanguageRoot, IFrmPrintDialog
	{
		private System.Windows.Forms.ListView lvPages;
		private XPButton btnPrint;
		private XPButton btnCancel;
		private System.Windows.Forms.Label lblDescription;
		private XPButton btnUnselectAll;
		private XPButton btnSelectAll;
		private System.Windows.Forms.CheckBox cbPrintHeader;
		private System.Windows.Forms.Label lblHeadline;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		// Needed for PrintDialog
		ArrayList pages = null;
		/// <summary>
		/// Result list, reused across prints: it is cleared at the start of each print click rather
		/// than replaced.
		/// </summary>
		ArrayList toprintpages = new ArrayList();
		ArrayList toselectpages=null;

		ArrayList headerPages = null;

		#region Construction

		public FrmPrintDialog():this(null){}

		public FrmPrintDialog(Icon ico)
		{
			//overwrite design
			headerPages = headerPages;
			this.ShowGrayBar = false;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// A null icon keeps the one loaded from resources in InitializeComponent.
			if(ico != null)
				this.Icon = ico;
		}
		
		#endregion // Construction

		#region Properties

		/// <summary>
		/// Printpagecollection (get/set)
		/// </summary>
		public ArrayList Pages
		{
			get{return pages;} 
			set{pages = value;}
		}
		
		/// <summary>
		/// Elements that should be selected (get/set)
		/// </summary>
		public ArrayList ToSelectPages
		{
			get{return toselectpages;} 
			set{toselectpages = value;}
		}
		/// <summary>
		/// Header printpages collection (get/set)
		/// </summary>
		public ArrayList HeaderPages 
		{
			get
			{
				return headerPages;
			}
			set
			{
				headerPages = value;
			}
		}

		/// <summary>
		/// Print header check box text (get/set)
		/// </summary>
		public string CheckBoxHeaderText 
		{
			get
			{
				return cbPrintHeader.Text;
			}
			set
			{
				cbPrintHeader.Text = value;
			}
		}
		
		/// <summary>
		/// Selected pages by user (get)
		/// </summary>
		public ArrayList ToPrintPages
		{
			// Only the print button fills this; after a cancel it still holds the last printed
			// selection, or is empty.
			get{ return toprintpages;} 
		}
		
		#endregion // Properties



		#region Overrides
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion


		#region UI Designer
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmPrintDialog));
			this.btnPrint = new Evberen.Controls.Elements.XPButton();
			this.btnCancel = new Evberen.Controls.Elements.XPButton();
			this.lvPages = new System.Windows.Forms.ListView();
			this.lblDescription = new System.Windows.Forms.Label();
			this.btnUnselectAll = new Evberen.Controls.Elements.XPButton();
			this.btnSelectAll = new Evberen.Controls.Elements.XPButton();
			this.cbPrintHeader = new System.Windows.Forms.CheckBox();
			this.lblHeadline = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnPrint
			// 
			this.btnPrint.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnPrint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnPrint.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnPrint.Location = new System.Drawing.Point(280, 448);
			this.btnPrint.Name = "btnPrint";
			this.btnPrint.Size = new System.Drawing.Size(88, 23);
			this.btnPrint.TabIndex = 0;
			this.btnPrint.Text = "ok";
			this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(376, 448);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lvPages
			// 
			this.lvPages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lvPages.CheckBoxes = true;
			this.lvPages.FullRowSelect = true;
			this.lvPages.Location = new System.Drawing.Point(16, 32);
			this.lvPages.Name = "lvPages";
			this.lvPages.Size = new System.Drawing.Size(448, 360);
			this.lvPages.TabIndex = 2;
			this.lvPages.View = System.Windows.Forms.View.List;
			// 
			// lblDescription
			// 
			this.lblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblDescription.Location = new System.Drawing.Point(16, 448);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(248, 23);
			this.lblDescription.TabIndex = 3;
			this.lblDescription.Text = "lblDescription: Bereite doc für Browser auf, verwenden Sie druck funktion im Brow" +
				"ser ";
			this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnUnselectAll
			// 
			this.btnUnselectAll.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnUnselectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnUnselectAll.Location = new System.Drawing.Point(376, 400);
			this.btnUnselectAll.Name = "btnUnselectAll";
			this.btnUnselectAll.Size = new System.Drawing.Size(88, 23);
			this.btnUnselectAll.TabIndex = 4;
			this.btnUnselectAll.Text = "Unselect all";
			this.btnUnselectAll.Click += new System.EventHandler(this.btnUnselectAll_Click);
			// 
			// btnSelectAll
			// 
			this.btnSelectAll.AdjustImageLocation = new System.Drawing.Point(0, 0);
			this.btnSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSelectAll.Location = new System.Drawing.Point(280, 400);
			this.btnSelectAll.Name = "btnSelectAll";
			this.btnSelectAll.Size = new System.Drawing.Size(88, 23);
			this.btnSelectAll.TabIndex = 5;
			this.btnSelectAll.Text = "Select all";
			this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
			// 
			// cbPrintHeader
			// 
			this.cbPrintHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbPrintHeader.Checked = true;
			this.cbPrintHeader.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbPrintHeader.Location = new System.Drawing.Point(16, 400);
			this.cbPrintHeader.Name = "cbPrintHeader";
			this.cbPrintHeader.Size = new System.Drawing.Size(240, 24);
			this.cbPrintHeader.TabIndex = 6;
			this.cbPrintHeader.Text = "Maschinen-/Verbindungsdaten";
			// 
			// lblHeadline
			// 
			this.lblHeadline.Location = new System.Drawing.Point(16, 16);
			this.lblHeadline.Name = "lblHeadline";
			this.lblHeadline.Size = new System.Drawing.Size(376, 16);
			this.lblHeadline.TabIndex = 7;
			this.lblHeadline.Text = "druck bare Elem:";
			// 
			// FrmPrintDialog
			// 
			this.AcceptButton = this.btnPrint;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(480, 488);
			this.Controls.Add(this.lblHeadline);
			this.Controls.Add(this.cbPrintHeader);
			this.Controls.Add(this.btnSelectAll);
			this.Controls.Add(this.btnUnselectAll);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.lvPages);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnPrint);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(480, 488);
			this.Name = "FrmPrintDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "EVBEREN Print";
			this.Load += new System.EventHandler(this.FrmPrintDialog_Load);
			this.Closed += new System.EventHandler(this.FrmPrintDialog_Closed);
			this.Controls.SetChildIndex(this.btnPrint, 0);
			this.Controls.SetChildIndex(this.btnCancel, 0);
			this.Controls.SetChildIndex(this.lvPages, 0);
			this.Controls.SetChildIndex(this.lblDescription, 0);
			this.Controls.SetChildIndex(this.btnUnselectAll, 0);
			this.Controls.SetChildIndex(this.btnSelectAll, 0);
			this.Controls.SetChildIndex(this.cbPrintHeader, 0);
			this.Controls.SetChildIndex(this.lblHeadline, 0);
			this.ResumeLayout(false);

		}
		#endregion

		#region EventHandlers
		private void FrmPrintDialog_Load(object sender, System.EventArgs e)
		{			
			RefreshListView();

			// Register this control at the manager
			MultiLanguageManager.Instance.RegisterControl(this);
		}

		/// <summary>
		/// Fills the list view are with print pages (parameter)
		/// </summary>
		private void RefreshListView()
		{
			lvPages.Items.Clear();
			// All three lists must be set before load: pages, headerPages and toselectpages are
			// dereferenced here without checks. Header pages are left out of the list because the
			// checkbox controls them as a group.
			foreach(IPrintPage page in pages)
			{
				if(!headerPages.Contains(page))
				{
					ListViewItem lvItem = new ListViewItem(page.PrintPageName);
					lvItem.Checked = toselectpages.Contains(page);
					// The page object rides on the item's Tag, so the print click can return the
					// page itself rather than its name.
					lvItem.Tag = page;
					lvPages.Items.Add(lvItem);
				}
			}
		}

		private void btnPrint_Click(object sender, System.EventArgs e)
		{
			// Order of the result: header pages first, in HeaderPages order, then checked list
			// items top to bottom. E.g. Pages [H, A, B], HeaderPages [H], B checked and header box
			// ticked gives [H, B]; unticked gives [B].
			toprintpages.Clear();
			// first check print head pages
			if(cbPrintHeader.Checked)
			{
				for (int i = 0;i<headerPages.Count ;i++)
				{
					toprintpages.Add(headerPages[i]);
				}
			}
			for(int i=0; i<lvPages.Items.Count; i++)
			{
				if(lvPages.Items[i].Checked)
					toprintpages.Add(lvPages.Items[i].Tag);
			}
		}
		/// <summary>
		/// dialog form abort
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// Unregister at the manager before termination form
		/// </summary>
		private void FrmPrintDialog_Closed(object sender, System.EventArgs e)
		{
			// Paired with the registration in the Load handler.
			MultiLanguageManager.Instance.UnRegisterControl(this);
		}
		private void btnUnselectAll_Click(object sender, System.EventArgs e)
		{
			for(int i=0; i<this.lvPages.Items.Count; i++)
			{
				this.lvPages.Items[i].Checked = false;
			}
		}

		private void btnSelectAll_Click(object sender, System.EventArgs e)
		{
			for(int i=0; i<this.lvPages.Items.Count; i++)
			{
				this.lvPages.Items[i].Checked = true;
			}
		}
		#endregion 
	}
}
