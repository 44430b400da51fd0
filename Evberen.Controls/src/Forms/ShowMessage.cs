#region Using Directives

using System;
using System.Reflection;
using System.Windows.Forms;

using Evberen.Controls.Forms.Design;

#endregion

namespace Evberen.Controls.Forms {
    /// <summary>
    /// Wrapper around System.Windows.Forms.MessageBox to provide base messageboxes with only
    /// the text-body of the message displayed. Ensures all messages to the user are consistant.
    /// </summary>
    public abstract class ShowMessage {
        #region Member Variables
        
        /// <summary>
        /// Defines if we're plugged into the proper app position. In case of Winforms
        /// ShowMessage seems to determine the wrong application position.
        /// </summary>
        public static Form Owner = null;

        #endregion // Member Variables

        #region Methods

        /// <summary>Display an error message</summary>
        /// <param name="message">Message text</param>
        public static void Error(string message) {
            // The one-argument overloads take their caption from InternalCaption, so callers who
            // never set DefaultCaption get the entry assembly name as the title.
            Error(message, InternalCaption);
        }
        /// <summary>Display an information message</summary>
        /// <param name="message">Message text</param>
        public static void Information(string message) {
            Information(message, InternalCaption);
        }
        /// <summary>Display a question dialog</summary>
        /// <param name="message">Message text</param>
        /// <param name="buttons">buttons to be shown</param>
        /// <returns>the selected result of the messagebox.</returns>
        public static DialogResult Question(string message, MessageBoxButtons buttons) {
            return Question(message, InternalCaption, buttons);
        }
        /// <summary>Display a question dialog</summary>
        /// <param name="message">Message text</param>
        /// <param name="buttons">buttons to be shown</param>
        /// <param name="defaultButton">Specifies the default button for a message box. </param>
        /// <returns>the selected result of the messagebox.</returns>
        public static DialogResult Question(string message, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton) {
            return Question(message, InternalCaption, buttons, defaultButton);
        }
        /// <summary>Display a question dialog with warning icon</summary>
        /// <param name="message">Message text</param>
        /// <param name="buttons">buttons to be shown</param>
        /// <returns>the selected result of the messagebox.</returns>
        public static DialogResult WarningQuestion(string message, MessageBoxButtons buttons) {
            // Passes Button1 explicitly, so this matches the two-argument Question overload's
            // default button.
            return WarningQuestion(message, InternalCaption, buttons, MessageBoxDefaultButton.Button1);
        }
        /// <summary>Display a question dialog with warning icon</summary>
        /// <param name="message">Message text</param>
        /// <param name="buttons">buttons to be shown</param>
        /// <param name="defaultButton">Specifies the default button for a message box. </param>
        /// <returns>the selected result of the messagebox.</returns>
        public static DialogResult WarningQuestion(string message, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton) {
            return WarningQuestion(message, InternalCaption, buttons, defaultButton);
        }
        /// <summary>Display a warning message</summary>
        /// <param name="message">Message text</param>
        public static void Warning(string message) {
            Warning(message, InternalCaption);
        }
        /// <summary>Display an error message</summary>
        /// <param name="message">Message text</param>
        /// <param name="caption">Title of messagebox</param>
        public static void Error(string message, string caption) {
            // determine to set or not to set the owner to messagebox
            Form owner = (Owner != null) ? Owner : Form.ActiveForm;

            // The static Owner wins whenever it is set; otherwise the form that is active at call
            // time becomes the parent. On a worker thread the call is sent to the owner's UI
            // thread and the same method runs again there. That second run sees InvokeRequired as
            // false and shows the box, so there is no loop. Invoke blocks the calling thread until
            // the user closes the box. With no owner and no active form, the box is shown on the
            // calling thread, whatever thread that is.
            if (owner != null && owner.InvokeRequired) {
                // VoidInvoker has a (string, string) signature, so it binds to the two-argument
                // Error overload and never to the one-argument one.
                VoidInvoker d = new VoidInvoker(Error);
                owner.Invoke(d, new Object[] { message, caption });
            } else {
                ApplicationFactory.MessageBox.Show(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>Display an information message</summary>
        /// <param name="message">Message text</param>
        /// <param name="caption">Title of messagebox</param>
        public static void Information(string message, string caption) {
            // determine to set or not to set the owner to messagebox
            Form owner = (Owner != null) ? Owner : Form.ActiveForm;

            // Same thread handling as Error: the call is re-run on the owner's thread when it
            // comes from another thread.
            if (owner != null && owner.InvokeRequired) {
                VoidInvoker d = new VoidInvoker(Information);
                owner.Invoke(d, new Object[] { message, caption });
            } else {
                ApplicationFactory.MessageBox.Show(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        /// <summary>Display a question dialog</summary>
        /// <param name="message">Message text</param>
        /// <param name="caption">Title of messagebox</param>
        /// <param name="buttons">buttons to be shown</param>
        /// <returns>the selected result of the messagebox.</returns>
        public static DialogResult Question(string message, string caption, MessageBoxButtons buttons) {
            // Button1 is used as the default button when the caller gives none.
            return Question(message, caption, buttons, MessageBoxDefaultButton.Button1);
        }
        /// <summary>Display a question dialog</summary>
        /// <param name="message">Message text</param>
        /// <param name="caption">Title of messagebox</param>
        /// <param name="buttons">buttons to be shown</param>
        /// <param name="defaultButton">Specifies the default button for a message box. </param>
        /// <returns>the selected result of the messagebox.</returns>
        public static DialogResult Question(string message, string caption, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton) {
            // determine to set or not to set the owner to messagebox
            Form owner = (Owner != null) ? Owner : Form.ActiveForm;

            if (owner != null && owner.InvokeRequired) {
                DialogResultQuestionInvoker d = new DialogResultQuestionInvoker(Question);
                // Invoke returns object, so the result of the re-entered call is unboxed back to
                // DialogResult. The delegate's four-parameter signature picks this overload and
                // not the three-parameter ones.
                return (DialogResult) owner.Invoke(d, new Object[] { message, caption, buttons, defaultButton });
            } else {
                return ApplicationFactory.MessageBox.Show(owner, message, caption, buttons, MessageBoxIcon.Question, defaultButton);
            }
        }
        /// <summary>Display a question dialog with warning icon</summary>
        /// <param name="message">Message text</param>
        /// <param name="caption">Title of messagebox</param>
        /// <param name="buttons">buttons to be shown</param>
        /// <returns>the selected result of the messagebox.</returns>
        public static DialogResult WarningQuestion(string message, string caption, MessageBoxButtons buttons) {
            return WarningQuestion(message, caption, buttons, MessageBoxDefaultButton.Button1);
        }
        /// <summary>Display a question dialog with warning icon</summary>
        /// <param name="message">Message text</param>
        /// <param name="caption">Title of messagebox</param>
        /// <param name="buttons">buttons to be shown</param>
        /// <param name="defaultButton">Specifies the default button for a message box. </param>
        /// <returns>the selected result of the messagebox.</returns>
        public static DialogResult WarningQuestion(string message, string caption, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton) {
            // determine to set or not to set the owner to messagebox
            Form owner = (Owner != null) ? Owner : Form.ActiveForm;

            if (owner != null && owner.InvokeRequired) {
                // Binds to the four-parameter WarningQuestion, so the default button the caller
                // chose also reaches the marshalled call.
                DialogResultQuestionInvoker d = new DialogResultQuestionInvoker(WarningQuestion);
                return (DialogResult) owner.Invoke(d, new Object[] { message, caption, buttons, defaultButton });
            } else {
                return ApplicationFactory.MessageBox.Show(owner, message, caption, buttons, MessageBoxIcon.Warning, defaultButton);
            }
        }
        /// <summary>Display a warning message</summary>
        /// <param name="message">Message text</param>
        /// <param name="caption">Title of messagebox</param>
        public static void Warning(string message, string caption) {
            // determine to set or not to set the owner to messagebox
            Form owner = (Owner != null) ? Owner : Form.ActiveForm;

            // Same thread handling as Error, with a warning icon and a single OK button.
            if (owner != null && owner.InvokeRequired) {
                VoidInvoker d = new VoidInvoker(Warning);
                owner.Invoke(d, new Object[] { message, caption });
            } else {
                ApplicationFactory.MessageBox.Show(owner, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion // Methods

        #region Delegates
        
        /// <summary>
        /// Invokes a ShowMessage method invocation in the right thread. (void)
        /// </summary>
        /// <param name="message">text</param>
        /// <param name="caption">title text</param>
        private delegate void VoidInvoker(string message, string caption);

        /// <summary>
        /// Invokes a ShowMessage method invocation in the right thread. (DialogResult)
        /// </summary>
        /// <param name="message">text</param>
        /// <param name="caption">title text</param>
        /// <returns>result</returns>
        private delegate DialogResult DialogResultQuestionInvoker(string message, string caption, MessageBoxButtons buttons, MessageBoxDefaultButton defaultButton);

        #endregion // Delegates

        #region Properties

        /// <summary>
        /// Caption set by the application, null if none.
        /// </summary>
        static string defaultCaption = null;
        /// <summary>
        /// Gets or Sets the DefaultCaption used in case no Caption is being set.
        /// </summary>
        public static string DefaultCaption {
            get { return defaultCaption; }
            // Setting null brings back the assembly-name fallback. Setting an empty string gives
            // captionless boxes.
            set { defaultCaption = value; }
        }

        /// <summary>
        /// Gets the internal caption wether defaultCaption is set or not.
        /// </summary>
        private static string InternalCaption {
            get {
                try {
                    // Only null falls through to the assembly name. An empty DefaultCaption is
                    // returned as it is.
                    if (defaultCaption != null)
                        return defaultCaption;

                    // GetEntryAssembly returns null when the process was not started from a
                    // managed executable, for example inside a designer host. The
                    // NullReferenceException that follows is caught below.
                    AssemblyName assemblyName = Assembly.GetEntryAssembly().GetName(false);
                    return assemblyName.Name;
                } catch {
                    // Any failure here gives an empty title, so showing a message never throws
                    // because of the caption.
                    return string.Empty;
                }
            }
        }
        #endregion // Properties

    } // class ShowMessage
} // namespace Evberen.Controls.Forms
