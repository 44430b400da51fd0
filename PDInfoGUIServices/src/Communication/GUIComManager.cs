using System;
using System.Windows.Forms;
using PDInfoManager;
using Evberen.Controls.Forms;
using Evberen.Utility.MultiLanguage;
using Evberen.Utility.Events;
using Evberen.Utility.Settings;

namespace PDInfoGUIServices.Communication
{
	public enum ExecuteCom
	{CommandLineUpdateData, UpdateData, RefreshData, UpdateMessagelogger, UpdateParameters, UpdateSCI, UpdateApplicationData}	
	
	public class GUIComManager
	{
		#region Communication

		#region Private Member

		// Zeigt an, ob bereits ein COM Thread läuft.
		private volatile bool isComactive = false;
		/// <summary>
		/// True while a connect page is open on behalf of a pending communication; OnFatalComError
		/// uses it to show the connect page again instead of the failure page.
		/// </summary>
		private volatile bool isConnecting = false;
		/// <summary>
		/// Page expressions handed to EventManager.ShowPage when the pending communication ends;
		/// they are overwritten by each accepted DoCommunication call.
		/// </summary>
		private string pageEventOnSuccess = "";
		private string pageEventOnFailure = "";
		/// <summary>
		/// Read by every finish callback to decide whether the event belongs to the communication
		/// this manager started; events for other kinds are ignored.
		/// </summary>
		private ExecuteCom ComToDo = ExecuteCom.UpdateData;

		/// <summary>
		/// Set to true only when a communication starts while already connected; OnFatalComError
		/// then offers one reconnect prompt instead of the plain fatal error, and clears the flag
		/// so a second fatal error in a row is reported normally.
		/// </summary>
		private static bool ignoreNextFatalComError = false;

		#endregion

		#region Constructor

		/// <summary>
		/// Private so that only the Instance property creates the object. The Manager events are
		/// subscribed once here and never removed, so the singleton receives every finish and fatal
		/// error event for the life of the process.
		/// </summary>
		private GUIComManager()
		{
			// Connect to COM Events
			Manager.Instance.UpdateDataFinished += new Manager.ResultWithErrorListHandler(OnUpdateDataFinished);
			Manager.Instance.UpdateMessageLoggerFinished += new Manager.SimpleResultHandler(OnUpdateMessageLoggerFinished);
			Manager.Instance.UpdateParametersFinished += new Manager.SimpleErrorResultHandler(OnUpdateParametersFinished);
			Manager.Instance.UpdateSercosConfigInfoFinished += new Manager.SimpleErrorResultHandler(OnUpdateSCIFinished);
			Manager.Instance.UpdateApplicationDataFinished += new Manager.SimpleErrorResultHandler(OnUpdateApplicationDataFinished);
			Manager.Instance.FatalComError += new Manager.FatalComErrorHandler(OnFatalComError);
		}

		#region Singleton 

		// Statics for Singleton
		private static volatile GUIComManager instance = null;
		/// <summary>
		/// Shared by the singleton creation and all changes of isComactive and isConnecting, so the
		/// check-and-set in DoCommunication cannot interleave with the reset in the connect
		/// callbacks.
		/// </summary>
		private static object syncRoot = new object();

		// Singleton pattern with double-checked locking
		public static GUIComManager Instance
		{
			get
			{
				// If instance is null, a instance of the singleton has to be created
				if (instance == null)
				{
					// Lock all other threads while creating an new instance
					lock (syncRoot) 
					{
						// In case two or more instance where waiting '==null' for the lock, the instance may already be created.
						if (instance == null)
						{
							// Create an instance ( private constructor ) 
							instance = new GUIComManager();

							// Initialieze member variables, that may throw an exception
							// otherwise the constructor may throw an exception too and the 
							// application may crash while no tryCatch is in the static 
							// Instance Property
							instance.Init();
						}
					}
				}
				// Return the instance.
				return instance;
			}
		}
		#endregion

		#endregion 

		#region Public Startpoint for Communications

		/// <summary>
		/// Starts a COM with the different COM Modes ( Refresh,UpdateAll,ReadMessageLogger )
		/// and checks if COM is already active. If COM is active, no further COM is started.
		/// </summary>
		/// <param name="ComType">Choose the type of communication that should be done.</param>
		/// <param name="PageEventOnSuccess">This pages is called on success</param>
		/// <param name="PageEventOnFailure">This pages is called on failure</param>
		/// <returns>true, if COM started</returns>
		public bool DoCommunication(ExecuteCom ComType,string PageEventOnSuccess, string PageEventOnFailure)
		{
			// If a COM is already active, do not start another one.
			lock (syncRoot)
			{
				// The test and the set happen under one lock, so of two concurrent callers only
				// one gets past here; the other returns false without touching the page events or
				// ComToDo.
				if (isComactive)
				{
					return false;
				}
				// Mark COM as active
				isComactive = true;
			}


			// These are written after the lock is released; this is only consistent because the
			// flag above keeps a second caller out until isComactive is reset.
			pageEventOnSuccess = PageEventOnSuccess;
			pageEventOnFailure = PageEventOnFailure;
			
			// Save the COM type that should be executed.
			ComToDo = ComType;

			// Write communication startup in log.
			Manager.Instance.Data.AddConnectionLogEntry(MultiLanguageManager.Instance.GetResourceString(this, "comlog_comstart") + " "
				+ ComToDo, false);


			// Already connected.
			if (Manager.Instance.IsConnected)
			{
				// Only very strange suites would cause a fatal error the next time ignore it
				ignoreNextFatalComError = true;
				// Connected case: the communication starts immediately and DoCommunication still
				// returns true even if StartCom then fails and shows the failure page.
				StartCom();
			}

			// Not connected. Show connect page wich calls 
			// the connect handler. To start Andos. Than start the 
			// communication.
			else 
			{
				// Offline case: the connect page is shown and the communication is started later
				// from Connected(). isComactive stays true meanwhile, so no other communication
				// can start until Connected, ConnectCanceled or AutoReconnectNotSuccessfull runs.
				switch (ComToDo )
				{
					case ExecuteCom.CommandLineUpdateData:
						ignoreNextFatalComError = false;
						lock (syncRoot)
						{
							isConnecting = true;
						}
						// Autoconnect
						EventManager.Instance.ShowPage("connect[action='connect_commandline']");
						break;

					case ExecuteCom.UpdateData:
						ignoreNextFatalComError = false;
						lock (syncRoot)
						{
							isConnecting = true;
						}
						// Show Conenct Dialog
						EventManager.Instance.ShowPage("connect[action='connect']");
						break;
					
					// Every other kind, including RefreshData and UpdateMessagelogger, reconnects
					// automatically instead of asking the user.
					default:
						ignoreNextFatalComError = false;
						lock (syncRoot)
						{
							isConnecting = true;
						}
						// Autoreconnect
						Manager.Instance.Data.AddConnectionLogEntry(MultiLanguageManager.Instance.GetResourceString(this, "comlog_autoreconnect"), true);
						EventManager.Instance.ShowPage("connect[action='autoreconnect']");
						
						break;
				}
			}
			// True means the request was accepted, not that data was read; the result arrives
			// through the page events.
			return true;
		}

		// Choose the kind of COM
		void StartCom()
		{
			bool success = false;
			switch (ComToDo )
			{
				case ExecuteCom.RefreshData:
					success = Manager.Instance.UpdateDataEverythingButMessageloggerStart();
					break;
				case ExecuteCom.CommandLineUpdateData:
				case ExecuteCom.UpdateData:
					success = Manager.Instance.UpdateDataStart();
					break;
				case ExecuteCom.UpdateMessagelogger:
					success = Manager.Instance.UpdateMessageLoggerStart();
					break;
				case ExecuteCom.UpdateParameters:
					success = Manager.Instance.UpdateParameterStart();
					break;
				case ExecuteCom.UpdateSCI:
					success = Manager.Instance.UpdateSercosConfigInfoStart();
					break;
				case ExecuteCom.UpdateApplicationData:
					success = Manager.Instance.UpdateApplicationDataStart();
					break;
				default:
					break;
			}

			if (success)
			{
				// Show progress
				EventManager.Instance.ShowPage("progress[min=0,max=1000, info='" + MultiLanguageManager.Instance.GetResourceString(this, "progress_lbl_communicationactive") + "', hideok='false']");
			}
			else
			{
				// com already Active
				EvberenMessageBox.Show(messageboxOwner,
					MultiLanguageManager.Instance.GetResourceString(this, "msgb_comalreadyactive_message"),
					MultiLanguageManager.Instance.GetResourceString(this, "msgb_comerror_caption"),
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
	
				// Released without the lock, unlike the other resets in the connect path.
				isComactive = false;
				EventManager.Instance.ShowPage(pageEventOnFailure);
			}
		}

		// Actions taken at projects start.
		private void Init()
		{
		}

		IWin32Window messageboxOwner = null;
		/// <summary>
		/// Write-only; null until set, in which case the message boxes are shown without an owner
		/// window.
		/// </summary>
		public IWin32Window MessageboxOwner
		{
			set
			{
				messageboxOwner = value;
			}
		}

		// Autoreconnect was not successfull
		public void AutoReconnectNotSuccessfull()
		{
			// Both flags are cleared so a new DoCommunication call is accepted after a failed
			// reconnect.
			lock (syncRoot)
			{
				isConnecting = false;
				isComactive = false;
			}
			Manager.Instance.Data.AddConnectionLogEntry(MultiLanguageManager.Instance.GetResourceString(this, "comlog_autoreconnect_failed"), true);
			EventManager.Instance.ShowPage(pageEventOnFailure);
		}

		// User cancelled connection dialog
		public void ConnectCanceled()
		{
			// Ist nur die Connection fehlgeschlagen wird ein "Connected" bei Abbruch aufgerufen.
			// Im Ssko2 connectfile definiert wie sich das Programm verhält
			Connected();
		}

		// User is connected now
		public void Connected()
		{
			lock (syncRoot)
			{
				isConnecting = false;
			}
			// Connected() is also reached through ConnectCanceled, so the real connection state
			// decides whether to start the communication or report failure.
			if (Manager.Instance.IsConnected)
			{
				// Fill log with information about Controller and firmware version.
				Manager.Instance.Data.AddConnectionLogEntry(MultiLanguageManager.Instance.GetResourceString(this, "comlog_connected") + "\n"
					+ Manager.Instance.GetActiveControllerType() + " " + Manager.Instance.GetActiveFWVersion(), false);

				// Start Communication.
				StartCom();
			}
			else
			{
				// Write canceled connection request to log.
				Manager.Instance.Data.AddConnectionLogEntry(MultiLanguageManager.Instance.GetResourceString(this, "comlog_connect_canceled"), true);

				// DO NOT Start Communication, but show onFailure event.
				lock (syncRoot)
				{
					isComactive = false;
				}
				EventManager.Instance.ShowPage(pageEventOnFailure);
			}
		}

		#endregion
		
		#region COM Callbacks

		// COM finished reading data.
		void OnUpdateDataFinished(System.Collections.ArrayList errorList)
		{
			// Sonst kann das nur heissen, dass der Exit aufgrund einea andere ComError kam.
			if (isComactive)
			{
				// ein weiterer Unterscheider, weil man sonst den COM Abbruch bekommt.
				// ComTodo ..... 0 muss stimmen, aber die Hilfsreinigungsfunktion ruft MA auch auf.
				if (ComToDo == ExecuteCom.UpdateData || ComToDo == ExecuteCom.RefreshData || ComToDo == ExecuteCom.CommandLineUpdateData)
				{
					// write log entry to communication log
					Manager.Instance.Data.AddConnectionLogEntry(MultiLanguageManager.Instance.GetResourceString(this, "comlog_comfinished") + " "
						+ ComToDo, true);
				
					// Hide Progress
					EventManager.Instance.ParamPage("progress[hideok='true']");
			
					// Reset volatile
					isComactive = false;

					// Fill COMLog with errorText
					int indexErrorList;
					// Every error is logged first, before the loop below picks which single
					// message box to show.
					for (indexErrorList = 0;indexErrorList < errorList.Count;indexErrorList ++)
					{
						Manager.Instance.Data.AddConnectionLogEntry(TranslateErrorToText( (Manager.Errors) errorList[indexErrorList]));
					}

					
					// Show MessageBox with last error
					bool bShowOnFailurePage = false;
					bool specificErrorOccured = false;
					Manager.Errors specificError = 0;
					bool fallbackOccured = false;
					bool showConflog = false;
					// Stays 0 unless one of the Yes/No boxes was shown; only a Yes answer opens
					// the communication log page below.
					DialogResult DialogResult = 0;
				
					// Classifies all errors; if several occur only one message is shown, with
					// priority fatal error, then specific error (the last one in the list wins),
					// then fallback ini, then the simple "some data" note.
					foreach (Manager.Errors error in errorList)
					{
						switch (error)
						{
							case( Manager.Errors.FallbackIni):
								showConflog = true;
								fallbackOccured = true;
								break;
							case( Manager.Errors.CouldNotReadCustomerScf):
							case( Manager.Errors.NoIniFound):
							case( Manager.Errors.ReadMessageLogger):
							case( Manager.Errors.ReadParameterError):
							case( Manager.Errors.ReadSCI):
								showConflog = true;
								break;
							case( Manager.Errors.FatalComError):
								bShowOnFailurePage = true;
								break;
							case( Manager.Errors.Busy):
							case( Manager.Errors.PdaliNotConnected):
							case( Manager.Errors.CouldntStartCommunication):
							// Any error value not listed above, including UnknownError, is treated
							// as a specific error and leads to the failure page.
							default:
								specificErrorOccured = true;
								specificError = error;
								break;
						}

					}
					// Single Error types
					if (bShowOnFailurePage)
					{
						EvberenMessageBox.Show(messageboxOwner,
							MultiLanguageManager.Instance.GetResourceString(this, "commerr_FatalComError"),
							MultiLanguageManager.Instance.GetResourceString(this, "msgb_comerr_caption")
							);
					}
						// Specific Error Type
					else if (specificErrorOccured)
					{
						EvberenMessageBox.Show(messageboxOwner,
							TranslateErrorToText (specificError),
							MultiLanguageManager.Instance.GetResourceString(this, "msgb_comerr_caption")
							);
					}
						// Fallback ini used
					else if (fallbackOccured)
					{
						// Shown only while the user setting is "true" (case-insensitive); ticking
						// the checkbox stores "False" and suppresses later fallback messages.
						if (string.Compare(SettingsManager.UserFile.Get("messagebox", "showfallbackinierrors", "true") , "true" , true ) == 0)
						{
							string text =  MultiLanguageManager.Instance.GetResourceString(this, "msgb_fallbackini");
							string caption = MultiLanguageManager.Instance.GetResourceString(this, "msgb_somedata_caption");
							EvberenMessageBoxExt msgBox = new EvberenMessageBoxExt(text, caption, MessageBoxButtons.YesNo , MessageBoxIcon.None, MessageBoxDefaultButton.Button2);
								
							msgBox.CheckBoxText = MultiLanguageManager.Instance.GetResourceString(this, "msgb_dontshowagain");
								
							// Show it
							DialogResult = msgBox.ShowDialog(messageboxOwner) ;
							// Parse result:
							SettingsManager.UserFile.Set("messagebox", "showfallbackinierrors", ( ! msgBox.IsCheckBoxChecked) .ToString() ) ;
								
							msgBox.Dispose();
						}
					}
					// Other Error
					else if (showConflog && 
						string.Compare(SettingsManager.UserFile.Get("messagebox", "showsimpleerrors", "true") , "true" , true ) == 0)
					{
						string text =  MultiLanguageManager.Instance.GetResourceString(this, "msgb_somedata");
						string caption = MultiLanguageManager.Instance.GetResourceString(this, "msgb_somedata_caption");
						EvberenMessageBoxExt msgBox = new EvberenMessageBoxExt(text, caption, MessageBoxButtons.YesNo , MessageBoxIcon.None, MessageBoxDefaultButton.Button2);
								
						msgBox.CheckBoxText = MultiLanguageManager.Instance.GetResourceString(this, "msgb_dontshowagain");
															
						// Show it
						DialogResult = msgBox.ShowDialog(messageboxOwner);
						// Parse result:
						SettingsManager.UserFile.Set("messagebox", "showsimpleerrors", ( ! msgBox.IsCheckBoxChecked) .ToString() ) ;
								
						msgBox.Dispose();
					}

					// Fallback and "some data" errors still count as success, so the success page
					// is shown for partially read data.
					if (bShowOnFailurePage || specificErrorOccured)
					{
						EventManager.Instance.ShowPage(pageEventOnFailure);
					}
					else
					{
						// ShowPage with onSuccessEvent
						EventManager.Instance.ShowPage(pageEventOnSuccess);

						// Show Log Page
						if (DialogResult == DialogResult.Yes)
						{
							EventManager.Instance.ShowPage("plugin/General_2/communicationLog");
						}
					}
				}
			}
		}


		// Translates a COM error-enum to a text to print to the log or messagebox.
		private string TranslateErrorToText(Manager.Errors error)
		{
			switch (error )
			{
				case( Manager.Errors.Busy):
					return MultiLanguageManager.Instance.GetResourceString(this, "commerr_Busy");
				case( Manager.Errors.CouldNotReadCustomerScf):
					return MultiLanguageManager.Instance.GetResourceString(this, "commerr_CouldNotReadCustomerScf");
				case( Manager.Errors.CouldntStartCommunication):
					return MultiLanguageManager.Instance.GetResourceString(this, "commerr_CouldntStartCommunication");
				case( Manager.Errors.FatalComError):
					return MultiLanguageManager.Instance.GetResourceString(this, "commerr_FatalComError");
				case( Manager.Errors.NoIniFound):
					// Appends the active firmware version on an indented new line, so the log
					// shows which version had no ini file.
					return MultiLanguageManager.Instance.GetResourceString(this, "commerr_NoIniFound") + "\n   " + Manager.Instance.GetActiveFWVersion();
				case( Manager.Errors.FallbackIni):
				return MultiLanguageManager.Instance.GetResourceString(this, "commerr_FallbackIni") + "\n   " + Manager.Instance.GetActiveFWVersion() + "\n   " + Manager.Instance.FallbackIni;
					    
				case( Manager.Errors.PdaliNotConnected):
					return MultiLanguageManager.Instance.GetResourceString(this, "commerr_PdaliNotConnected");
				case( Manager.Errors.ReadMessageLogger):
					return MultiLanguageManager.Instance.GetResourceString(this, "commerr_ReadMessageLogger");
				case( Manager.Errors.ReadParameterError):
					return MultiLanguageManager.Instance.GetResourceString(this, "commerr_ReadParameterError");
				case( Manager.Errors.ReadSCI):
					return MultiLanguageManager.Instance.GetResourceString(this, "commerr_ReadSCI");
				case( Manager.Errors.UnknownError):
				default:
					return MultiLanguageManager.Instance.GetResourceString(this, "commerr_UnknownError");
			}

		}

		// COM finished reading MessageLogger
		void OnUpdateMessageLoggerFinished(bool success)
		{
			// Also requires the matching ComToDo so a finish event from another kind of read does
			// not end this communication.
			if (isComactive && ComToDo == ExecuteCom.UpdateMessagelogger)
			{
				// write log entry to communication log
				Manager.Instance.Data.AddConnectionLogEntry(MultiLanguageManager.Instance.GetResourceString(this, "comlog_comfinished") + " "
					+ ComToDo, true);

				// Hide Progress
				EventManager.Instance.ParamPage("progress[hideok='true']");
			
				// Reset volatile
				isComactive = false;

				
				// In case of error show a MsgBox
				if (!success)
				{
					EvberenMessageBox.Show(messageboxOwner,
						MultiLanguageManager.Instance.GetResourceString(this, "commerr_ReadMessageLogger"),
						MultiLanguageManager.Instance.GetResourceString(this, "msgb_comerr_caption")
						);
				}
						
				EventManager.Instance.ShowPage(success?pageEventOnSuccess:pageEventOnFailure);
			}
		}

		// COM finished writing parameters
		void OnUpdateParametersFinished(bool success, Manager.Errors error )
		{
			if (isComactive && ComToDo == ExecuteCom.UpdateParameters)
			{
				// write log entry to communication log
				Manager.Instance.Data.AddConnectionLogEntry(MultiLanguageManager.Instance.GetResourceString(this, "comlog_comfinished") + " "
					+ ComToDo, true);

				// Hide Progress
				EventManager.Instance.ParamPage("progress[hideok='true']");
			
				// Reset volatile
				isComactive = false;

				
				// In case of error show a MsgBox
				if (!success)
				{
					EvberenMessageBox.Show(messageboxOwner,
						TranslateErrorToText(error),
						MultiLanguageManager.Instance.GetResourceString(this, "msgb_comerr_caption")
						);
				}
						
				EventManager.Instance.ShowPage(success?pageEventOnSuccess:pageEventOnFailure);
			}
		}

		// COM finished writing SCI
		void OnUpdateSCIFinished(bool success, Manager.Errors error )
		{
			if (isComactive && ComToDo == ExecuteCom.UpdateSCI)
			{
				// write log entry to communication log
				Manager.Instance.Data.AddConnectionLogEntry(MultiLanguageManager.Instance.GetResourceString(this, "comlog_comfinished") + " "
					+ ComToDo, true);

				// Hide Progress
				EventManager.Instance.ParamPage("progress[hideok='true']");
			
				// Reset volatile
				isComactive = false;

				
				// In case of error show a MsgBox
				if (!success)
				{
					EvberenMessageBox.Show(messageboxOwner,
						TranslateErrorToText(error),
						MultiLanguageManager.Instance.GetResourceString(this, "msgb_comerr_caption")
						);
				}
						
				EventManager.Instance.ShowPage(success?pageEventOnSuccess:pageEventOnFailure);
			}
		}

		// COM finished writing Application Data
		void OnUpdateApplicationDataFinished(bool success, Manager.Errors error )
		{
			if (isComactive && ComToDo == ExecuteCom.UpdateApplicationData)
			{
				// write log entry to communication log
				Manager.Instance.Data.AddConnectionLogEntry(MultiLanguageManager.Instance.GetResourceString(this, "comlog_comfinished") + " "
					+ ComToDo, true);

				// Hide Progress
				EventManager.Instance.ParamPage("progress[hideok='true']");
			
				// Reset volatile
				isComactive = false;

				
				// In case of error show a MsgBox
				if (!success)
				{
					EvberenMessageBox.Show(messageboxOwner,
						TranslateErrorToText(error),
						MultiLanguageManager.Instance.GetResourceString(this, "msgb_comerr_caption")
						);
				}
						
				EventManager.Instance.ShowPage(success?pageEventOnSuccess:pageEventOnFailure);
			}
		}

		// fatal COM error => connection is broken
		void OnFatalComError()
		{
			// Ignored when no communication is active, so a fatal error while idle shows nothing.
			if (isComactive)
			{
				// Hide progress
				EventManager.Instance.ParamPage("progress[hideok='true']");

				// In case of CommandLine Connect the user can choose between connect and cancelation.
				// Hopefully the Att will be connected the next time.
				if (ignoreNextFatalComError)
				{
					ignoreNextFatalComError = false;
					// isComactive stays true when the user chooses to reconnect, so the
					// communication continues after the connect page calls Connected().
					if (  DialogResult.Yes == 
						EvberenMessageBox.Show(
							messageboxOwner,
							MultiLanguageManager.Instance.GetResourceString(this, "msgb_concutreconnect_message"),
							MultiLanguageManager.Instance.GetResourceString(this, "msgb_concutreconnect_caption"),
							MessageBoxButtons.YesNo) )
					{
						Manager.Instance.Data.AddConnectionLogEntry(MultiLanguageManager.Instance.GetResourceString(this, "comlog_autoreconnect") + " "
							+ ComToDo, false);
						lock (syncRoot)
						{
							isConnecting = true;
						}
						EventManager.Instance.ShowPage("connect[action='autoreconnect']");
					}
					else
					{
						isComactive = false;
						EventManager.Instance.ShowPage(pageEventOnFailure);
					}
				}
				else
				{
					Manager.Instance.Data.AddConnectionLogEntry(MultiLanguageManager.Instance.GetResourceString(this, "comlog_fatalcomerror") + " "
						+ ComToDo, true);
	
					// Show error message
					EvberenMessageBox.Show(
						messageboxOwner,
						MultiLanguageManager.Instance.GetResourceString(this, "commerr_FatalComError"),
						MultiLanguageManager.Instance.GetResourceString(this, "msgb_comerr_caption")
						);

					// The lock makes the isConnecting check and the isComactive reset one step
					// relative to Connected and AutoReconnectNotSuccessfull.
					lock (syncRoot)
					{
						// Now the user can proceed working offline
						if (isConnecting)
						{
							// isComactive stays true here, so the connect page must end with one
							// of the connect callbacks to release it.
							EventManager.Instance.ShowPage("connect[action='fatalcomerror']");
						}
						else
						{
							isComactive = false;
							EventManager.Instance.ShowPage(pageEventOnFailure);
						}
					}
				}
			}
		}
		#endregion
	}
		#endregion
}
