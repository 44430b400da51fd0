using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Evberen.Controls.Elements.ListView;

namespace Evberen.Controls.Elements.ListView
{
    /// <summary>
    /// ListViewPanel gives you Excel-like colHeader and rowHeader
    /// </summary>
    public partial class ListViewPanel : System.Windows.Forms.Panel
    {
		#region constants
        private const int lenAlphabet = 25;
        private const int MAX_SIGN = 5;
		#endregion

		#region data
        protected ListView listView = null; // Reference to embedded list view
        protected int topIndent = 15; // height of excel-like col description
        protected int leftIndent = 24; // width of excel-like row description
        private int[] sign = new int[MAX_SIGN]; // aux array

        private ArrayList colLabels;
        private ArrayList rowLabels;
        private Label lblEdge;
        private Label lblRightUpperColEdge;
        private Label lblLeftBottomRowEdge;

        /// <summary>
        /// Set in OnResize from the indents. With the defaults 15 and 24, colHeight is 16, rowTop
        /// is 17, and rowWidth and colLeft are both 25.
        /// </summary>
        private int colHeight;
        private int colLeft;
        private int rowTop;
        private int rowWidth;        
        #endregion

        public ListViewPanel()
        {
            listView = new ListView();
            // Details view is needed, because the list raises ListViewWndProc only in that view.
            listView.View = View.Details;
            listView.GridLines = true;

            this.Controls.Add(listView);

            // SubClass a Message Callback
            listView.ListViewWndProc += new ListView.OnWndProc(OnListPaint);
            // Resize is the only place that computes the offsets and places the list.
            this.Resize += new System.EventHandler(this.OnResize);

            lblEdge = new Label();
            this.Controls.Add(lblEdge);

            lblRightUpperColEdge = new Label();
            this.Controls.Add(lblRightUpperColEdge);

            lblLeftBottomRowEdge = new Label();
            this.Controls.Add(lblLeftBottomRowEdge);

            // Only a capacity. Labels are created on demand by GrowLabels.
            colLabels = new ArrayList(100);
            rowLabels = new ArrayList(100);
        }

		/// <summary>
		/// Adds labels only for columns and items beyond those already made, and never removes any;
		/// surplus ones are hidden by HideUnusedLabels. Column label height and row label width are
		/// fixed here, while painting sets position and the other dimension.
		/// </summary>
		private bool GrowLabels()
		{
			if(this.listView == null)
			{
				return false;
			}

			for (int i = colLabels.Count; i < listView.Columns.Count; i++)
			{
				Label lbl = new Label();
				lbl.Text = this.GetColMark(i);
				lbl.BackColor = this.BackColor;
				lbl.ForeColor = this.ForeColor;
				lbl.TextAlign = ContentAlignment.MiddleCenter;
				lbl.Height = colHeight;
				lbl.Top = 0;
				// Starts hidden; OnListPaint decides visibility.
				lbl.Visible = false;
				this.Controls.Add(lbl);
				colLabels.Add(lbl);
			}

			for(int i = rowLabels.Count; i < ListView.Items.Count; i++)
			{
				Label lbl = new Label();
				// Row labels are numbered from 0 and keep the number they were created with.
				lbl.Text = i.ToString();
				lbl.BackColor = this.BackColor;
				lbl.ForeColor = this.ForeColor;
				lbl.TextAlign = ContentAlignment.MiddleCenter;
				lbl.Width = rowWidth;
				lbl.Left = 0;
				lbl.Visible = false;
				this.Controls.Add(lbl);
				rowLabels.Add(lbl);
			}

			return true;
		}

        /// <summary>
        /// Access to embedded ListView
        /// </summary>
        [Browsable(true),Description("Returns embedded ListView object"), CLSCompliant(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public ListView ListView
        {
            get { return this.listView;}
        }

#region childDummies
        /// <summary>
        /// Set or get top indent of excel-like col description
        /// </summary>
        [Browsable(true),Description("Set or get top indent of excel-like col description"), DefaultValue(15), CLSCompliant(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int TopIndent
        {
            get { return( topIndent ); }
            set { topIndent = value; listView.Refresh(); }
        }

        /// <summary>
        /// Set or get left indent of excel-like row description
        /// </summary>
        [Browsable(true),Description("Set or get left indent of excel-like row description"), DefaultValue(24), CLSCompliant(false),DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int LeftIndent
        {
            get {return leftIndent;}
			
            set { leftIndent = value; listView.Refresh();}
        }
#endregion
        private void OnResize(object o, System.EventArgs e)
        {
            listView.SuspendLayout();

            // The indent setters only repaint, so changed indents take effect here on the next
            // resize.
            colHeight = topIndent + 1;
            rowWidth = colLeft = leftIndent + 1;
            rowTop = colHeight + 1;
            ListView.Left = rowWidth;
            ListView.Top = colHeight;
            ListView.Width = base.Width - ListView.Left;
            ListView.Height = base.Height - ListView.Top;
            listView.Refresh();

            listView.ResumeLayout();
        }

        /// <summary>
        /// Called from the list's WM_PAINT before the list paints, so the headings follow each
        /// scroll.
        /// </summary>
        private void OnListPaint(ref Message m)
        {
			if(this.ListView == null)
			{
				return;
			}
			this.SuspendLayout();
            // the main cube top,left
            lblEdge.Bounds = new Rectangle(0,0,colLeft, colHeight + 20);
            // Keeps the corner above the column labels that slide under it while scrolling.
            lblEdge.BringToFront();

            // cube on right top
            int w1 = 0;
            lblRightUpperColEdge.Bounds = new Rectangle(this.Width - w1, 0, w1, colHeight);
            lblRightUpperColEdge.BringToFront();

            // cube on left bottom
            int h1 = 0;
            lblLeftBottomRowEdge.Bounds = new Rectangle(0, this.Height - h1, rowWidth, h1);
            lblLeftBottomRowEdge.BringToFront();			
			
			// create col and row headers as needed
			GrowLabels();

            // Relocate labels to the left for visualizing horizonal scrolling

            ListViewItem topItem;
            // TopItem is null when there are no items. In that case no heading is moved or shown.
            topItem = listView.TopItem;
            // prevent from exceptions
            if (topItem == null)
            {
                this.ResumeLayout();
                return;
            }

            Rectangle bounds;
            int idx=0;
            for(int i=0; i<topItem.ListView.Columns.Count; i++)
            {
                // Adding colLeft turns list coordinates into panel coordinates, since the list
                // sits at x = colLeft. A column scrolled to -40 puts its label at -15 with the
                // default offsets.
                bounds = listView.GetSubItemBounds(topItem, i);
                // Relocation needed to visualize horizonal scrolling
                // moves up
                ((Label)colLabels[idx]).Left = bounds.Left + colLeft;
                // and pulls the appropriate width
                ((Label)colLabels[idx]).Width = bounds.Width;
                idx++;
            
				// check if we are out of bounds so that we should show those headers
				if (bounds.Left <= this.ListView.Width && bounds.Right >= colLeft)
				{
					if(!((Label)colLabels[i]).Visible)
					{
						((Label)colLabels[i]).Visible = true;
					}
				}
				else
				{
					if(((Label)colLabels[i]).Visible)
					{
						((Label)colLabels[i]).Visible = false;
					}
				}
            }
            // Adapt row labels
            idx=0;
            // Every item is measured on every paint, so the cost grows with the item count.
            for(int i=0;i<listView.Items.Count; i++)
            {

                bounds = listView.GetSubItemBounds(listView.Items[i], 0);
                // Relocation needed to visualize vertical scrolling
                // moves up
                ((Label)rowLabels[idx]).Top = bounds.Top + rowTop;
                // and pulls the appropriate width
                ((Label)rowLabels[idx]).Height = bounds.Height;

                // check if we are out of bounds so that we should show those headers
				if (bounds.Bottom <= this.ListView.Height && bounds.Top >= colHeight)
				{
					if(!((Label)rowLabels[i]).Visible)
					{
						((Label)rowLabels[i]).Visible = true;
					}
				}
				else
				{
					if(((Label)rowLabels[i]).Visible)
					{
						((Label)rowLabels[i]).Visible = false;
					}
				}
                idx++;
            }
			// Hides labels left over from columns or items removed since they were created.
			this.HideUnusedLabels();
            this.ResumeLayout();
        }

        protected void HideUnusedLabels()
        {
            // Make unnecessary labels invisible
            for (int i = listView.Columns.Count; i < colLabels.Count; i++)
            {
                ((Label)colLabels[i]).Visible = false;
            }
            for (int i = listView.Items.Count; i < rowLabels.Count; i++)
            {
                ((Label)rowLabels[i]).Visible = false;
            }
        }
    }
}
