/*
 * Receives the messages of a hidden native window whose handle PDALI gives to the communication
 * layer, so the layer's answers reach WndProc on the thread that created the window. Messages for
 * this window go first to the owning PDALI's OnMessage, and only those it does not claim get
 * further handling.
 */
using System;
using System.Windows.Forms;

namespace Evberen.Com.PDALI
{
    public partial class PDALI
    {

        private partial class MessageHandler : System.Windows.Forms.NativeWindow
        {
            public PDALI parent;

            public MessageHandler(PDALI par)
            {
                // Assigned before CreateHandle, because messages that arrive while the window is
                // being created already run WndProc, which calls parent.OnMessage.
                parent = par;

                System.Windows.Forms.CreateParams cp = new System.Windows.Forms.CreateParams();
                // Mono cannot create a window without a caption.
                cp.Caption = "";
                // Create the handle for the window.
                CreateHandle(cp);
            }

            protected override void WndProc(ref System.Windows.Forms.Message aMessage)
            {
                IntPtr hWnd = Handle;

                if (aMessage.HWnd == hWnd)
                {
                    if (!parent.OnMessage(ref aMessage))
                    {
                        // An unclaimed message numbered above 1024 is logged; 1024 itself and
                        // anything lower gets the normal base handling.
                        if (aMessage.Msg > 1024)
                        {
                            handleUnexptectedMessage(ref aMessage);
                        }
                        else
                        {
                            base.WndProc(ref aMessage);
                        }
                    }

                }
                else
                {
                    // Messages for any other window skip OnMessage.
                    base.WndProc(ref aMessage);
                }
            }

            /// <summary>
            /// A user message that the layer did not send is reported and gets the default handling.
            /// </summary>
            private void handleUnexptectedMessage(ref System.Windows.Forms.Message aMessage)
            {
                System.Diagnostics.Debug.WriteLine("PDALI: unexpected message " + aMessage.Msg);
                DefWndProc(ref aMessage);
            }
        }
    }
}
