/*
 * Publishes tooltip captions as events instead of showing them. SetToolTip records a caption per
 * control and hooks its MouseEnter and MouseLeave. Entering raises ToolTipChanged with the stored
 * caption and source SubControl. Leaving raises it with a null caption and source None. Dispose
 * unhooks every recorded control.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Evberen.Controls.Forms.Design
{
    public class ToolTipPuplisher : IToolTip, IToolTipObservable, IDisposable
    {
        protected Hashtable controls;
        /// <summary>
        /// The handlers are created once and kept, so the same delegate instances can be removed in
        /// Dispose.
        /// </summary>
        private EventHandler mouseEnter;
        private EventHandler mouseLeave;

        public ToolTipPuplisher()
        {
            this.controls = new Hashtable();
            this.mouseEnter = new EventHandler(this.control_MouseEnter);
            this.mouseLeave = new EventHandler(this.control_MouseLeave);
        }

        #region IToolTip Members

        public virtual void SetToolTip(Control control, string caption)
        {
            // Subscribes only on first registration, so repeated calls for one control never add
            // duplicate handlers. The indexer assignment below updates the caption either way.
            if (!this.controls.ContainsKey(control))
            {
                this.controls.Add(control, caption);
                control.MouseEnter += this.mouseEnter;
                control.MouseLeave += this.mouseLeave;
            }

            this.controls[control] = caption;
        }

        #endregion

        #region Event actions

        private void control_MouseEnter(object sender, EventArgs e)
        {
            this.OnToolTipChanged((Control)sender, ToolTipSource.SubControl);
        }

        private void control_MouseLeave(object sender, EventArgs e)
        {
            this.OnToolTipChanged((Control)sender, ToolTipSource.None);
        }

        #endregion

        #region IToolTipObservable Members

        public event ToolTipPublishHandler ToolTipChanged;

        /// <summary>
        /// Does nothing when no listener is attached. The control becomes the event sender. For
        /// example, leaving a control gives Caption null and Source None, whatever caption was
        /// stored.
        /// </summary>
        protected void OnToolTipChanged(Control control, ToolTipSource source)
        {
            if (this.ToolTipChanged != null)
            {
                string caption = source == ToolTipSource.SubControl ?
                    (string)this.controls[control] : null;

                this.ToolTipChanged(control,
                    new ToolTipPublishEventArgs(caption, source));
            }
        }

        #endregion

        #region IDisposable Members

        public virtual void Dispose()
        {
            // Removes the handlers but leaves the table entries in place.
            foreach (Control c in this.controls.Keys)
            {
                c.MouseEnter -= this.mouseEnter;
                c.MouseLeave -= this.mouseLeave;
            }
        }

        #endregion
    }

    /// <summary>
    /// Immutable payload carried by ToolTipChanged.
    /// </summary>
    public class ToolTipPublishEventArgs : EventArgs
    {
        private string caption;
        private ToolTipSource source;

        public ToolTipPublishEventArgs(string caption, ToolTipSource source)
        {
            this.caption = caption;
            this.source = source;
        }

        public string Caption
        {
            get { return this.caption; }
        }

        public ToolTipSource Source
        {
            get { return this.source; }
        }
    }
}
