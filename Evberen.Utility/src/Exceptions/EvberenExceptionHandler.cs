/*
 * Catches unhandled exceptions in a Windows Forms application and passes each one either to
 * subscribers of a static event or to an error dialog. CreateUnhandledExceptionHandler hooks both
 * the AppDomain and the UI thread handlers, and both handlers lead into OnException. If nobody
 * subscribes, OnException shows a dialog, with a localized assembly-load message for three
 * exception types. It exits the application when the user picks Abort or when showing any dialog
 * fails.
 */
using System;
using System.Windows.Forms;
using Evberen.Utility.MultiLanguage;

namespace Evberen.Utility.Exceptions {
    public class ExceptionEventArgs : EventArgs {
        /// <summary>
        /// Set by OnException before the event is raised, so subscribers can read the caught
        /// exception.
        /// </summary>
        public Exception Exception;
    }

    public sealed class EvberenExceptionHandler {
        /// <summary>
        /// Used as the message box title until CreateUnhandledExceptionHandler or the setter
        /// replaces it.
        /// </summary>
        static string applicationName = "Anwendungsfehler";
        static bool unhandledExceptionHandlerCreated;
        public static string ApplicationName {
            get { return applicationName; }
            set {
                applicationName = value;
            }
        }

        /*
         Exception Thread Handler for Windows Form
        */
        static void OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs threadExceptionEventArgs) 
        {            
            OnException(threadExceptionEventArgs.Exception);
        }

        static void OnUnhandledException(object sender, System.UnhandledExceptionEventArgs unhandledExceptionEventArgs) 
        {            
            OnException((Exception)unhandledExceptionEventArgs.ExceptionObject);
        }

        static void OnException(Exception exception) {
            if(UnhandledExceptionThrown != null) {
                ExceptionEventArgs e = new ExceptionEventArgs();
                e.Exception = exception;
                // The sender is the handler's Type, not an instance, because everything here is
                // static; subscribers must cast the EventArgs back to ExceptionEventArgs.
                UnhandledExceptionThrown(typeof(EvberenExceptionHandler), e);
            }
            else {
                // Starts as Cancel so that the Abort check below only fires when a dialog really
                // returned Abort.
                DialogResult result = DialogResult.Cancel;
                try {
                    // Exact type equality, so subclasses of these exceptions fall through to the
                    // generic dialog.
                    if(exception.GetType() == typeof(System.IO.FileLoadException)
                        || exception.GetType() == typeof(System.IO.FileNotFoundException)
                        || exception.GetType() == typeof(System.Security.SecurityException)) {
                        string message = MultiLanguageManager.Instance.GetResourceString(typeof(EvberenExceptionHandler), "msg_CouldntLoadAssemblies");
                        message += "\r\n";
                        message += exception.Message;
                        result = ShowThreadExceptionDialog(exception, message);
                    }
                    else {
                        result = ShowThreadExceptionDialog(exception);
                    }
                }
                catch {
                    try {
                        // Last resort when even the fallback dialog throws; the finally exits
                        // whether or not this box can be shown.
                        MessageBox.Show("Fataler Fehler. Die Anwendung wird beendet!", applicationName, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Stop);
                    }
                    finally {
                        Application.Exit();
                    }
                }

                // Exits the program when the user clicks Abort.
                if(result == DialogResult.Abort)
                    Application.Exit();
            }
        }

        /// <summary>
        /// With any subscriber attached, OnException shows no dialog and never exits, leaving that
        /// to the subscriber.
        /// </summary>
        public static event EventHandler UnhandledExceptionThrown;

        public static void CreateUnhandledExceptionHandler(string applicationName) {
            // Set before the guard, so a repeated call still updates the title.
            EvberenExceptionHandler.applicationName = applicationName;
            if(unhandledExceptionHandlerCreated) {
                return;
            }
            // The flag stops double subscription, which would show two dialogs for every
            // exception.
            unhandledExceptionHandlerCreated = true;
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(OnThreadException);
        }

        public static DialogResult ShowThreadExceptionDialog(Exception exception, string message) {
            try {
                FrmEvberenUnhandledException dlg = new FrmEvberenUnhandledException(exception);
                dlg.Message = message;
                return dlg.ShowDialog();
            }
            catch {
                // Reached if the form cannot be built or shown; its AbortRetryIgnore buttons keep
                // Abort able to end the program.
                string errorMsg = "The following error occured in '" + applicationName + "':\n";
                errorMsg = errorMsg + exception.Message + "\n\nStack Trace:\n" + exception.StackTrace;
                return MessageBox.Show(errorMsg, applicationName, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Stop);
            }
        }

        public static DialogResult ShowThreadExceptionDialog(Exception exception) {
            // A null message leaves the form with the exception's own message.
            return ShowThreadExceptionDialog(exception, null);
        }

        /// <summary>
        /// Skips the form entirely and lets the caller choose the buttons.
        /// </summary>
        public static DialogResult ShowThreadExceptionDialog(Exception exception,MessageBoxButtons messageBoxButtons) {
            string errorMsg = "Es ist folgender Fehler aufgetreten:\n";
            errorMsg = errorMsg + exception.Message + "\n\nStack Trace:\n" + exception.StackTrace;
            return MessageBox.Show(errorMsg, applicationName, messageBoxButtons, MessageBoxIcon.Stop);
        }
    }
}
