/*
 * Wraps a PDALI object behind a shared single instance and turns its asynchronous callbacks into
 * the driver's public events for connecting, file transfers, directory and parameter reads, and
 * controller commands. Most operations run in two halves. A ...Start method claims the activeCom
 * slot and calls into PDALI; if that call returns nonzero, it frees the slot and raises the
 * failure event at once. The matching On... handler later checks that activeCom still names its
 * operation, frees the slot and raises the result event. Init must run first, and
 * InitForCommunication creates the PDALI object lazily, usually on the first connect or
 * GetDialogParameters call.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;
using System.Threading;

using Evberen.Utility.Settings;
using Evberen.Utility.Misc;
using Evberen.Utility.Network;
using Evberen.Utility.Logger;

namespace Evberen.Com.PDALI
{
	/// <summary>
	/// There is one shared instance, reached through Instance, because the constructor is private.
	/// Its fields hold the state of the single operation in progress, so overlapping requests are
	/// refused rather than queued.
	/// </summary>
	public class PDALIDriver : IComDriver
	{
		#region TRIGGER_TYPES
		public delegate void SimpleResultHandler(object sender, bool success);
		public delegate void ConnectResultHandler(object sender, bool success, ConnectErrors error);
		public delegate void SimpleBoolDelegate(object sender, bool b);
		public delegate void SimpleErrorResultHandler(object sender, bool success, Errors err);
		public delegate void ResultWithErrorListHandler(object sender, System.Collections.ArrayList errors);
		public delegate void ProgressHandler(object sender, int permille);
		#endregion

		#region SINGLETON STUFF
		/// <summary>
		/// Guards both lazy creation in Instance and teardown in Release, so a caller cannot get a
		/// half-built or half-released driver.
		/// </summary>
		private static object syncRoot = new Object();
		private static PDALIDriver instance = null;
		/// <summary>
		/// On first access, creates the driver and runs Init under syncRoot. FreeMemory, called
		/// from Release, sets instance back to null. The next access therefore builds a fresh
		/// driver with new fields and calls Init again on it.
		/// </summary>
		public static PDALIDriver Instance
		{
			get 
			{
				lock (syncRoot)
				{
            if (instance == null)
            {
              instance = new PDALIDriver();
              instance.Init();
            }

				}
				return instance;
			}
		}
		private bool isInitialized = false;
		/// <summary>
		/// Repeated calls on the same object are no-ops because of the flag. Until this has run,
		/// every public method that checks isInitialized returns its failure value: false, null, ""
		/// or DialogResult.Cancel.
		/// </summary>
		public void Init()
		{
			if (!isInitialized)
			{
				isInitialized = true;
				// Created before the library is initialized. DeInit exits its thread before
				// Release and termination.
				applicationContext = new ApplicationContext(); // ApplicationContext für PD Dll initialisieren
				PDALI_Entry.minitialize();
			}
		}
		/// <summary>
		/// Tears down in reverse order of Init. The ApplicationContext thread is exited, then
		/// Release disposes the PDALI object and clears the singleton. Garbage collection is then
		/// forced and pending finalizers are awaited, so they run while the library is still
		/// initialized. PDALI_Entry.mterminate is called only after that.
		/// </summary>
		public void DeInit()
		{
			if (isInitialized)
			{
				isInitialized = false;
					applicationContext.ExitThread();
					applicationContext = null; // ApplicationContext zurücksetzen
					Release();
					System.GC.Collect(); 
					System.GC.WaitForPendingFinalizers();
					PDALI_Entry.mterminate();
			}
		}

		#endregion

		#region ENUMS
		/// <summary>
		/// Names the one operation in flight. Start methods set it, completion handlers compare
		/// against it and ignore callbacks that do not match, and NoCom means the driver is free
		/// for a new request.
		/// </summary>
		private enum CommunicationType
		{
			NoCom,
			ReadMessageLogger,
			TransferFileDone,
			TransferFileToPC,
			TransferFileToController,
			ReadSercosConfigInfo,
			ReadParameter,
			ReadParameterList,
			ReadFileInfo,
			ReadDirectoryInfo,
			MakeDirectory,
			RemoveDirectory,
			DeleteFile,
			ResetController,
			IECProgramStart,
			IECProgramStop,
			IECProgramReset,
			UdpateData,
			UpdateParamters,
			UpdateSercosConfigInfo,
			AnyService
		}
		#endregion

		#region VARIABLES
		private ApplicationContext applicationContext = null;

    /// <summary>
    /// ConnectStart(ipAddress, name) compares the requested address with this value. On an exact
    /// match it switches from gateway_timeout to the modem_timeout setting.
    /// </summary>
    public const string MODEM_IP = "203.0.113.100";
		/// <summary>
		/// Device prefix that AddOrCheckIDE and GetDevice supply when a controller path has no
		/// "x:\" part.
		/// </summary>
		private const string IDEDEFAULTDEVICE = "ide0:\\";

		private CommunicationType activeCom = CommunicationType.NoCom; // bestimmt welche Art von Kommunikation (Parameter lesen, Fileinfomation, etc.) gerade aktiv ist
		private bool dontinitGateway = false; // false=Gateway wird immer neu gestartet bzw. initialisiert, true=Gateway wird bei Verbindungsaufbau weder gestartet noch initialisiert
		private string transferFileToContentLocalPath = null; // aktueller Dateiname einer Datei die an den Controller geschickt wird, kann die Quelldatei oder die temporäre Datei sein

		private ConnectStartHandler connectStartFinishedEvent;
		private DisconnectHandler disconnectFinishedEvent;
		private ReadMessageLoggerHandler readMessageLoggerFinishedEvent;
		/// <summary>
		/// Destination path of the last TransferFileToControllerStart. DefaultPrgSpecials reads its
		/// file name after the upload completes.
		/// </summary>
		private string transferfileDoneFilename;
		/// <summary>
		/// The caller's parameter object for the current ReadParameterStart.
		/// OnReadParameterFinished copies the library's result into it and then drops the
		/// reference.
		/// </summary>
		private IPacDriveParameter pacdriveparameter;
		/// <summary>
		/// The library-side parameter actually passed to PDALI for that read, built from the
		/// caller's address and size.
		/// </summary>
		private PDParameter pacdriveparamintern;
		/// <summary>
		/// The caller's list and its library-side copy for ReadParameterListStart. Entries are
		/// matched by position when the result comes back.
		/// </summary>
		private IPacDriveParameterList pacdriveparameterList;
		private PDParameterList pacdriveparamListintern;
		/// <summary>
		/// File name without device or directory, for example "messages.log". OnReadFileDirFinished
		/// searches the parent directory listing for it on firmware 0.16.40 or newer. It is set
		/// back to "" once the lookup ends.
		/// </summary>
		private string infoFileName;
		/// <summary>
		/// Built from the caller's mask by GetRealMask and applied to every name returned by the
		/// three directory-listing handlers. It is nulled when the listing ends.
		/// </summary>
		private Regex readDirectoryRegex;
		/// <summary>
		/// Device part, for example "ide0:\", that OnGetDirFinished prefixes to the bare names
		/// returned by GetDirResult.
		/// </summary>
		private string getDirDevice;
		/// <summary>
		/// Device part of the directory passed to MakeDirectoryStart. MakeDirectoryStartSplitted
		/// puts it at the front of each partial path.
		/// </summary>
		private string makeDirectoryDevice;
		/// <summary>
		/// Path segments of the directory being created. MakeDirectoryStartSplitted and the
		/// MakeDirectory handlers advance through them one level at a time.
		/// </summary>
		private string[] splittedDir;
		/// <summary>
		/// Index of the segment currently being checked or created. When it reaches
		/// splittedDir.Length, the whole path exists.
		/// </summary>
		private int currentSplittedIndex;
		private PDALI pdali;
		/// <summary>
		/// Output buffers created together with the PDALI object in InitForCommunication. The
		/// library fills them, and their ToString supplies the text passed to the finish events.
		/// </summary>
		private MemFile messageloggerFile = null;
		private MemFile sercosConfigInfoFile = null;
		private string transferFileToPCPathWithDevice = null;
		private string transferFileToPCLocalPath = null;
		private ArrayList errorList = new ArrayList();
		/// <summary>
		/// Static buffer shared by both transfer directions. It is reset before each transfer, and
		/// OnTransferFileToPCFinished reads it as the downloaded file content.
		/// </summary>
		private static MemFile filetransferMemFile = null;
		#endregion

		#region CONNECTION FUNCTIONS

		/// <summary>
		/// Same as the two-argument overload with an empty connection name.
		/// </summary>
		public bool ConnectStart(string ipAddress)
		{
      if (!isInitialized)
      {
        return false;
      }
      return ConnectStart(ipAddress, "");
		}

		public bool ConnectStart(string ipAddress, string name)
		{
      if (!isInitialized)
      {
        return false;
      }
			// Creates the PDALI object if needed, so the timeout and dialog parameter calls below
			// have an object to act on.
			InitForCommunication();
			// Reads the timeout from the all-users settings file, with 10000 ms when the key is
			// absent. The timeout is reapplied on every call, so an earlier
			// SetGatewayClientTimeout value does not carry over.
			int gatewayTimeout = SettingsManager.AllUsersFile.Get("communication", "gateway_timeout", 10000);
			SetGatewayClientTimeout(gatewayTimeout);
      // For the modem address, the modem_timeout setting (default 30000 ms) replaces the gateway
      // timeout set just above.
      if (ipAddress.CompareTo(MODEM_IP) == 0)
      {
        int modemTimeout = SettingsManager.AllUsersFile.Get("communication", "modem_timeout", 30000);
        SetGatewayClientTimeout(modemTimeout);
      }
			DialogParameters parameters = (DialogParameters)GetDialogParameters();
			// If the TCP/IP target cannot be stored, -3 is reported. OnConnectFinished has no case
			// for -3, so its default branch maps it to ConnectErrors.internalError.
			if (!parameters.SetTcpIpConnection(ipAddress, name))
			{
				OnConnectFinished(false, -3);
				return false;
			}
			// Only starts the connect. The outcome arrives later through PDALI.OnConnectFinished,
			// which InitForCommunication wires to OnConnectFinished.
			pdali.ConnectComparStart(dontinitGateway);
			return true;
		}

    /// <summary>
    /// Ensures a PDALI object exists, then wraps the communication parameters it currently holds
    /// for the dontinitGateway mode. Each call returns a new DialogParameters wrapper.
    /// </summary>
    [CLSCompliantAttribute(false)]
    public IDialogParameters GetDialogParameters()
    {
      if (!isInitialized)
      {
        return null;
      }
      InitForCommunication();
      return new DialogParameters(pdali.GetCommunicationParameters(dontinitGateway).GetEvberenDialogParameters());
    }

		public ConnectStartHandler ConnectStartFinishedEvent
		{
			get
			{
				return connectStartFinishedEvent;
			}
			set
			{
				connectStartFinishedEvent = value;
			}
		}

    /// <summary>
    /// Marks the driver so that the gateway does not get started/initialized when ConnectStart is called
    /// </summary>
    /// <param name="dontinitGateway">True/false: Gateway is not initialized/Gateway is initialized</param>
    public void SetDontInitGateway(bool dontinitGateway)
    {
      if (!isInitialized)
      {
        return;
      }
      InitForCommunication();
      // Also stored in the driver because every ConnectComparStart, ReConnect and
      // GetCommunicationParameters call passes the flag again.
      this.dontinitGateway = dontinitGateway;
      pdali.SetDontInitGateway(dontinitGateway);
    }

		public bool Disconnect()
		{
      if (!isInitialized)
      {
        return false;
      }
			// Listeners hear "disconnected" first, even when there is no PDALI object and the
			// method then returns false.
			TriggerConnectStateChanged(false);
			if (pdali == null)
				return false;
			
			// Freeing the slot makes the interrupted operation's completion callback a no-op, so
			// its finish event is never raised.
			if (activeCom != CommunicationType.NoCom)
			{
				activeCom = CommunicationType.NoCom;
			}

			// Maps the return code: 0 gives NoError, -1 ErrorClosingChannel, -2 NoConnection, and
			// any other value UnknownError. The method returns true whenever PDALI was called,
			// whatever the code was.
			int result = pdali.Disconnect();  
			switch (result)
			{
				case 0:
					TriggerDisconnectFinished(true, DisconnectErrors.NoError);
					break;
				case -1:
					TriggerDisconnectFinished(false, DisconnectErrors.ErrorClosingChannel);
					break;
				case -2:
					TriggerDisconnectFinished(false, DisconnectErrors.NoConnection);
					break;
				default:
					TriggerDisconnectFinished(false, DisconnectErrors.UnknownError);
					break;
			}
			return true;
		}

		public DisconnectHandler DisconnectFinishedEvent
		{
			get
			{
				return disconnectFinishedEvent;
			}
			set
			{
				disconnectFinishedEvent = value;
			}
		}

		/// <summary>
		/// Like every Trigger... method here, it raises nothing when no handler is attached.
		/// </summary>
		private void TriggerDisconnectFinished(bool success, DisconnectErrors error)
		{
			if (disconnectFinishedEvent != null)
			{
				disconnectFinishedEvent(this, success, error);
			}
		}	

		public bool IsConnected
		{
			get
			{
        if (!isInitialized)
        {
          return false;
        }
				if (pdali == null)
					return false;
				// Reports the library's own connection state. No cached flag is kept in the
				// driver.
				return pdali.IsConnected();
			}
		}

		public bool SetGatewayLocation(GatewayLocation gatewaylocation, string ipAddress)
		{
      if (!isInitialized)
      {
        return false;
      }
			// Reaches the gateway settings through the pgpOut member of the dialog parameters.
			// GetDialogParameters creates the PDALI object if needed.
			GatewayParameters gatewayparameters = (GatewayParameters)GetDialogParameters().pgpOut;
			// ipAddress is used only for a remote gateway. Any location other than the two cases
			// returns false and changes nothing.
			switch(gatewaylocation)
			{
				case (GatewayLocation.LocalGateway):
					gatewayparameters.SetLocalGatewayAsDefault();
					return true;
				case (GatewayLocation.Remotegateway):
          gatewayparameters.SetRemoteGatewayAsDefault(ipAddress);
					return true;
			}
			return false;
		}

		/// <summary>
		/// Initiate the connection process to a PacDrive controller.
		/// </summary>
		/// <returns>True if the process has been successfully initiated, false otherwise.</returns>
		public bool ConnectStart()
		{
      if (!isInitialized)
      {
        return false;
      }
			// Connects with whatever communication parameters PDALI already holds, for example
			// ones set through the gateway dialog or SetCommunicationParametersFromBase64.
			InitForCommunication();
			pdali.ConnectComparStart(dontinitGateway);
			return true;

		}

		/// <summary>
		/// Initiate the reconnection process to a frozen PacDrive controller.
		/// </summary>
		/// <returns>True if the process has been successfully initiated, false otherwise.</returns>
		public bool ReConnectStart()
		{
      if (!isInitialized)
      {
        return false;
      }
			InitForCommunication();
      // Uses the same dontinitGateway flag as a normal connect. The result arrives through the
      // same OnConnectFinished callback.
      pdali.ReConnect(dontinitGateway);
			return true;
		}

		/// <summary>
		/// Initiate the connection process to a PacDrive controller.
		/// </summary>
		/// <returns>True if the process has been successfully initiated, false otherwise.</returns>
		public bool ConnectStart(ComPort port)
		{
      if (!isInitialized)
      {
        return false;
      }
			// Same as the two-argument serial overload with an empty connection name.
			return ConnectStart(port, "");
		}

		/// <summary>
		/// Initiate the connection process to a PacDrive controller.
		/// </summary>
		/// <returns>True if the process has been successfully initiated, false otherwise.</returns>
		public bool ConnectStart(ComPort port, String name)
		{
      if (!isInitialized)
      {
        return false;
      }
			InitForCommunication();
			DialogParameters parameters = (DialogParameters)GetDialogParameters();
			// Serial counterpart of the TCP/IP overload. A port that cannot be stored is reported
			// as -3, which becomes ConnectErrors.internalError.
			if (!parameters.SetSerialConnection(port, name))
			{
				OnConnectFinished(false, -3);
				return false;
			}
			pdali.ConnectComparStart(dontinitGateway);
			return true;
		}
		
		public DialogResult DisplayGatewayDialog(Control parentControl)
		{
      if (!isInitialized)
      {
        return DialogResult.Cancel;
      }
      // Checked only after the isInitialized test, so an uninitialized driver returns Cancel even
      // for a null parent.
      if (parentControl == null)
      {
        throw new ArgumentNullException("parentControl", "parentControl is null");
      }

      InitForCommunication();

      // Shows the library dialog owned by the parent's window handle. A false result is reported
      // as Cancel and true as OK.
      bool succeeded = pdali.GetCommunicationParameters(dontinitGateway).DisplayCommunicationParametersDlg(parentControl.Handle);
      if (!succeeded)
      {
        return DialogResult.Cancel;
      }
      return DialogResult.OK;
		}

		public string GetCommunicationParametersAsBase64()
		{
      if (!isInitialized)
      {
        return "";
      }
      // The XML of the dialog parameters is encoded as UTF-8 and then as Base64.
      // SetCommunicationParametersFromBase64 reverses exactly these steps.
      return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(GetDialogParameters().GetXmlDialogParameters().OuterXml));
		}

		public bool SetCommunicationParametersFromBase64(string base64)
		{
      if (!isInitialized)
      {
        return false;
      }
      try
      {
        System.Xml.XmlDocument dialogparameters = new System.Xml.XmlDocument();
        // With no resolver, external entities and DTD references in the decoded XML are not
        // fetched while loading.
        dialogparameters.XmlResolver = null;
        // Decodes Base64, then UTF-8, then parses the XML. Malformed Base64 or XML throws and ends
        // in the catch below.
        dialogparameters.LoadXml(System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(base64)));
        return GetDialogParameters().SetXmlDialogParameters(dialogparameters);
      }
      catch (Exception e)
      {
        // The exception is logged instead of propagated, and callers see only false.
        ErrorLog.WriteError(e, "SetCommunicationParametersFromBase64");
        return false;
      }
		}

		/// <summary>
		/// Translates the library's numeric result for the connect handler. For example, -1 and 2
		/// both become cantReach3SGateway, -2 becomes cantOpenChannel, 0 becomes noDetails, and 3
		/// or any unlisted code such as -3 becomes internalError.
		/// </summary>
		private void OnConnectFinished(bool success, int error)
		{
			if (connectStartFinishedEvent != null)
			{
				if (!success)
				{
					ConnectErrors connectError = ConnectErrors.noErr;
					switch (error)
					{
						case 0:
							connectError = ConnectErrors.noDetails;
							break;
						case -1:
						case 2:
							connectError = ConnectErrors.cantReach3SGateway;
							break;
						case 3:
							connectError = ConnectErrors.internalError;
							break;
						case -2:
							connectError = ConnectErrors.cantOpenChannel;
							break;
						default:
							connectError = ConnectErrors.internalError;
							break;
					}
					connectStartFinishedEvent(this, false, connectError);
				}
				else
				{
					connectStartFinishedEvent(this, true, ConnectErrors.noErr);
				}
			}
			// Raised after the connect handler and even when none is attached, so state listeners
			// always learn the outcome.
			TriggerConnectStateChanged(success);
		}

		[field: NonSerialized]
		public event ConnectStateChangedHandler connectStateChanged;

		[field: NonSerialized]
		public event FatalComErrorHandler fatalComError;

		/// <summary>
		/// Frees the slot first, so any completion callback still pending for the lost operation is
		/// ignored. Listeners then get the fatal error and a disconnected state.
		/// </summary>
		private void OnFatalComError()
		{
			activeCom = CommunicationType.NoCom;
			if (fatalComError != null)
			{
				fatalComError(this);
			}
			TriggerConnectStateChanged(false);
		}

		private void TriggerConnectStateChanged(bool connected)
		{
			if (connectStateChanged != null)
			{
				connectStateChanged(this, connected);
			}
		}

		/// <summary>
		/// Assigning replaces the whole invocation list, including handlers added through the
		/// connectStateChanged event.
		/// </summary>
		public ConnectStateChangedHandler ConnectStateChangedEvent
		{
			get
			{
				return connectStateChanged;
			}
			set
			{
				connectStateChanged = value;
			}
		}

		/// <summary>
		/// Assigning replaces all fatal error handlers, as with ConnectStateChangedEvent.
		/// </summary>
		public FatalComErrorHandler FatalComErrorEvent
		{
			get
			{
				return fatalComError;
			}
			set
			{
				fatalComError = value;
			}
		}

		/// <summary>
		/// Returns the firmware version text of the driver.
		/// </summary>
		/// <returns>The firmware version text of the driver, for example "PD-ALI V01.12.30.F0".</returns>
		public string GetWin2PDVersion()
		{
      if (!isInitialized)
      {
        return "";
      }
			// A static library call, so it works before any PDALI object has been created.
			return PDALI.GetWin2PDVersion();
		}

		/// <summary>
		/// Returns the name of the instance containing the communication parameters.
		/// </summary>
		/// <returns>The name of the instance containing the communication parameters, for example
		/// "&lt;hostname&gt;/Modem".</returns>
		public string GetCommunicationParametersInstanceName()
		{
      if (!isInitialized)
      {
        return "";
      }
			if (pdali == null)
				return "";

			// Read from the parameters the library holds for the current dontinitGateway mode.
			return pdali.GetCommunicationParameters(dontinitGateway).GetConnectionInstaceName();
		}

		/// <summary>
		/// Returns the firmware version text of the connected controller.
		/// </summary>
		/// <returns>The firmware version text of the connected controller, for example "V01.16.56.F0"</returns>
		public string GetActiveFWVersion()
		{
			// Unlike most members, skips the isInitialized check and returns "" until a PDALI
			// object exists.
			if (pdali != null)
				return pdali.GetFWVersion();
			else
				return "";
		}

    public string GetActiveControllerType()
    {
      // Same pattern as GetActiveFWVersion: it needs only a PDALI object, not Init.
      if (pdali != null)
        return pdali.GetControllerType();
      else
        return "";
    }

		/// <summary>
		/// Sets the internal client timeout for HTTP/RPC/TCP connections to a gateway. By default, when starting a communication,
		/// a 10000ms timeout is used.
		/// </summary>
		/// <param name="ms">The timeout in milliseconds</param>
		/// <returns>True if the timeout was set, false if not (e.g. could not find a communication object)</returns>
		public bool SetGatewayClientTimeout(int ms)
		{
      if (!isInitialized)
      {
        return false;
      }
			if (pdali == null)
				return false;

			// Affects only the current PDALI object. ConnectStart(ipAddress, name) overwrites it
			// from the settings on every call.
			pdali.GClientSetTimeout(ms);
			return true;
		}
		#endregion


		#region READ MESSAGELOGGER FUNCTIONS

		/// <summary>
		/// Initiate the transfer of the Messagelogger of the connectected controllter.
		/// </summary>
		/// <returns>True if the process has been successfully initiated, false otherwise.</returns>
		public bool ReadMessageLoggerStart()
		{
      if (!isInitialized)
      {
        return false;
      }
			// Gate shared by every operation: if another one is still in flight, the request is
			// refused without raising any event.
			if (activeCom != CommunicationType.NoCom)
			{
				return false;
			}
			activeCom = CommunicationType.ReadMessageLogger;

			// Needs an existing PDALI object. messageloggerFile, created alongside it, receives
			// the logger text.
			if (pdali.ReadMessageLoggerStart(messageloggerFile) != 0)
			{
				activeCom = CommunicationType.NoCom;
				// A start that fails frees the slot and reports failure at once with null text.
				TriggerReadMessageLoggerFinished(false, null);
				return false;
			}
			return true;
		}

		public ReadMessageLoggerHandler ReadMessageLoggerFinishedEvent
		{
			get
			{
				return readMessageLoggerFinishedEvent;
			}
			set
			{
				// Unlike the other handler properties, assigning adds the handler to those already
				// attached instead of replacing them.
				readMessageLoggerFinishedEvent += value;
			}
		}
				
		private void TriggerReadMessageLoggerFinished(bool success, string messagelogger)
		{
			if (readMessageLoggerFinishedEvent != null)
			{
				readMessageLoggerFinishedEvent(this, success, messagelogger);
			}
		}


		/// <summary>
		/// Callbacks that arrive while any other operation holds the slot fall through the switch
		/// unchanged.
		/// </summary>
		private void OnReadMessageLoggerFinishedPdAli(bool success)
		{
			switch(activeCom)
			{
				case (CommunicationType.ReadMessageLogger):
					activeCom = CommunicationType.NoCom;
					if (success)
						TriggerReadMessageLoggerFinished(true, messageloggerFile.ToString());
					else
						TriggerReadMessageLoggerFinished(false, null);
					break;
			}
		}
		#endregion


		#region TRANSFERFILETOPC

		public bool TransferFileToPCStart(string pathWithDevice)
		{
      if (!isInitialized)
      {
        return false;
      }
			// With no local path, the content reaches the caller only as the byte array in
			// TransferFileToPCFinishedEvent.
			return TransferFileToPCStart(pathWithDevice, null);
		}

		/// <summary>
		/// Initiate the transfer of a file from a PacDrive controller to the PC.
		/// </summary>
		/// <param name="pathWithDevice">Complete path to the file that should be to the PC (with device, for example "ide0:\Quickview\Axis1\log0\0000ID37.LOG").</param>
		/// <returns>True if the process has been successfully initiated, the file information transfer in conjunction with the file transfer
		/// itself caused a timeout or the file could not be opened</returns>
		public bool TransferFileToPCStart(string pathWithDevice, string localPath)
		{
      if (!isInitialized)
      {
        return false;
      }
			if (activeCom != CommunicationType.NoCom)
			{
				return false;
			}
			// Both paths are kept in fields because the actual download starts later, in
			// TransferFileToPCStartAfterReadFileInformation, once the file size has been looked
			// up.
			activeCom = CommunicationType.TransferFileToPC;
			transferFileToPCLocalPath = localPath;
			transferFileToPCPathWithDevice = pathWithDevice;

			// The firmware version decides how the file size is obtained for progress. For
			// example, "V01.16.56.F0" decodes to 1.16.56, which compares as newer than 0.16.40 and
			// takes the directory listing branch.
			string fwVersion = pdali.GetFWVersion();
			int major = 0;
			int minor = 0;
			int patch = 0;
			if (DecodePacDriveFirmwareVersion(fwVersion, ref major, ref minor, ref patch))
			{
				if (ComparePacDriveFirmwareVersion(major, minor, patch, 0, 16, 40) >= 0)
				{
					string filename = ""; //need to make it a bit complicated, because in <=12.88 the first dir was e.g. "a\b\c", not "\a\b\c"
					// Traced example: "ide0:\Logs\messages.log" gives infoFileName "messages.log"
					// and filename "ide0:\Logs\". The appended mask makes "ide0:\Logs\*". A bare
					// "a.log" first becomes "ide0:\a.log" and then "ide0:\*".
					filename = AddOrCheckIDE(pathWithDevice);
					int lastBackSlash = filename.LastIndexOf('\\');
					infoFileName = filename.Substring(lastBackSlash+1);
					filename = filename.Substring(0, lastBackSlash+1);
					filename += filename.EndsWith("\\") ? "*" : "\\*"; // get information of all files
					// The listing completes in the TransferFileToPC case of OnReadFileDirFinished.
					// That case picks the file's size from the listing and then starts the
					// download.
					if (pdali.ReadFileDirStart(filename) != 0)
					{
						activeCom = CommunicationType.NoCom;
						transferFileToPCLocalPath = null;
						pathWithDevice = null;
						TriggerTransferFileToPCFinished(false, Errors.TransferFileToPCCantGetFileInformation, null);
						infoFileName = "";
						return false;
					}
				}
				else if (ComparePacDriveFirmwareVersion(major, minor, patch, 0, 12, 89) >= 0)
				{
					// On firmware from 0.12.89 below 0.16.40, a single file-information request is
					// used. It completes in the TransferFileToPC case of OnReadFileInfoFinished.
					if (pdali.ReadFileInfoStart(pathWithDevice) != 0)
					{
						activeCom = CommunicationType.NoCom;
						transferFileToPCLocalPath = null;
						pathWithDevice = null;
						infoFileName = "";
						TriggerTransferFileToPCFinished(false, Errors.TransferFileToPCCantGetFileInformation, null);
						return false;
					}
				}
				else //fake progress, we do not know the size of the transferred file
				{
					// Older firmware gives no size, so a size of 1 is set and the download starts
					// immediately without a lookup.
					pdali.SetTransferFileToPCProgressFileSize(1);
					if (!TransferFileToPCStartAfterReadFileInformation())
					{
						return false;
					}
				}
			}
			else
			{
				// A version string that cannot be decoded ends the request with the same "cannot
				// get file information" error as a failed lookup.
				activeCom = CommunicationType.NoCom;
				transferFileToPCLocalPath = null;
				transferFileToPCPathWithDevice = null;
				TriggerTransferFileToPCFinished(false, Errors.TransferFileToPCCantGetFileInformation, null);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Second half of a download, reached directly for old firmware or from the
		/// file-information handlers. It does nothing if the slot no longer holds TransferFileToPC,
		/// for example after Disconnect or a fatal error freed it meanwhile.
		/// </summary>
		private bool TransferFileToPCStartAfterReadFileInformation()
		{
			if (activeCom != CommunicationType.TransferFileToPC)
				return false;

			// Clears content left from an earlier transfer, because the static buffer is reused.
			filetransferMemFile.Reset();
			if (pdali.TransferFileToPCStart(transferFileToPCPathWithDevice, filetransferMemFile) != 0)
			{
				activeCom = CommunicationType.NoCom;
				transferFileToPCLocalPath = null;
				transferFileToPCPathWithDevice = null;
				infoFileName = "";
				TriggerTransferFileToPCFinished(false, Errors.TransferFileToPCError, null);
				return false;
			}
			return true;
		}

		[field: NonSerialized]
		public event TransferFileToPCHandler TransferFileToPCFinishedEvent;

		[field: NonSerialized]
		public event TransferFileToPCProgressHandler TransferFileToPCProgressEvent;

		private void TriggerTransferFileToPCFinished(bool success, Errors error, byte[] filecontent)
		{
			if (TransferFileToPCFinishedEvent != null)
			{
				TransferFileToPCFinishedEvent(this, success, error, filecontent);
			}
		}		
		
		private void TriggerTransferFileToPCProgress(int perMille)
		{
			if (TransferFileToPCProgressEvent != null)
			{
				// Progress is always given in permille, so the total passed along is fixed at
				// 1000.
				TransferFileToPCProgressEvent(this, perMille, 1000);
			}
		}

		/// <summary>
		/// Completion of a download. Callbacks that arrive while any other operation holds the slot
		/// are ignored by the default case.
		/// </summary>
		private void OnTransferFileToPCFinished(bool success)
		{
			switch(activeCom)
			{
				case (CommunicationType.TransferFileToPC):
					activeCom = CommunicationType.NoCom;
					if (success)
					{
						// Copied out before anything else, so the event carries the content
						// whether or not a local file was requested.
						byte[] buffer = filetransferMemFile.ToByteArray();
						if (transferFileToPCLocalPath != null)
						{
							try
							{
								// FileMode.Create replaces any existing file at the local path.
								FileStream fs = new FileStream(transferFileToPCLocalPath, FileMode.Create, FileAccess.Write);
								fs.Write(buffer, 0, buffer.Length);
								fs.Close();
								TriggerTransferFileToPCFinished(true, Errors.NoErr, buffer);
							}
							catch (Exception)
							{
								// A disk write failure is still reported with the downloaded
								// bytes, so the caller can keep the content.
								TriggerTransferFileToPCFinished(false, Errors.TransferFileToPCCantWriteFileToDisk, buffer);
							}
						}
						else TriggerTransferFileToPCFinished(true, Errors.NoErr, buffer);
					}
					else
					{
						TriggerTransferFileToPCFinished(false, Errors.TransferFileToPCError, null);
					}
					// The local path is cleared on every outcome. The controller path field is
					// left as it is.
					transferFileToPCLocalPath = null;
					break;
				default:
					break;
			}
		}
		private void OnTransferFileToPCProgress(int perMille)
		{
			// Progress from the library is forwarded only while a download owns the slot.
			if (activeCom != CommunicationType.TransferFileToPC)
				return;
			TriggerTransferFileToPCProgress(perMille);
		}
		#endregion
		

		#region TRANSFERFILEDONE
		/// <summary>
		/// Initiate the execution of a command.
		/// </summary>
		/// <param name="filename">Name of the file (without device information, for example "default.prg")
		/// containing the command that should be executed</param>
		/// <returns>True if the process has been successfully initiated, false otherwise.</returns>
		public bool TransferFileDoneStart(string filename)
		{
      if (!isInitialized)
      {
        return false;
      }
			if (activeCom != CommunicationType.NoCom)
			{
				return false;
			}
			activeCom = CommunicationType.TransferFileDone;

			// The command request is only sent to firmware 0.12.0 or newer. Any other outcome ends
			// with a TransferFileDone failure event.
			string fwVersion = pdali.GetFWVersion();
			int major = 0;
			int minor = 0;
			int patch = 0;
			if (DecodePacDriveFirmwareVersion(fwVersion, ref major, ref minor, ref patch))
			{
        // Firmware below 0.12.0 gets a failure event, and activeCom is reset on this path.
        if (ComparePacDriveFirmwareVersion(major, minor, patch, 0, 12, 0) >= 0)
        {
          // A nonzero return means the request was not sent. Otherwise the result arrives through
          // OnTransferFileDoneFinished.
          if (pdali.TransferFileDoneStart(filename) != 0)
          {
            activeCom = CommunicationType.NoCom;
            TriggerTransferFileDoneFinished(false, Errors.TransferFileDone);
            return false;
          }
          return true;
        }
        activeCom = CommunicationType.NoCom;
        TriggerTransferFileDoneFinished(false, Errors.TransferFileDone);
        return false;
      }
      activeCom = CommunicationType.NoCom;
      TriggerTransferFileDoneFinished(false, Errors.TransferFileDone);
      return false;
		}

		[field: NonSerialized]
		public event TransferFileDoneHandler TransferFileDoneFinishedEvent;

		private void TriggerTransferFileDoneFinished(bool success, Errors error)
		{
			if (TransferFileDoneFinishedEvent != null)
			{
				TransferFileDoneFinishedEvent(this, success, error);
			}
		}		

		/// <summary>
		/// One library callback serves two operations. A direct TransferFileDoneStart reports
		/// through its own event. The follow-up command started by DefaultPrgSpecials arrives while
		/// the slot still holds TransferFileToController, and that case finishes the upload
		/// instead.
		/// </summary>
		private void OnTransferFileDoneFinished(bool success)
		{
			switch(activeCom)
			{
				case (CommunicationType.TransferFileDone):
					if (success)
					{
						activeCom = CommunicationType.NoCom;
						TriggerTransferFileDoneFinished(true, Errors.NoErr);
					}
					else
					{
						activeCom = CommunicationType.NoCom;
						TriggerTransferFileDoneFinished(false, Errors.TransferFileDone);
					}
					break;
				// Reached only after DefaultPrgSpecials started the follow-up command. A failed
				// command is reported through the controller event with the TransferFileDone
				// error.
				case (CommunicationType.TransferFileToController):
					if (success)
					{
						activeCom = CommunicationType.NoCom;
						TriggerTransferFileToControllerFinished(true, Errors.NoErr);
					}
					else
					{
						activeCom = CommunicationType.NoCom;
						TriggerTransferFileToControllerFinished(false, Errors.TransferFileDone);
					}
					break;
        // A command completion during a download is ignored and does not touch the slot.
        case (CommunicationType.TransferFileToPC):
          break;
			}
		}
		#endregion


		#region TRANSFERFILETOCONTROLLER

		/// <summary>
		/// Initiate the transfer of a file from the PC to a PacDrive controller.
		/// </summary>
		/// <param name="localPath">Local path to file that should be transferred (for example @"C:\Programme\LDevViewControllerLink\Axis1.LOG").</param>
		/// <param name="pathWithDevice">Destination path on the PacDrive controller with device (for example "ide0:\Quickview\Axis1\log0\0000ID37.LOG").</param>
		/// <returns>True if the process has been successfully initiated, false if the file does not exist locally or the process could not be initiated.</returns>
		public bool TransferFileToControllerStart(string localPath, string pathWithDevice)
		{
      if (!isInitialized)
      {
        return false;
      }
			if (activeCom != CommunicationType.NoCom)
			{
				return false;
			}
			// The slot is claimed before anything else, so the byte-array overload's temporary
			// file is only written when this succeeds or is refused here.
			activeCom = CommunicationType.TransferFileToController;

			// The shared buffer is cleared here too, although this direction reads from localPath.
			filetransferMemFile.Reset();
			// Kept for DefaultPrgSpecials, which checks the destination file name once the upload
			// finishes.
			transferfileDoneFilename = pathWithDevice;

			// A nonzero return means the upload never started. The slot is freed and failure is
			// reported immediately.
			if (pdali.TransferFileToControllerStart(localPath, pathWithDevice) != 0)
			{
				activeCom = CommunicationType.NoCom;
				TriggerTransferFileToControllerFinished(false, Errors.TransferFileToControllerError);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Initiate the transfer of a file to a PacDrive controller. This is a convenience overload that first dumps the file
		/// content into a temporary file on the PC, then calls TransferFileToControllerStart(localPath, pathWithDevice).
		/// </summary>
		/// <param name="filecontent">File content that should be written</param>
		/// <param name="pathWithDevice">Destination path on the PacDrive controller with device (for example "ide0:\Quickview\Axis1\log0\0000ID37.LOG").</param>
		public bool TransferFileToControllerStart(byte[] filecontent, string pathWithDevice)
		{
      if (!isInitialized)
      {
        return false;
      }
			string tempname = "";
			DateTime now = DateTime.Now;
			// The temporary name is built from the year, month, day, hour, minute and millisecond
			// of local time, joined with hyphens and ending in ".tmp".
			tempname = "FileTransfere-"+now.Year+"-"+now.Month+"-"+now.Day+"-"+now.Hour+"-"+now.Minute+"-"+now.Millisecond+".tmp";
			// Stored in a field so OnTransferFileToControllerFinished can delete the file once the
			// upload ends.
			transferFileToContentLocalPath = EvberenPreferences.EvberenUserApplicationDataPath + tempname;
			try
			{
				FileStream fs = new FileStream(transferFileToContentLocalPath, FileMode.Create);
				fs.Write(filecontent, 0, filecontent.Length);
				fs.Close();
			}
			catch (Exception e)
			{
				// If the content cannot be written, the error is logged and false is returned
				// without raising any transfer event.
				ErrorLog.WriteError(e, "Can't create temporary file. (" + transferFileToContentLocalPath + ")");
				return false;
			}
			// The upload then proceeds exactly as for a caller-supplied local file.
			return TransferFileToControllerStart(transferFileToContentLocalPath, pathWithDevice);			
		}

		[field: NonSerialized]
		public event TransferFileToControllerHandler TransferFileToControllerFinishedEvent;

		[field: NonSerialized]
		public event TransferFileToControllerProgressHandler TransferFileToControllerProgressEvent;			
		
		private void TriggerTransferFileToControllerProgress(int perMille)
		{
			if (TransferFileToControllerProgressEvent != null)
			{
				// Progress values are permille, so the total passed along is 1000.
				TransferFileToControllerProgressEvent(this, perMille, 1000);
			}
		}

		private void TriggerTransferFileToControllerFinished(bool success, Errors error)
		{
			if (TransferFileToControllerFinishedEvent != null)
			{
				TransferFileToControllerFinishedEvent(this, success, error);
			}
		}

		/// <summary>
		/// Completion of an upload. Callbacks that arrive while any other operation holds the slot
		/// are ignored.
		/// </summary>
		private void OnTransferFileToControllerFinished(bool success)
		{
			switch (activeCom)
			{
				case CommunicationType.TransferFileToController:
					if (success)
					{
						// DefaultPrgSpecials returns true when the upload is complete as it
						// stands. It returns false when it has started the follow-up command, or
						// when starting that command failed and it already reported the failure.
						// In both false cases the slot and event are left to that path.
						if (DefaultPrgSpecials())
						{
							activeCom = CommunicationType.NoCom;
							TriggerTransferFileToControllerFinished(true, Errors.NoErr);
						}
					}
					else
					{
						activeCom = CommunicationType.NoCom;
						TriggerTransferFileToControllerFinished(false, Errors.TransferFileToControllerError);
					}

					// Tempfile löschen
					if (transferFileToContentLocalPath != null)
					{
						// The temporary file is deleted whatever happened. A failed delete only
						// logs the IOException, and the field is cleared afterwards.
						try
						{
							File.Delete(transferFileToContentLocalPath);
						}
						catch (IOException ioe)
						{
							ErrorLog.WriteError(ioe, "Can't delete temporary file (" + transferFileToContentLocalPath + ")");
						}
						transferFileToContentLocalPath = null;
					}
					break;
			}
		}
		/// <summary>
		/// Decides whether the uploaded file needs a follow-up command. For example,
		/// "ide0:\default.prg" gives "DEFAULT.PRG", which matches. On firmware 0.12.0 or newer,
		/// TransferFileDoneStart is sent with that upper-cased name, and the final event comes from
		/// OnTransferFileDoneFinished.
		/// </summary>
		private bool DefaultPrgSpecials()
		{
			//file default.prg, boot.sdb or download.sdb trigger an execution of the new file
			string filename  =Path.GetFileName(transferfileDoneFilename).ToUpper();
			// Any other file name finishes the upload immediately.
			if (filename != "DEFAULT.PRG" && filename != "BOOT.SDB" && filename != "DOWNLOAD.SDB")
			{
				return true;
			}
			
			string fwVersion = pdali.GetFWVersion();
			int major = 0;
			int minor = 0;
			int patch = 0;
			if (DecodePacDriveFirmwareVersion(fwVersion, ref major, ref minor, ref patch))
			{
				if (ComparePacDriveFirmwareVersion(major, minor, patch, 0, 12, 0) >= 0)
				{
					// A failed start frees the slot and reports a TransferFileDone failure through
					// the controller event.
					if (pdali.TransferFileDoneStart(filename) != 0)
					{
						activeCom = CommunicationType.NoCom;
						TriggerTransferFileToControllerFinished(false, Errors.TransferFileDone);
						return false;
					}
					// The command is running, so the caller must not finish yet. The slot stays at
					// TransferFileToController until OnTransferFileDoneFinished.
					return false;
				}
			}
			// Older or undecodable firmware gets no follow-up command, and the upload counts as
			// complete.
			return true;
		}

		private void OnTransferFileToControllerProgress(int perMille)
		{
			// Progress is forwarded only while an upload owns the slot.
			if (activeCom != CommunicationType.TransferFileToController)
				return;
			TriggerTransferFileToControllerProgress(perMille);
		}
		#endregion


		#region READ SERCOS CONFIG INFO FUNCTIONS
		/// <summary>
		/// Initiate the transfer of the SERCOS Config Info.
		/// </summary>
		/// <returns>True if the process has been successfully initiated, false otherwise.</returns>
		public bool ReadSercosConfigInfoStart()
		{
      if (!isInitialized)
      {
        return false;
      }
			if (activeCom != CommunicationType.NoCom)
			{
				return false;
			}
			// Only firmware 0.16.40 or newer is asked. Older firmware gets success with null text,
			// and a version that cannot be decoded gets a ReadSCI failure.
			activeCom = CommunicationType.ReadSercosConfigInfo;

			string fwVersion = pdali.GetFWVersion();
			int major = 0;
			int minor = 0;
			int patch = 0;
			if (DecodePacDriveFirmwareVersion(fwVersion, ref major, ref minor, ref patch))
			{
				if (ComparePacDriveFirmwareVersion(major, minor, patch, 0, 16, 40) >= 0)
				{
					// sercosConfigInfoFile, created in InitForCommunication, receives the text.
					// The result arrives through OnReadSercosConfigInfoFinished.
					if (pdali.ReadSercosConfigInfoStart(sercosConfigInfoFile) != 0)
					{
						activeCom = CommunicationType.NoCom;
						TriggerReadSercosConfigInfoFinished(false, Errors.CouldntStartCommunication, null);
						return false;
					}
				}
				else
				{
					// Older firmware is reported as a successful read with null content, although
					// the method itself returns false.
					activeCom = CommunicationType.NoCom;
					TriggerReadSercosConfigInfoFinished(true, Errors.NoErr, null);
					return false;
				}
			}
			else
			{
				activeCom = CommunicationType.NoCom;
				TriggerReadSercosConfigInfoFinished(false, Errors.ReadSCI, null);
				return false;
			}
			return true;
		}

		[field: NonSerialized]
		public event ReadSercosConfigInfoHandler ReadSercosConfigInfoFinishedEvent;

		private void TriggerReadSercosConfigInfoFinished(bool success, Errors error, string sercosinfo)
		{
			if (ReadSercosConfigInfoFinishedEvent != null)
			{
				ReadSercosConfigInfoFinishedEvent(this, success, error, sercosinfo);
			}
		}

		/// <summary>
		/// On failure the event still carries whatever text the buffer holds, together with the
		/// ReadSCI error.
		/// </summary>
		private void OnReadSercosConfigInfoFinished(bool success)
		{
			switch(activeCom)
			{
				case (CommunicationType.ReadSercosConfigInfo): 
					if (success)
					{
						activeCom = CommunicationType.NoCom;
						TriggerReadSercosConfigInfoFinished(true, Errors.NoErr, sercosConfigInfoFile.ToString());
					}
					else
					{
						activeCom = CommunicationType.NoCom;
						TriggerReadSercosConfigInfoFinished(false, Errors.ReadSCI, sercosConfigInfoFile.ToString());
					}
					break;
			}
		}
		#endregion
		#region READ PARAMETER FUNCTIONS

		[CLSCompliantAttribute(false)]
		public IPacDriveParameter CreatePacDriveParameter(uint logicalAddress, uint size)
		{
      if (!isInitialized)
      {
        return null;
      }
			// The returned object is the one ReadParameterStart later fills in place.
			return new PacDriveParameter(logicalAddress, size);
		}

		/// <summary>
		/// Initiate the reading of a parameter by logical address of the connectected controllter.
		/// </summary>
		/// <returns>True if the process has been successfully initiated, false otherwise.</returns>
		[CLSCompliantAttribute(false)]
		public bool ReadParameterStart(IPacDriveParameter parameter)
		{
      if (!isInitialized)
      {
        return false;
      }
			if (activeCom != CommunicationType.NoCom)
			{
				return false;
			}
			activeCom = CommunicationType.ReadParameter;
			// The caller's object is kept so the completion handler can write the result into it.
			pacdriveparameter = parameter;

			// The library gets its own parameter object built from the caller's address and size.
			pacdriveparamintern = new PDParameter(parameter.LogicalAddress, parameter.Size);
			if (pdali.ReadParameterStart(pacdriveparamintern) != 0)
			{
				activeCom = CommunicationType.NoCom;
				pacdriveparameter = null;
				// pacdriveparameter is cleared first, so this failure event carries null rather
				// than the caller's object.
				TriggerReadParameterFinished(false, Errors.ReadParameterError, pacdriveparameter);
				pacdriveparamintern = null;
				return false;
			}
			return true;
		}

		[field: NonSerialized]
		[CLSCompliantAttribute(false)]
		public event ReadParameterHandler ReadParameterFinishedEvent;

		private void TriggerReadParameterFinished(bool success, Errors error, IPacDriveParameter parameter)
		{
			if (ReadParameterFinishedEvent != null)
			{
				ReadParameterFinishedEvent(this, success, error, parameter);
			}
		}

		/// <summary>
		/// Copies validity, timestamp, size, address and string value from the library object into
		/// the caller's object. The slot is freed before the event is raised, so a handler can
		/// start the next read.
		/// </summary>
		private void OnReadParameterFinished(bool success, PDParameter aliparameter)
		{
			if (activeCom != CommunicationType.ReadParameter)
				return;

			pacdriveparameter.Valid = aliparameter.IsDataValid();
			pacdriveparameter.Timestamp = aliparameter.GetTimestamp();
			pacdriveparameter.Size = aliparameter.Size;
			pacdriveparameter.LogicalAddress = aliparameter.LogicalAddress;
			pacdriveparameter.ParameterValue = aliparameter.GetAsSTRING();
			activeCom = CommunicationType.NoCom;

			// An unreadable value is reported with success false but error NoErr. Its
			// ParameterValue is overwritten with "not readable".
			if (!pacdriveparameter.IsDataValid())
			{
				pacdriveparameter.ParameterValue = "not readable";
				TriggerReadParameterFinished(false, Errors.NoErr, pacdriveparameter);
			}
			else
			{
				TriggerReadParameterFinished(true, Errors.NoErr, pacdriveparameter);
			}

			// References are dropped so the next read starts clean. The caller still holds its own
			// object.
			aliparameter = null;
			pacdriveparameter = null;
			pacdriveparamintern = null;
		}
		#endregion

		#region READ PARAMETER LIST FUNCTIONS
		[CLSCompliantAttribute(false)]
		public IPacDriveParameterList CreatePacDriveParameterList()
		{
      if (!isInitialized)
      {
        return null;
      }
			return new PacDriveParameterList();
		}

    [CLSCompliantAttribute(false)]
    protected const uint MAX_PARAMETER_LIST_REQUEST_SIZE = 4096;

		/// <summary>
		/// Initiate the reading of a parameter by logical address of the connectected controller.
		/// </summary>
		/// <returns>True if the process has been successfully initiated, false otherwise.</returns>
		[CLSCompliantAttribute(false)]
		public bool ReadParameterListStart(IPacDriveParameterList parameterList)
		{
      if (!isInitialized)
      {
        return false;
      }
			if (activeCom != CommunicationType.NoCom)
			{
				return false;
			}
			activeCom = CommunicationType.ReadParameterList;
			pacdriveparameterList = parameterList;
			pacdriveparamListintern = new PDParameterList();
			
			uint size = 0;
			// The internal list is built in caller order, so results can later be matched back by
			// position.
			for (int i=0; i<parameterList.Count; i++)
			{
				IPacDriveParameter param = parameterList[i];
				pacdriveparamListintern.AppendParameter(param.LogicalAddress, param.Size);
				size += param.Size;
				// The running total is checked after each entry. For example, two parameters of
				// 2048 each reach 4096 on the second entry, and the request is rejected with
				// ReadParameterListSizeError before anything is sent.
				if (size >= MAX_PARAMETER_LIST_REQUEST_SIZE)
				{
					activeCom = CommunicationType.NoCom;
					pacdriveparameterList = null;
					TriggerReadParameterListFinished(false, Errors.ReadParameterListSizeError, pacdriveparameterList);
					pacdriveparamListintern = null;
					return false;
				}
			}

			// On a failed start, pacdriveparameterList is cleared first, so the failure event
			// carries null.
			if (pdali.ReadParameterListStart(pacdriveparamListintern) != 0)
			{
				activeCom = CommunicationType.NoCom;
				pacdriveparameterList = null;
				TriggerReadParameterListFinished(false, Errors.ReadParameterError, pacdriveparameterList);
				pacdriveparamListintern = null;
				return false;
			}
			return true;
		}

		[field: NonSerialized]
		[CLSCompliantAttribute(false)]
		public event ReadParameterListHandler ReadParameterListFinishedEvent;

		private void TriggerReadParameterListFinished(bool success, Errors error, IPacDriveParameterList parameterlist)
		{
			if (ReadParameterListFinishedEvent != null)
			{
				ReadParameterListFinishedEvent(this, success, error, parameterlist);
			}
		}

		/// <summary>
		/// Writes results back into the caller's list by position.
		/// </summary>
		private void OnReadParameterListFinished(bool success)
		{
			if (activeCom != CommunicationType.ReadParameterList)
				return;

			PDParameterList aliparameterlist = pacdriveparamListintern;

			uint aliiterator = 0;
			int pdailiterator = 0;
			// Walks both lists in step and stops at the end of the shorter one. Entries beyond
			// that keep their previous contents.
			while ((aliiterator < aliparameterlist.GetCount()) && (pdailiterator < pacdriveparameterList.Count))
			{
				uint size = aliparameterlist.GetSize(aliiterator);
				byte[] databuffer = new byte[size];
				// GetData fills the buffer through a reference to its first byte, with the buffer
				// length as the limit.
				aliparameterlist.GetData(aliiterator, ref databuffer[0], (int)size);
				aliparameterlist.GetAsSTRING(aliiterator);

				pacdriveparameterList[pdailiterator].Valid = aliparameterlist.IsDataValid(aliiterator);
				pacdriveparameterList[pdailiterator].Timestamp = aliparameterlist.GetTimestamp(aliiterator);
				pacdriveparameterList[pdailiterator].Size = size;
				pacdriveparameterList[pdailiterator].LogicalAddress = aliparameterlist.GetLogicalAddress(aliiterator);
				// Valid entries receive the raw bytes. Invalid ones get the text "not readable"
				// instead.
				if (aliparameterlist.IsDataValid(aliiterator))
					pacdriveparameterList[pdailiterator].Data = databuffer;
				else 
					pacdriveparameterList[pdailiterator].ParameterValue = "not readable";


				++aliiterator;
				++pdailiterator;
			}

			activeCom = CommunicationType.NoCom;
			TriggerReadParameterListFinished(true, Errors.NoErr, pacdriveparameterList);
		}
		#endregion

		#region READ FILE INFO

		/// <summary>
		/// Makes sure a controller path has a device. For example, "Logs\a.log" becomes
		/// "ide0:\Logs\a.log". "IDE0:\Logs" becomes "ide0:\Logs", because only the device part
		/// before ":\" is lower-cased.
		/// </summary>
		private string AddOrCheckIDE(string path)
		{
			int index = path.IndexOf(":\\");
			if (index == -1) // Kein Laufwerk angegeben, default nehmen
				return IDEDEFAULTDEVICE+path;
			else
			{
				path = path.Substring(0, index).ToLower() + ":\\" + path.Substring(index+2); // Laufwerksbuchstaben auf lower
				return path;
			}
		}

		/// <summary>
		/// Initiate the reading of file information of a file on a PacDrive controller.
		/// </summary>
		/// <param name="pathWithDevice">Complete path to the file on the PacDrive controller (with device, for example "ide0:\Logs\messages.log").</param>
		/// <returns>True if the process has been successfully initiated, false otherwise.</returns>
		public bool ReadFileInfoStart(string pathWithDevice)
		{
      if (!isInitialized)
      {
        return false;
      }
			if (activeCom != CommunicationType.NoCom)
			{
				return false;
			}
			// The firmware decides the method. Version 0.16.40 or newer lists the parent
			// directory, 0.12.89 or newer asks for the single file, and anything older gets an
			// empty placeholder.
			activeCom = CommunicationType.ReadFileInfo;

			string fwVersion = pdali.GetFWVersion();
			int major = 0;
			int minor = 0;
			int patch = 0;
			if (DecodePacDriveFirmwareVersion(fwVersion, ref major, ref minor, ref patch))
			{
				if (ComparePacDriveFirmwareVersion(major, minor, patch, 0, 16, 40) >= 0)
				{
					string filename = "";
					// Example: "ide0:\Logs\messages.log" sets infoFileName to "messages.log" and
					// requests "ide0:\Logs\*". OnReadFileDirFinished then looks for that name.
					filename = AddOrCheckIDE(pathWithDevice);
					int lastBackSlash = filename.LastIndexOf('\\');
					infoFileName = filename.Substring(lastBackSlash+1);
					filename = filename.Substring(0, lastBackSlash+1);
					filename += filename.EndsWith("\\") ? "*" : "\\*"; // get information of all files
					if (pdali.ReadFileDirStart(filename) != 0)
					{
						activeCom = CommunicationType.NoCom;
						TriggerReadFileInfoFinished(false, Errors.CouldntStartCommunication, null);
						infoFileName = "";
						return false;
					}
				}
				else if (ComparePacDriveFirmwareVersion(major, minor, patch, 0, 12, 89) >= 0)
				{
					// The answer arrives through the ReadFileInfo case of OnReadFileInfoFinished.
					if (pdali.ReadFileInfoStart(pathWithDevice) != 0)
					{
						activeCom = CommunicationType.NoCom;
						TriggerReadFileInfoFinished(false, Errors.CouldntStartCommunication, null);
						infoFileName = "";
						return false;
					}
				}
				else //fake file information
				{
					// A default FileInformation is reported with success false and error NoErr,
					// and the slot is freed. The method still returns true.
					IFileInformation fileinfo = (IFileInformation)new FileInformation();
					activeCom = CommunicationType.NoCom;
					TriggerReadFileInfoFinished(false, Errors.NoErr, fileinfo);
					infoFileName = "";
				}
			}
			else
			{
				activeCom = CommunicationType.NoCom;
				infoFileName = "";
				TriggerReadFileInfoFinished(false, Errors.CouldntStartCommunication, null);
				return false;
			}
			return true;
		}

		[CLSCompliantAttribute(false)] 
		[field: NonSerialized]
		public event ReadFileInfoHandler ReadFileInfoFinishedEvent;

		private void TriggerReadFileInfoFinished(bool success, Errors error, IFileInformation fileInfo)
		{
			if (ReadFileInfoFinishedEvent != null)
			{
				ReadFileInfoFinishedEvent(this, success, error, fileInfo);
			}
		}

		/// <summary>
		/// One library callback serves three operations. A plain file-info read, each existence
		/// check of MakeDirectory, and the size lookup before a download on firmware 0.12.89 or
		/// newer are told apart by activeCom.
		/// </summary>
		private void OnReadFileInfoFinished(bool success)
		{
			switch(activeCom)
			{
				case (CommunicationType.ReadFileInfo):                 
					IFileInformation fileinfo = (IFileInformation)new FileInformation();

					// The result is always fetched and copied. It is discarded below if the
					// request failed.
					PDFileInformation pdfileInfo = pdali.GetFileInfoResult();
					fileinfo.FileName = pdfileInfo.GetFileName();
					fileinfo.FileNameWithDeviceAndDir = pdfileInfo.GetFileNameWithDeviceAndDir();
					fileinfo.Size = pdfileInfo.GetSize();
					fileinfo.TimeCreation = pdfileInfo.GetChangeTime();
					fileinfo.TimeLastAccess = pdfileInfo.GetAccessTime();
					fileinfo.TimeLastModitification = pdfileInfo.GetModifyTime();
					if (pdfileInfo.GetFileExists()) // existing -> get type of file, otherwise all values to defaults
					{
						if (pdfileInfo.GetIsDirectory())
						{
							fileinfo.Flags = FileInformationFlags.FILE_DIRECTORY;
							fileinfo.FileAttributes = FileInformationAttributes.FILE_ATTRIBUTE_DIRECTORY;
						}
						else
						{
							fileinfo.Flags = FileInformationFlags.FILE_FILE;
							fileinfo.FileAttributes = FileInformationAttributes.FILE_ATTRIBUTE_NONE;
						}
					}
					else
					{
						// For a missing file, type, attributes, size and times are all reset to
						// zero or none, whatever the library returned.
						fileinfo.Flags = FileInformationFlags.FILE_NONE;
						fileinfo.FileAttributes = FileInformationAttributes.FILE_ATTRIBUTE_NONE;
						fileinfo.Size = 0;
						fileinfo.TimeCreation = 0;
						fileinfo.TimeLastAccess = 0;
						fileinfo.TimeLastModitification = 0;
					}

					// The slot is freed before the event, so a handler may start another
					// operation.
					activeCom = CommunicationType.NoCom;
					if (success)
					{
						TriggerReadFileInfoFinished(true, Errors.NoErr, fileinfo);
					}
					else
					{
						TriggerReadFileInfoFinished(false, Errors.ReadFileInfoError, null);
					}
					break;
					
				// An existence check of the partial path at currentSplittedIndex.
				case (CommunicationType.MakeDirectory):
					if (success)
					{
						PDFileInformation pdfileInfoMakeDir = pdali.GetFileInfoResult();
						string deviceAndDir = pdfileInfoMakeDir.GetFileNameWithDeviceAndDir();
						// Missing: create this level. The true argument makes
						// MakeDirectoryStartSplitted issue a create request.
						if (!pdfileInfoMakeDir.GetFileExists())
						{
							MakeDirectoryStartSplitted(true);
						}
						else if (pdfileInfoMakeDir.GetFileExists() && pdfileInfoMakeDir.GetIsDirectory())
						{
							// Already a directory: move to the next level and check it.
							++currentSplittedIndex;
							MakeDirectoryStartSplitted(false);
						}
						else
						{
							// The path exists as a plain file, so the tree cannot be built and
							// creation fails with Errors.MakeDirectory.
							activeCom = CommunicationType.NoCom;
							splittedDir = null;
							currentSplittedIndex = 0;
							TriggerMakeDirectoryFinished(false, Errors.MakeDirectory);
						}
					}
					else
					{
						activeCom = CommunicationType.NoCom;
						splittedDir = null;
						currentSplittedIndex = 0;
						TriggerMakeDirectoryFinished(false, Errors.MakeDirectoryCantGetInformation);
					}
					break;

				case (CommunicationType.TransferFileToPC):
					if (success)
					{
						PDFileInformation pdfileInfoTrans2PC = pdali.GetFileInfoResult();
						// Feeds the size to the library's progress calculation before the download
						// starts.
						pdali.SetTransferFileToPCProgressFileSize(pdfileInfoTrans2PC.GetSize());
						// If the second half cannot start, it has already reported the failure, so
						// nothing more happens here.
						if (!TransferFileToPCStartAfterReadFileInformation())
							return;
					}
					else
					{
						// A failed lookup aborts the download before any bytes are requested.
						activeCom = CommunicationType.NoCom;
						transferFileToPCLocalPath = null;
						transferFileToPCPathWithDevice = null;
						TriggerTransferFileToPCFinished(false, Errors.TransferFileToPCCantGetFileInformation, null);
					}
					break;

				// Directory listings never finish through this callback, so it is ignored here.
				case (CommunicationType.ReadDirectoryInfo):
					break;
			}
		}		
		
		/// <summary>
		/// Turns a file mask into an anchored regular expression. For "*.log", lastPoint is 1, and
		/// the result is "^[^\.]*(\.)log$". For "*" with no dot, lastPoint is -1, and the result is
		/// "^(.*)$".
		/// </summary>
		private string GetRealMask(string mask)
		{
			int lastPoint = mask.LastIndexOf('.');
			string s = "";
			int pos = 0;
			foreach(char c in mask)
			{
				switch(c)
				{
					// A star before the last dot cannot cross a dot. A star at or after it matches
					// anything, including further dots.
					case '*':
						if (pos < lastPoint)
						{
							s += "[^\\.]*";
						}
						else
						{
							s += "(.*)";
						}
						break;
					case '.':
						// A dot must match literally, so it is escaped.
						s += "(\\.)";
						break;
					case '?':
						// A question mark matches at most one character, and that character cannot
						// be a dot.
						s += "[^\\.]?";
						break;
					default:
						// Any other character is copied unchanged, so regex metacharacters in the
						// mask keep their regex meaning.
						s += c;
						break;
				}
				++pos;
			}
			s = "^" + s + "$";
			return s;
		}

		/// <summary>
		/// Initiate the transfer of file information of a directory on a PacDrive controller.
		/// </summary>
		/// <param name="pathWithDevice">Complete path to the directory on the PacDrive controller (with device, for example "ide0:\Logs").</param>
		/// <param name="mask">File name mask for filtering the files to return, wildcards (* and ?) are allowed.</param>
		/// <returns>True if the process has been successfully initiated, false otherwise.</returns>
		public bool ReadDirectoryInfoStart(string pathWithDevice, string mask)
		{
      if (!isInitialized)
      {
        return false;
      }
			if (activeCom != CommunicationType.NoCom)
			{
				return false;
			}
			// Like the other starts, the slot is claimed before the version check. Each failing
			// path below frees it again and clears the regex.
			activeCom = CommunicationType.ReadDirectoryInfo;
			// Matching ignores case, so "*.LOG" also matches "messages.log".
			readDirectoryRegex = new Regex(GetRealMask(mask), RegexOptions.Singleline | RegexOptions.IgnoreCase);
			string str = "";

			string fwVersion = pdali.GetFWVersion();
			int major = 0;
			int minor = 0;
			int patch = 0;
			if (DecodePacDriveFirmwareVersion(fwVersion, ref major, ref minor, ref patch))
			{
				if (ComparePacDriveFirmwareVersion(major, minor, patch, 0, 16, 40) >= 0)
				{
					// Firmware 0.16.40 or newer: the full listing with attributes arrives in
					// OnReadFileDirFinished.
					str = AddOrCheckIDE(pathWithDevice);
					// Example: "ide0:\Logs" becomes "ide0:\Logs\*". A path ending in a backslash
					// just gets "*".
					str += str.EndsWith("\\") ? "*" : "\\*"; // get information of all files
					if (pdali.ReadFileDirStart(str) != 0)
					{
						activeCom = CommunicationType.NoCom;
						readDirectoryRegex = null;
						TriggerReadDirectoryInfoFinished(false, Errors.CouldntStartCommunication, null);
						return false;
					}
				}
				else if (ComparePacDriveFirmwareVersion(major, minor, patch, 0, 12, 89) >= 0)
				{
					// Firmware from 0.12.89: GetDirStart returns bare names only. The device part
					// is remembered so OnGetDirFinished can rebuild full paths.
					getDirDevice = GetDevice(pathWithDevice); 
					str = AddOrCheckIDE(pathWithDevice);
					str += str.EndsWith("\\") ? "*.*" : "\\*.*"; // get directory listing of all files
					if (pdali.GetDirStart(str) != 0)
					{
						activeCom = CommunicationType.NoCom;
						readDirectoryRegex = null;
						TriggerReadDirectoryInfoFinished(false, Errors.CouldntStartCommunication, null);
						return false;
					}
				}
				else 
				{
					// Firmware below 0.12.89 uses the listing with file information, which
					// completes in OnGetDirWithFileInformationFinished.
					getDirDevice = GetDevice(pathWithDevice); 
					str = AddOrCheckIDE(pathWithDevice);
					str += str.EndsWith("\\") ? "*.*" : "\\*.*"; // get directory listing of all files
					if (pdali.GetDirWithFileInformationStart(str) != 0)
					{
						activeCom = CommunicationType.NoCom;
						readDirectoryRegex = null;
						TriggerReadDirectoryInfoFinished(false, Errors.CouldntStartCommunication, null);
						return false;
					}
				}
			}
			else
			{
				// A version that cannot be decoded fails before anything is sent.
				activeCom = CommunicationType.NoCom;
				readDirectoryRegex = null;
				TriggerReadDirectoryInfoFinished(false, Errors.CouldntStartCommunication, null);
				return false;
			}
			return true;
		}

		[CLSCompliantAttribute(false)] 
		[field: NonSerialized]
		public event ReadDirectoryInfoHandler ReadDirectoryInfoFinishedEvent;

		private void TriggerReadDirectoryInfoFinished(bool success, Errors error, IDirectoryInformation directoryInfo)
		{
			if (ReadDirectoryInfoFinishedEvent != null)
			{
				ReadDirectoryInfoFinishedEvent(this, success, error, directoryInfo);
			}
		}

		/// <summary>
		/// Builds the result from the listing with file information. Only names matching the mask
		/// are kept.
		/// </summary>
		private void OnGetDirWithFileInformationFinished(bool success)
		{
			if (activeCom != CommunicationType.ReadDirectoryInfo)
				return;

			PDFileInformationList pdfileinfos = pdali.GetDirWithFileInformationResult();
			DirectoryInformation dirInfo = new DirectoryInformation();
			int count = pdfileinfos.GetCount();
			for (int i=0; i<count; i++)
			{
				PDFileInformation info = pdfileinfos.GetAt(i);
				string filename = info.GetFileName();
				if (CheckMatchMask(filename, readDirectoryRegex))
				{
					IFileInformation fileinfo = (IFileInformation)new FileInformation();
					fileinfo.FileName = filename;
					fileinfo.FileNameWithDeviceAndDir = info.GetFileNameWithDeviceAndDir();
					fileinfo.Size = info.GetSize();
					fileinfo.TimeCreation = info.GetChangeTime();
					fileinfo.TimeLastAccess = info.GetAccessTime();
					fileinfo.TimeLastModitification = info.GetModifyTime();
					if (info.GetFileExists()) // existing -> get type of file, otherwise all values to defaults
					{
						if (info.GetIsDirectory())
						{
							fileinfo.Flags = FileInformationFlags.FILE_DIRECTORY;
							fileinfo.FileAttributes = FileInformationAttributes.FILE_ATTRIBUTE_DIRECTORY;
						} 
						else 
						{
							fileinfo.Flags = FileInformationFlags.FILE_FILE;
							fileinfo.FileAttributes = FileInformationAttributes.FILE_ATTRIBUTE_NONE;
						}
					} 
					else
					{
						fileinfo.Flags = FileInformationFlags.FILE_NONE;
						fileinfo.FileAttributes = FileInformationAttributes.FILE_ATTRIBUTE_NONE;
						fileinfo.Size = 0;
						fileinfo.TimeCreation = 0;
						fileinfo.TimeLastAccess = 0;
						fileinfo.TimeLastModitification = 0;
						// One matching entry that is reported as missing aborts the whole listing
						// with ReadFileInfoFileNotExists. Entries collected so far are dropped.
						activeCom = CommunicationType.NoCom;
						readDirectoryRegex = null;
						TriggerReadDirectoryInfoFinished(false, Errors.ReadFileInfoFileNotExists, null);
						return;
					}
					dirInfo.Add(fileinfo);
				}
			}
			activeCom = CommunicationType.NoCom;
			readDirectoryRegex = null;
			// The slot and regex are cleared before the event, so a handler may start another
			// operation.
			if (success)
			{
				TriggerReadDirectoryInfoFinished(true, Errors.NoErr, dirInfo);
			}
			else
			{
				TriggerReadDirectoryInfoFinished(false, Errors.ReadFileInfoError, null);
			}
		}

		/// <summary>
		/// Maps a library file entry onto IFileInformation. Flag values 0, 1 and 2 become file,
		/// directory and drive. Any other value leaves Flags as the new FileInformation set it.
		/// </summary>
		private void CopyFileInformation(PDFileInformation2 pdfileInfo, IFileInformation fileInfo)
		{
			fileInfo.FileName = pdfileInfo.GetFileName();
			fileInfo.FileNameWithDeviceAndDir = pdfileInfo.GetFileNameWithDeviceAndDir();
			ulong flags = pdfileInfo.GetFlags();
			if (flags >= 0 && flags <= 2)
			{
				switch(flags)
				{
					case 0:
						fileInfo.Flags = FileInformationFlags.FILE_FILE;
						break;
					case 1:
						fileInfo.Flags = FileInformationFlags.FILE_DIRECTORY;
						break;
					case 2:
						fileInfo.Flags = FileInformationFlags.FILE_DRIVE;
						break;
				}
			}
			fileInfo.Size = pdfileInfo.GetSize();
			fileInfo.TimeCreation = pdfileInfo.GetTimeCreation();
			fileInfo.TimeLastAccess = pdfileInfo.GetTimeLastAccess();
			fileInfo.TimeLastModitification = pdfileInfo.GetTimeLastModitification();
			
			// Each set bit adds the matching attribute to what FileAttributes already holds. For
			// example, 0x21 adds READONLY and ARCHIVE.
			ulong fileattribs = pdfileInfo.GetFileAttributesA();
			if ((fileattribs & 0x00000001) == 0x00000001) // FILE_ATTRIBUTE_READONLY
				fileInfo.FileAttributes |= FileInformationAttributes.FILE_ATTRIBUTE_READONLY;
			if ((fileattribs & 0x00000002) == 0x00000002) // FILE_ATTRIBUTE_HIDDEN
				fileInfo.FileAttributes |= FileInformationAttributes.FILE_ATTRIBUTE_HIDDEN;
			if ((fileattribs & 0x00000004) == 0x00000004) // FILE_ATTRIBUTE_SYSTEM
				fileInfo.FileAttributes |= FileInformationAttributes.FILE_ATTRIBUTE_SYSTEM;
			if ((fileattribs & 0x00000010) == 0x00000010) // FILE_ATTRIBUTE_DIRECTORY
				fileInfo.FileAttributes |= FileInformationAttributes.FILE_ATTRIBUTE_DIRECTORY;
			if ((fileattribs & 0x00000020) == 0x00000020) // FILE_ATTRIBUTE_ARCHIVE
				fileInfo.FileAttributes |= FileInformationAttributes.FILE_ATTRIBUTE_ARCHIVE;
			if ((fileattribs & 0x00000040) == 0x00000040) // FILE_ATTRIBUTE_DEVICE
				fileInfo.FileAttributes |= FileInformationAttributes.FILE_ATTRIBUTE_DEVICE;
			if ((fileattribs & 0x00000080) == 0x00000080) // FILE_ATTRIBUTE_NORMAL
				fileInfo.FileAttributes |= FileInformationAttributes.FILE_ATTRIBUTE_NORMAL;
			if ((fileattribs & 0x00000100) == 0x00000100) // FILE_ATTRIBUTE_TEMPORARY
				fileInfo.FileAttributes |= FileInformationAttributes.FILE_ATTRIBUTE_TEMPORARY;
			if ((fileattribs & 0x00000200) == 0x00000200) // FILE_ATTRIBUTE_SPARSE_FILE
				fileInfo.FileAttributes |= FileInformationAttributes.FILE_ATTRIBUTE_SPARSE_FILE;
			if ((fileattribs & 0x00000400) == 0x00000400) // FILE_ATTRIBUTE_REPARSE_POINT
				fileInfo.FileAttributes |= FileInformationAttributes.FILE_ATTRIBUTE_REPARSE_POINT;
			if ((fileattribs & 0x00000800) == 0x00000800) // FILE_ATTRIBUTE_COMPRESSED
				fileInfo.FileAttributes |= FileInformationAttributes.FILE_ATTRIBUTE_COMPRESSED;
			if ((fileattribs & 0x00001000) == 0x00001000) // FILE_ATTRIBUTE_OFFLINE
				fileInfo.FileAttributes |= FileInformationAttributes.FILE_ATTRIBUTE_OFFLINE;
			if ((fileattribs & 0x00002000) == 0x00002000) // FILE_ATTRIBUTE_NOT_CONTENT_INDEXED
				fileInfo.FileAttributes |= FileInformationAttributes.FILE_ATTRIBUTE_NOT_CONTENT_INDEXED;
			if ((fileattribs & 0x00004000) == 0x00004000) // FILE_ATTRIBUTE_ENCRYPTED
				fileInfo.FileAttributes |= FileInformationAttributes.FILE_ATTRIBUTE_ENCRYPTED;
		}

		private bool CheckMatchMask(string filename, Regex regex)
		{
			// Match is not anchored by itself. The "^" and "$" added in GetRealMask make the whole
			// name match.
			return regex.Match(filename).Success;
		}

		/// <summary>
		/// Serves the listing used by newer firmware for directory reads, single file-info reads
		/// and the size lookup before a download. activeCom tells them apart.
		/// </summary>
		private void OnReadFileDirFinished(bool success)
		{
			switch(activeCom)
			{
				case (CommunicationType.ReadDirectoryInfo):
				{
					PDFileInformation2List pdfileinfos = pdali.ReadFileDirResult();
					// The entries are filtered and copied before the success flag is looked at. A
					// failed listing still reports null.
					DirectoryInformation dirInfo = new DirectoryInformation();
					int count = pdfileinfos.GetCount();
					for (int i=0; i<count; i++)
					{
						PDFileInformation2 info = pdfileinfos.GetAt(i);
						string filename = info.GetFileName();
						if (CheckMatchMask(filename, readDirectoryRegex))
						{
							IFileInformation fileinfo = (IFileInformation)new FileInformation();
							CopyFileInformation(info, fileinfo);
							dirInfo.Add(fileinfo);
						}
					}
					activeCom = CommunicationType.NoCom;
					readDirectoryRegex = null;
					if (success)
					{
						TriggerReadDirectoryInfoFinished(true, Errors.NoErr, dirInfo);
					}
					else
					{
						TriggerReadDirectoryInfoFinished(false, Errors.ReadDirectoryInfoError, null);
					}
					break;
				}

				case (CommunicationType.ReadFileInfo):
				{
					PDFileInformation2List pdfileinfos = pdali.ReadFileDirResult();
					IFileInformation fileinfo = (IFileInformation)new FileInformation();
					int count = pdfileinfos.GetCount();
					bool exists = false;
					for (int i=0; i<count; i++)
					{
						PDFileInformation2 info = pdfileinfos.GetAt(i);
						string filename = info.GetFileName();
						// The name compare ignores case. If several entries match, the last one
						// wins.
						if (info.GetFileName().ToUpper() == infoFileName.ToUpper())
						{
							CopyFileInformation(info, fileinfo);
							exists = true;
						}
					}
					// Not found in the parent listing gives ReadFileInfoFileNotExists, whatever
					// the success flag was.
					if (!exists)
					{
						activeCom = CommunicationType.NoCom;
						infoFileName = "";
						TriggerReadFileInfoFinished(false, Errors.ReadFileInfoFileNotExists, null);
						break;
					}
					
					activeCom = CommunicationType.NoCom;
					if (success)
					{
						infoFileName = "";
						TriggerReadFileInfoFinished(true, Errors.NoErr, fileinfo);
					}
					else
					{ 
						infoFileName = "";
						TriggerReadFileInfoFinished(false, Errors.ReadFileInfoError, null);
					}
					break;
				}

				case (CommunicationType.TransferFileToPC):
					if (success)
					{
						PDFileInformation2List pdfileinfos = pdali.ReadFileDirResult();
						int count = pdfileinfos.GetCount();
						for (int i=0; i<count; i++)
						{
							PDFileInformation2 info = pdfileinfos.GetAt(i);
							// The name compare ignores case. If no entry matches, no size is set
							// and the download starts anyway.
							if (info.GetFileName().ToLower() == infoFileName.ToLower())
							{
								ulong size = info.GetSize();
								pdali.SetTransferFileToPCProgressFileSize(size);
							}
						}
						// On a failed start, TransferFileToPCStartAfterReadFileInformation has
						// already reported the failure, so this just returns.
						if (!TransferFileToPCStartAfterReadFileInformation())
							return;
					}
					else
					{
						activeCom = CommunicationType.NoCom;
						transferFileToPCLocalPath = null;
						transferFileToPCPathWithDevice = null;
						TriggerTransferFileToPCFinished(false, Errors.TransferFileToPCCantGetFileInformation, null);
					}
					break;
			}
		}

		/// <summary>
		/// Handles the names-only listing. Each matching name becomes a FILE_FILE entry with zero
		/// size and times, because this listing carries no metadata.
		/// </summary>
		private void OnGetDirFinished(bool success)
		{
			if (activeCom != CommunicationType.ReadDirectoryInfo)
				return;

			ArrayList out_list = pdali.GetDirResult();
			DirectoryInformation dirInfo = new DirectoryInformation();
			int count = out_list.Count;
			for (int i=0; i<count; i++)
			{
				string filename = (string)out_list[i];
				if (CheckMatchMask(filename, readDirectoryRegex))
				{
					IFileInformation fileinfo = (IFileInformation)new FileInformation();
					fileinfo.FileName = filename;
					fileinfo.FileNameWithDeviceAndDir = getDirDevice+filename; // Gerät von der Suchmaske ist der vordere Teil des Pfads bei der Rückgabe, alle gefundenen Sachen sind Files (FILE_DIRECTORY wird von GetDirStart nicht geliefert)
					fileinfo.Flags = FileInformationFlags.FILE_FILE;
					fileinfo.FileAttributes = FileInformationAttributes.FILE_ATTRIBUTE_NONE;
					fileinfo.Size = 0;
					fileinfo.TimeCreation = 0;
					fileinfo.TimeLastAccess = 0;
					fileinfo.TimeLastModitification = 0;
					dirInfo.Add(fileinfo);
				}
			}
			activeCom = CommunicationType.NoCom;
			readDirectoryRegex = null;
			if (success)
			{
				TriggerReadDirectoryInfoFinished(true, Errors.NoErr, dirInfo);
			}
			else
			{
				TriggerReadDirectoryInfoFinished(false, Errors.ReadFileInfoError, null);
			}
		}

		/// <summary>
		/// Returns the device including ":\". For example, "ide0:\Logs" gives "ide0:\", and a path
		/// without a device gives "ide0:\". Unlike AddOrCheckIDE, the case is kept.
		/// </summary>
		private string GetDevice(string path)
		{
			int index = path.IndexOf(":\\");
			if (index == -1) // Kein Laufwerk angegeben, default nehmen
				return IDEDEFAULTDEVICE;
			else
			{
				return path.Substring(0, index+2);
			}
		}
		#endregion

		#region MAKE DIRECTORY
		/// <summary>
		/// Initiate the creation of a directory on a PacDrive controller.
		/// </summary>
		/// <param name="dirToCreate">The full path of the directory to create (including the drive specification,
		/// for example "ide0:\TestDir2\TestDir")
		/// Note: The functions usually creates the full tree, which means in the example above "ide0:\TestDir2" and "ide0:\TestDir2\TestDir"
		/// have been both created.</param>
		/// <returns>true if the process has been successfully initiated, false otherwise.</returns>
		public bool MakeDirectoryStart(string dirToCreate)
		{
      if (!isInitialized)
      {
        return false;
      }
			if (activeCom != CommunicationType.NoCom)
			{
				return false;
			}		
			// Builds the directory tree one level at a time. Every level is first checked with a
			// file-info request and created only if it is missing.
			activeCom = CommunicationType.MakeDirectory;
			makeDirectoryDevice = GetDevice(dirToCreate);
			int index = dirToCreate.IndexOf(":\\");
			// The device is stripped so only the directory segments are split.
			if (index != -1)
				dirToCreate = dirToCreate.Substring(index+2);
			// For example, "ide0:\TestDir2\TestDir" splits into "TestDir2" and "TestDir". A
			// trailing backslash would add an empty last segment.
			splittedDir = dirToCreate.Split('\\');
			currentSplittedIndex = 0;
			// Starts with an existence check of the first level. The outcome of the whole chain
			// arrives only through MakeDirectoryFinishedEvent.
			return MakeDirectoryStartSplitted(false);
		}

		/// <summary>
		/// One step of the directory chain. It builds the partial path from the device and the
		/// first currentSplittedIndex+1 segments. Without tested, it asks whether that path exists.
		/// With tested, it creates it. Once the index passes the last segment, it reports success.
		/// </summary>
		private bool MakeDirectoryStartSplitted(bool tested)
		{	
			if (currentSplittedIndex < splittedDir.Length)
			{
				string str = makeDirectoryDevice;
				for (int i=0; (i < currentSplittedIndex+1) && (i < splittedDir.Length); i++)
				{
					str += "\\";
					str += splittedDir[i];
				}
				if (!tested)
				{
					if (pdali.ReadFileInfoStart(str) != 0)
					{
						activeCom = CommunicationType.NoCom;
						splittedDir = null;
						currentSplittedIndex = 0;
						TriggerMakeDirectoryFinished(false, Errors.MakeDirectory);
						return false;
					}
				}
				else
				{
					// The index moves past this level before the create request.
					// OnMakeDirectoryFinished therefore goes on to check the next level.
					++currentSplittedIndex;
					if (pdali.MakeDirectoryStart(str) != 0)
					{
						activeCom = CommunicationType.NoCom;
						splittedDir = null;
						currentSplittedIndex = 0;
						TriggerMakeDirectoryFinished(false, Errors.MakeDirectory);
						return false;
					}
				}
			}
			else
			{
				// Every level exists, so the slot is freed and success is reported. A path with no
				// segments cannot reach here, because Split always yields at least one.
				activeCom = CommunicationType.NoCom;
				splittedDir = null;
				currentSplittedIndex = 0;
				TriggerMakeDirectoryFinished(true, Errors.NoErr);
				return true;
			}
			return true;
		}

		[field: NonSerialized]
		public event MakeDirectoryHandler MakeDirectoryFinishedEvent;

		private void TriggerMakeDirectoryFinished(bool success, Errors error)
		{
			if (MakeDirectoryFinishedEvent != null)
			{
				MakeDirectoryFinishedEvent(this, success, error);
			}
		}
		
		/// <summary>
		/// After a level is created, the next level is checked. Any create failure ends the chain
		/// with Errors.MakeDirectory.
		/// </summary>
		private void OnMakeDirectoryFinished(bool success)
		{
			if (activeCom != CommunicationType.MakeDirectory)
				return;

			if (success)
				MakeDirectoryStartSplitted(false);
			else
			{
				activeCom = CommunicationType.NoCom;
				splittedDir = null;
				currentSplittedIndex = 0;
				TriggerMakeDirectoryFinished(false, Errors.MakeDirectory);
			}
		}

		#endregion

		#region REMOVE_DIRECTORY
		/// <summary>
		/// The function removes the given path from the PacDrive controller. The path will be removed only if it
		/// is empty.
		/// </summary>
		/// <param name="dirToRemove">The full path of the directory to remove (including the drive specification,
		/// for example "ide0:\TestDir2\TestDir")</param>
		/// <returns>true, if the process has been successfully initiated, false otherwise</returns>
		public bool RemoveDirectoryStart(string dirToRemove)
		{
      if (!isInitialized)
      {
        return false;
      }
			if (activeCom != CommunicationType.NoCom)
			{
				return false;
			}		
			activeCom = CommunicationType.RemoveDirectory;

			// The path is passed as given, without adding a default device or lower-casing it.
			if (pdali.RemoveDirectoryStart(dirToRemove) != 0)
			{
				activeCom = CommunicationType.NoCom;
				TriggerRemoveDirectoryFinished(false, Errors.RemoveDirectory);
				return false;
			}
			return true;		
		}
		
		[field: NonSerialized]
		public event RemoveDirectoryHandler RemoveDirectoryFinishedEvent;

		private void TriggerRemoveDirectoryFinished(bool success, Errors error)
		{
			if (RemoveDirectoryFinishedEvent != null)
			{
				RemoveDirectoryFinishedEvent(this, success, error);
			}
		}

		private void OnRemoveDirectoryFinished(bool success)
		{
			if (activeCom != CommunicationType.RemoveDirectory)
				return;

			// The slot is freed before the event, so a handler may start another operation.
			activeCom = CommunicationType.NoCom;
			if (success)
				TriggerRemoveDirectoryFinished(true, Errors.NoErr);
			else
				TriggerRemoveDirectoryFinished(false, Errors.RemoveDirectory);
		}
		#endregion

		#region DELETE_FILE
		/// <summary>
		/// <param name="fileToDelete">The full path of an existing file, containing the drive specification and the name of the file to
		/// delete (for example "ide0:\TestDir2\Test2.txt").</param>
		/// </summary>
		public bool DeleteFileStart(string fileToDelete)
		{
      if (!isInitialized)
      {
        return false;
      }
			if (activeCom != CommunicationType.NoCom)
			{
				return false;
			}		
			activeCom = CommunicationType.DeleteFile;

			// The path is passed unchanged. Completion arrives through OnDeleteFileFinished.
			if (pdali.DeleteFileStart(fileToDelete) != 0)
			{
				activeCom = CommunicationType.NoCom;
				TriggerDeleteFileFinished(false, Errors.DeleteFile);
				return false;
			}
			return true;					
		}

		[field: NonSerialized]
		public event DeleteFileHandler DeleteFileFinishedEvent;

		private void TriggerDeleteFileFinished(bool success, Errors error)
		{
			if (DeleteFileFinishedEvent != null)
			{
				DeleteFileFinishedEvent(this, success, error);
			}
		}

		private void OnDeleteFileFinished(bool success)
		{
			if (activeCom != CommunicationType.DeleteFile)
				return;

			if (success)
			{
				activeCom = CommunicationType.NoCom;
				TriggerDeleteFileFinished(true, Errors.NoErr);
			}
			else
			{
				activeCom = CommunicationType.NoCom;
				TriggerDeleteFileFinished(false, Errors.DeleteFile);
			}
		}
		#endregion
		#region RESET_CONTROLLER
		/// <summary>
		/// TwinCat or IEC are stopped and then the whole controller gets rebooted.
		/// </summary>
		public bool ResetControllerStart()
		{
      if (!isInitialized)
      {
        return false;
      }
			if (activeCom != CommunicationType.NoCom)
			{
				return false;
			}		
			activeCom = CommunicationType.ResetController;
			// This command has no completion callback. Once the start call returns 0, the slot is
			// freed and success is reported at once.
			if (pdali.ResetControllerStart() != 0)
			{
				activeCom = CommunicationType.NoCom;
				TriggerResetControllerFinished(false);
				return false;
			}
			activeCom = CommunicationType.NoCom;
			TriggerResetControllerFinished(true);
			return true;
		}

		[field: NonSerialized]
		public event ResetControllerHandler ResetControllerFinishedEvent;

		private void TriggerResetControllerFinished(bool success)
		{
			if (ResetControllerFinishedEvent != null)
			{
				ResetControllerFinishedEvent(this, success);
			}
		}

		#endregion
		#region ANY_SERVICE
		public bool AnyServiceStart(byte[] sendData)
		{
      if (!isInitialized)
      {
        return false;
      }
			if (activeCom != CommunicationType.NoCom)
			{
				return false;
			}		
			activeCom = CommunicationType.AnyService;
			// The library reads the bytes through a reference to the first element and an explicit
			// length.
			if (pdali.AnyServiceStart(ref sendData[0], (uint)sendData.Length) != 0)
			{
				activeCom = CommunicationType.NoCom;
				TriggerAnyServiceFinished(false, Errors.AnyService);
				return false;
			}
			return true;
		}

		[field: NonSerialized]
		public event AnyServiceHandler AnyServiceFinishedEvent;

		/// <summary>
		/// The reply is read from the library only when a handler is attached. Its size comes from
		/// GetAnyServiceResultSize, and the data is copied into a buffer of that size. A failure
		/// delivers an empty array.
		/// </summary>
		private void TriggerAnyServiceFinished(bool success, Errors error)
		{
			if (AnyServiceFinishedEvent != null)
			{
				byte[] receiveData = null;
				if (success)
				{
					receiveData = new byte[pdali.GetAnyServiceResultSize()];
					pdali.GetAnyServiceResult(ref receiveData[0]);
				}
				else receiveData = new byte[0];
				AnyServiceFinishedEvent(this, success, error, receiveData);
			}
		}

		private void OnAnyServiceFinished(bool success)
		{
			if (activeCom != CommunicationType.AnyService)
			{
				return;
			}
			// Exceptions from reading the reply or from the handlers are swallowed, so the slot
			// below is still freed.
			try
			{
				if (success)
				{
					TriggerAnyServiceFinished(true, Errors.NoErr);
				}
				else
				{
					TriggerAnyServiceFinished(false, Errors.AnyService);
				}
			}
			catch (Exception)
			{
			}
			// The slot is freed only after the event returns. A handler that tries to start a new
			// operation from inside it is refused.
			activeCom = CommunicationType.NoCom;
		}

	  #endregion

		#region IEC

		public bool IECProgramStartStart()
		{
      if (!isInitialized)
      {
        return false;
      }
			if (activeCom != CommunicationType.NoCom)
			{
				return false;
			}		
			activeCom = CommunicationType.IECProgramStart;
			// Completion arrives through OnIECProgramStartFinished.
			if (pdali.IECProgramStartStart() != 0)
			{
				activeCom = CommunicationType.NoCom;
				TriggerIECProgramStartFinished(false, Errors.IECProgramStart);
				return false;
			}
			return true;
		}

		[field: NonSerialized]
		public event IECProgramStartHandler IECProgramStartFinishedEvent;

		private void TriggerIECProgramStartFinished(bool success, Errors error)
		{
			if (IECProgramStartFinishedEvent != null)
			{
				// The handler signature takes only sender and success, so the error argument is
				// not passed on.
				IECProgramStartFinishedEvent(this, success);
			}
		}
		
		/// <summary>
		/// The slot is freed before the event is raised.
		/// </summary>
		private void OnIECProgramStartFinished(bool success)
		{
			if (activeCom != CommunicationType.IECProgramStart)
				return;

			if (success)
			{
				activeCom = CommunicationType.NoCom;
				TriggerIECProgramStartFinished(true, Errors.NoErr);
			}
			else
			{
				activeCom = CommunicationType.NoCom;
				TriggerIECProgramStartFinished(false, Errors.IECProgramStart);
			}
		}


		public bool IECProgramStopStart()
		{
      if (!isInitialized)
      {
        return false;
      }
			if (activeCom != CommunicationType.NoCom)
			{
				return false;
			}		
			activeCom = CommunicationType.IECProgramStop;
			// Same pattern as IECProgramStartStart. Completion arrives through
			// OnIECProgramStopFinished.
			if (pdali.IECProgramStopStart() != 0)
			{
				activeCom = CommunicationType.NoCom;
				TriggerIECProgramStopFinished(false, Errors.IECProgramStop);
				return false;
			}
			return true;
		}

		[field: NonSerialized]
		public event IECProgramStopHandler IECProgramStopFinishedEvent;

		private void TriggerIECProgramStopFinished(bool success, Errors error)
		{
			if (IECProgramStopFinishedEvent != null)
			{
				// As with the start event, only success is passed on.
				IECProgramStopFinishedEvent(this, success);
			}
		}
		
		private void OnIECProgramStopFinished(bool success)
		{
			if (activeCom != CommunicationType.IECProgramStop)
				return;

			if (success)
			{
				activeCom = CommunicationType.NoCom;
				TriggerIECProgramStopFinished(true, Errors.NoErr);
			}
			else
			{
				activeCom = CommunicationType.NoCom;
				TriggerIECProgramStopFinished(false, Errors.IECProgramStop);
			}
		}

		public bool IECProgramResetStart()
		{
      if (!isInitialized)
      {
        return false;
      }
			if (activeCom != CommunicationType.NoCom)
			{
				return false;
			}		
			activeCom = CommunicationType.IECProgramReset;
			// Same pattern again. Completion arrives through OnIECProgramResetFinished.
			if (pdali.IECProgramResetStart() != 0)
			{
				activeCom = CommunicationType.NoCom;
				TriggerIECProgramResetFinished(false, Errors.IECProgramReset);
				return false;
			}
			return true;
		}

		[field: NonSerialized]
		public event IECProgramResetHandler IECProgramResetFinishedEvent;

		private void TriggerIECProgramResetFinished(bool success, Errors error)
		{
			if (IECProgramResetFinishedEvent != null)
			{
				// As with the other IEC events, only success is passed on.
				IECProgramResetFinishedEvent(this, success);
			}
		}
		
		private void OnIECProgramResetFinished(bool success)
		{
			if (activeCom != CommunicationType.IECProgramReset)
				return;

			if (success)
			{
				activeCom = CommunicationType.NoCom;
				TriggerIECProgramResetFinished(true, Errors.NoErr);
			}
			else
			{
				activeCom = CommunicationType.NoCom;
				TriggerIECProgramResetFinished(false, Errors.IECProgramReset);
			}
		}


		#endregion

		#region CONSTRUCTOR & DESTRUCTOR

		/// <summary>
		/// Private, so the only way to obtain a driver is Instance, which also runs Init.
		/// </summary>
		private PDALIDriver() {}

		/// <summary>
		/// Returns or creates PD-ALI object
		/// </summary>
		private void InitForCommunication()
		{
			// Runs at most once per PDALI object. After Release clears pdali, the next call
			// creates a new object, new buffers and fresh callback wiring.
			if (pdali != null)
				return;

			PDALI p = new PDALI();
			pdali = p;

      // The buffers are created together with the PDALI object. Operations that hand them to the
      // library need them to exist.
      messageloggerFile = new MemFile();
      sercosConfigInfoFile = new MemFile();
			filetransferMemFile = new MemFile();
			
			// Routes every library callback to its On... handler. These handlers are the only way
			// results and progress reach the driver's events.
			p.OnConnectFinished += new PDALI.ConnectResultHandler(OnConnectFinished);
			p.OnReadMessageLoggerFinished += new PDALI.ReadMessageLoggerResultHandler(OnReadMessageLoggerFinishedPdAli);
			p.OnReadSercosConfigInfoFinished += new PDALI.ReadSercosConfigInfoResultHandler(OnReadSercosConfigInfoFinished);
			p.OnTransferFileDoneFinished += new PDALI.TransferFileDoneHandler(OnTransferFileDoneFinished);
			p.OnTransferFileToPCFinished += new PDALI.TransferFileToPCResultHandler(OnTransferFileToPCFinished);
			p.OnTransferFileToPCProgress += new PDALI.TransferFileToPCProgressHandler(OnTransferFileToPCProgress);
			p.OnTransferFileToControllerFinished += new PDALI.TransferFileToControllerResultHandler(OnTransferFileToControllerFinished);
			p.OnTransferFileToControllerProgress += new PDALI.TransferFileToControllerProgressHandler(OnTransferFileToControllerProgress);
			p.OnFatalComError += new PDALI.FatalCommunicationErrorHandler(OnFatalComError);
			p.OnReadParameterFinished += new PDALI.ReadParameterResultHandler(OnReadParameterFinished);
			p.OnReadParameterListFinished += new PDALI.ReadParameterListResultHandler(OnReadParameterListFinished);
			p.OnReadFileInfoFinished += new PDALI.ReadFileInfoResultHandler(OnReadFileInfoFinished);
			p.OnMakeDirectoryFinished += new PDALI.MakeDirectoryResultHandler(OnMakeDirectoryFinished);
			p.OnRemoveDirectoryFinished += new PDALI.RemoveDirectoryResultHandler(OnRemoveDirectoryFinished);
			p.OnGetDirWithFileInformationFinished += new PDALI.GetDirWithFileInformationResultHandler(OnGetDirWithFileInformationFinished);
			p.OnGetDirFinished += new PDALI.GetDirResultHandler(OnGetDirFinished);
			p.OnReadFileDirFinished += new PDALI.ReadFileDirResultHandler(OnReadFileDirFinished);
			p.OnDeleteFileFinished += new PDALI.DeleteFileResultHandler(OnDeleteFileFinished);
			p.OnIECProgramStartFinished += new PDALI.IECProgramStartResultHandler(OnIECProgramStartFinished);
			p.OnIECProgramStopFinished += new PDALI.IECProgramStopResultHandler(OnIECProgramStopFinished);
			p.OnIECProgramResetFinished += new PDALI.IECProgramResetResultHandler(OnIECProgramResetFinished);
			p.OnAnyServiceFinished += new PDALI.AnyServiceResultHandler(OnAnyServiceFinished);
		}

		/// <summary>
		/// Detaches the PDALI object under the lock, then waits outside the lock if it was still
		/// connecting. This way a slow connect thread does not block Instance.
		/// </summary>
		public void Release()
		{
			PDALI oldpdali = null;
			lock (syncRoot)
			{
				if (instance == null)
				{
					return;
				}
				// Disposed before the reference is dropped. oldpdali is still used below to stop a
				// connect in progress.
				if (pdali != null)
					pdali.Dispose();
				oldpdali = pdali;
				pdali = null;
				FreeMemory();
			}
			if (oldpdali != null)
			{
				if (oldpdali.IsConnecting())
				{
					// Disconnect() aufrufen um weitere Kommunikationen zu unterbinden
					// danach warten bis der ConnectThread fertig ist
					oldpdali.Disconnect();
					// After Disconnect, polls every 250 ms until the connect thread ends or about
					// 70 seconds have passed since polling began.
					DateTime end = DateTime.UtcNow;
					while (oldpdali.IsConnecting())
					{
						// noch warten
						Thread.Sleep(250);
						Console.WriteLine("Manager.Release: PD-ALI verbindet noch, warte auf Ende");
						if (oldpdali.IsConnecting())
						{
							DateTime now = DateTime.UtcNow;
							TimeSpan passedTime = now.TimeOfDay.Subtract(end.TimeOfDay);
							if (passedTime.TotalSeconds >= 70)
								break;
						}
					}
					Thread.Sleep(250);

					// If connecting still has not ended, a message is logged and the user is
					// warned through a message box. Release then returns anyway.
					if (oldpdali.IsConnecting())
					{
						Console.WriteLine("Manager.Release: PD-ALI verbindet noch immer, gleich gibt es eine Nullpointer Exception");
						MessageBox.Show("Internal Error, could not stop ConnectThread.\nContinuing may crash the application. Please contact the Support.");
					}
				}
			}
		}


		/// <summary>
		/// Drops the buffers and parameter lists and clears the singleton, so the next Instance
		/// access creates a new driver.
		/// </summary>
		private void FreeMemory()
		{
      messageloggerFile = null;
      sercosConfigInfoFile = null;
			filetransferMemFile = null;
			pacdriveparameterList = null;
			pacdriveparamListintern = null;
			instance = null;
		}
		
		#endregion

		#region MISC
		/// <summary>
		/// Expects two-digit fields at positions 1, 4 and 7. For example, "V01.16.56.F0" gives 1,
		/// 16 and 56. A shorter string or non-digits return false, and fields parsed before the
		/// failure stay written.
		/// </summary>
		static public bool DecodePacDriveFirmwareVersion(string version, ref int major, ref int minor, ref int patch)
		{
			try
			{
				major = UInt16.Parse(version.Substring(1,2));
				minor = UInt16.Parse(version.Substring(4,2));
				patch = UInt16.Parse(version.Substring(7,2));
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		// >0=1.version newer, 0=version equal, <0=2.version newer
		static public int ComparePacDriveFirmwareVersion(int lmajor, int lminor, int lpatch, int rmajor, int rminor, int rpatch)
		{ 
			// Compares major, then minor, then patch. For example, 0.16.40 against 0.12.89 has
			// equal majors and 16 > 12, so the result is 1.
			if (lmajor == rmajor && lminor == rminor && lpatch == rpatch)
				return 0;
			else if (lmajor > rmajor ||
				(lmajor == rmajor && lminor > rminor) ||
				(lmajor == rmajor && lminor == rminor && lpatch > rpatch))
				return 1;
			else return -1;
		}
		#endregion
	}
}
