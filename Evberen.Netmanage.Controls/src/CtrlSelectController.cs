/*
 * Lets a GlacialList cell be edited through a combo box whose drop-down opens a
 * controller-selection dialog. The list calls GLLoad to hand over the item, sub-item and list, and
 * GLLoad copies the cell's text into Text. The list reads the edited value back through
 * GLReturnText. Opening the drop-down shows FrmSelectController with the current Text as its
 * MacAddress, and the chosen address is written back only when the dialog returns OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GlacialComponents.Controls;

namespace Evberen.Netmanage.Controls
{
    public class CtrlSelectController : System.Windows.Forms.ComboBox, GlacialComponents.Controls.GLEmbeddedControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        //
        // members
        //

        protected GlacialComponents.Controls.GLItem m_item = null;
        protected GlacialComponents.Controls.GLSubItem m_subItem = null;
        protected GlacialComponents.Controls.GlacialList m_Parent = null;

        public CtrlSelectController()
        {
            InitializeComponent();

            DropDown += new EventHandler(CtrlSelectController_DropDown);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if (disposing)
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
            this.Size = new System.Drawing.Size(504, 20);
        }

        #region GlacialList Standard Interface

        public GLItem Item
        {
            get
            {
                return m_item;
            }
            set
            {
                m_item = value;
            }
        }

        public GLSubItem SubItem
        {
            get
            {
                return m_subItem;
            }
            set
            {
                m_subItem = value;
            }
        }

        public GlacialList ListControl
        {
            get
            {
                return m_Parent;
            }
            set
            {
                m_Parent = value;
            }
        }

        public string GLReturnText()
        {
            return Text;
        }

        /// <summary>
        /// subItem must not be null, because its Text is read directly; the method always returns
        /// true.
        /// </summary>
        public bool GLLoad(GLItem item, GLSubItem subItem, GlacialList listctrl)
        {
            m_item = item;
            m_subItem = subItem;
            m_Parent = listctrl;

            Text = m_subItem.Text;

            return true;
        }

        /// <summary>
        /// Nothing is released here; the stored item, sub-item and list references are kept until
        /// the next GLLoad.
        /// </summary>
        public void GLUnload()
        {
        }

        #endregion

        /// <summary>
        /// Runs on every drop-down. Cancel leaves Text as it was, and any exception from creating,
        /// filling or showing the dialog clears Text to an empty string.
        /// </summary>
        private void CtrlSelectController_DropDown(object sender, EventArgs e)
        {
            try
            {
                FrmSelectController frmSelectController = new FrmSelectController();

                frmSelectController.MacAddress = Text;
                if (frmSelectController.ShowDialog() == DialogResult.OK)
                {
                    Text = frmSelectController.MacAddress;
                }

                frmSelectController.Dispose();
            }
            catch (Exception)
            {
                Text = "";
            }
        }
    }
}
