#region Using Directives

using System;

#endregion

namespace Evberen.Controls.Interfaces {
    /// <summary>
	/// Summary description for InfoArgs.
	/// </summary>
	public class InfoArgs : EventArgs {
		#region Member Variables

        string text;

        #endregion // Member Variables

        #region Construction

        /// <summary>
        /// The text is stored as given, null included. It is read-only afterwards, so every handler
        /// sees the same value.
        /// </summary>
        public InfoArgs(string text) {
            this.text = text;
        }

        #endregion // Construction

        #region Properties

        /// <summary>
        /// A text which gets transferred.
        /// </summary>
        public string Text {
            get {
                return text;
            }
        }

        #endregion // Properties

    } // class InfoArgs
} // namespace Evberen.Controls.Interfaces
