/*
 * Runs the server inside its own constructor. It starts the core listener, a one-second timer and
 * a hidden form, then blocks in the message loop until Application.Exit is called. Startup
 * exceptions are shown in a message box and end the application.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Timers;

using Evberen;
using Evberen.Netmanage.Core;
using Evberen.Netmanage.Core.Exceptions;

namespace Evberen.NetmanageServer
{
	public class Engine : IDisposable
	{
        private bool autoKill;
		private CoreEntry coreEntry;
        private System.Timers.Timer tmrKillApplication;

		public Engine(bool autoKill)
		{
            this.autoKill = autoKill;
			this.InitializeNetmanage();
		}

		private void InitializeNetmanage()
		{
            try
            {
                this.coreEntry = new CoreEntry(true);
                this.coreEntry.StartListening();
                // The Elapsed handler stops and restarts this timer itself, so mutex checks never
                // overlap.
                this.tmrKillApplication = new System.Timers.Timer(1000);
                this.tmrKillApplication.Elapsed += new ElapsedEventHandler(tmrKillApplication_Elapsed);
                this.tmrKillApplication.Start();

                FrmNetmanageServer frmNetmanageServer = new FrmNetmanageServer();

                frmNetmanageServer.Text = this.coreEntry.EngineSettings.NetmanageServerTitle;
                frmNetmanageServer.Hide();

                // Application.Run with no form returns only on Application.Exit, so the
                // constructor does not return until shutdown.
                Application.Run();
            }
            catch (CouldNotKillOldNetmanageToolException exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
            }
            catch (PortInUseException exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
            }
            catch (CouldNotStartNetmanageServerException exception)
            {
                MessageBox.Show(exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
            }
            catch (Exception exception)
            {
                MessageBox.Show("Unknown error.\n" + exception.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
            }
		}

        /// <summary>
        /// With autoKill false, the timer stays stopped after the first tick and is never
        /// restarted.
        /// </summary>
        private void tmrKillApplication_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.tmrKillApplication.Stop();

            if (this.autoKill)
            {
                bool createdMutex;
                
                string netmanageServerMutex = coreEntry.EngineSettings.NetmanageKillWaitName;

                // createdMutex is true only when no handle to this name exists elsewhere. Closing
                // the handle right away keeps this process from holding the name between checks.
                System.Threading.Mutex instanceCheckMutex = new System.Threading.Mutex(true, netmanageServerMutex, out createdMutex);
                instanceCheckMutex.Close();

                if (createdMutex)
                    Application.Exit();
                else
                    this.tmrKillApplication.Start();
            }
        }

		public void Dispose()
		{
			// coreEntry stays null if the CoreEntry constructor threw.
			if (this.coreEntry != null)
			{
				this.coreEntry.StopListening();
			}
		}
	}
}
