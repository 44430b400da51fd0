/*
 * Event data that carries a single DialogResult, set once in the constructor and readable only
 * through the DialogResult property, so handlers cannot change it.
 */
#region Using Directives

using System;
using System.Windows.Forms;

#endregion

namespace Evberen.Controls.Interfaces {
	/// <summary>
	/// Summary description for DialogResultEventArgs.
	/// </summary>
	public class DialogResultEventArgs:EventArgs {
		#region Member Variables

        /// <summary>
        /// No setter exists, so this keeps the value passed to the constructor.
        /// </summary>
        DialogResult dialogResult;

        #endregion // Member Variables

        #region Construction

        public DialogResultEventArgs(DialogResult dialogResult) {
            this.dialogResult = dialogResult;
        }

        #endregion // Construction

        #region Properties

        public DialogResult DialogResult {
            get {
                return dialogResult;
            }
        }

        #endregion // Properties
        }
} // namespace Evberen.Controls.Interfaces
