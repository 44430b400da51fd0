/*
 * Wraps a WinForms ToolTip and remembers each control given a caption through it, so that Dispose
 * can clear those captions.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Evberen.Controls.Forms.Design
{
    public class ToolTip : IToolTip, IDisposable
    {
        private System.Windows.Forms.ToolTip toolTip;
        private Hashtable controls;

        public ToolTip(System.Windows.Forms.ToolTip toolTip)
        {
            this.controls = new Hashtable();
            this.toolTip = toolTip;
        }

        #region IToolTip Members

        public void SetToolTip(Control control, string caption)
        {
            // Only the first caption per control is stored in the table, but later calls still
            // update the wrapped ToolTip.
            if (!this.controls.ContainsKey(control))
                this.controls.Add(control, caption);

            this.toolTip.SetToolTip(control, caption);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            foreach (Control c in this.controls.Keys)
            {
                // A null caption removes the tooltip. The wrapped ToolTip itself is not disposed
                // here.
                this.toolTip.SetToolTip(c, null);
            }
        }

        #endregion
    }
}
