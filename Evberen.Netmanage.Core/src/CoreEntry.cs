using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;

using static Evberen.Netmanage.Core.Communication.CommunicationServer;
using Evberen.Netmanage.Core.Communication.Protocol;
using Evberen.Netmanage.Core.Controller;
using Evberen.Netmanage.Core.Converter;
using Evberen.Netmanage.Core.Exceptions;
using Evberen.Netmanage.Core.Reference;
using Evberen.Utility.Logger;
using Evberen.Utility.Settings;
using Evberen.Utility.Misc;

using Process = Evberen.Utility.Misc.Process;
using Request = Evberen.Netmanage.Core.Communication.Request;
using Evberen.Netmanage.Core.Communication;

namespace Evberen.Netmanage.Core
{
	/// <summary>
    /// This class is the entry point for the PD-Netmanage tool. It contains the methods
    /// that implement the PD-Netmanage functionality without any GUI parts. In principle
    /// this class is thought of a controller class in a MVC (Model View Controller)
    /// architecture except for the fact that the write methods are executed in a separate
    /// netmanage tool (netmanage server).
	/// (Netmanage <-> NetmanageTool <-> CoreEntry)
    /// </summary>
    public class CoreEntry : IDisposable
    {
        #region Private fields

        private const string EngineSettingsFilename = "Engine.Settings.xml";
        private const string CoreSettingsFilename = "Core.Settings.xml";

        /// <summary>
        /// The timeout in milliseconds, which eHmi should use
        /// to check whether an old netmanage tool still runs.
        /// </summary>
        private const int TimeoutKillOldNetmanageTool = 10000;

        public const string SettingsApplicationName = "PD-Netmanage";
        private const string InitialSettingsVersion = "2.0";

        /// <summary>
        /// The default archive size in bytes.
        /// </summary>
        internal const int DefaultMmfArchivSize = 122980;

        /// <summary>
        /// The receive socket, which receives controller data.
        /// </summary>
        private UdpReceiveSocket receiveControllerDataSocket;

        /// <summary>
        /// The receive socket, which receives refresh commands.
        /// </summary>
        private UdpReceiveSocket receiveRefreshSocket;

        /// <summary>
        /// The socket for sending requests.
        /// </summary>
        private Socket commandSocket;

        /// <summary>
        /// The global settings.
        /// </summary>
        private GlobalSettings settings;

        /// <summary>
        /// The receive protocol.
        /// </summary>
        private NetManageReceiveProtocol netManageReceiveProtocol;
 
        /// <summary>
        /// The send protocol.
        /// </summary>
        private NetManageSendProtocol netManageSendProtocol;
		
        /// <summary>
        /// Flag that indicates whether this instance is already disposed.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// The mutex, which has been created by the netmanage tool, 
        /// so that the netmanage server can wait until it could be 
        /// killed. (Only set when this instance is a netmanage tool 
        /// rather than a netmanage server.)
        /// </summary>
        private Mutex killNetmanageMutex;

        /// <summary>
        /// Flag that specifies whether this core instance is the one 
        /// of the netmanage server.
        /// </summary>
        private bool isServer;

		/// <summary>
		/// The controlers data archive.
		/// </summary>
		private IControllersDataArchive controllerArchive;

		/// <summary>
		/// The timer for refreshing the communication.
		/// </summary>
		private System.Timers.Timer refreshCommunicationTimer;

        /// <summary>
        /// The core settings which should be shared by top-level applications 
        /// using the netmanage core.
        /// </summary>
        private CoreSettings coreSettings;

        /// <summary>
        /// The engine settings which are read-only for top-level applications 
        /// using the netmanage core.
        /// </summary>
        private EngineSettings engineSettings;

        /// <summary>
        /// The file settings, which are shared by Ecl2Driver, 
        /// EclDriver and PD-Netmanage.
        /// </summary>
        private FileSettings commonFileSettings;

        /// <summary>
        /// Holds all preferences, which are neccessary for netmanage.
        /// </summary>
        private NetmanagePreferences netmanagePreferences;

        /// <summary>
        /// Receive handler delegate called when new controller data is received.
        /// </summary>
        private Communication.CommunicationServer.ReceiveHandler receiveHandler;

        /// <summary>
        /// Receive handler delegate called when a refresh command is received.
        /// </summary>
        private Communication.CommunicationServer.ReceiveHandler receiveRefreshHandler;

        #endregion Private fields

        #region Private methods

        /// <summary>
        /// Determines the highest installed version.
        /// </summary>
        /// <returns>The highest installed version.</returns>
        private static string GetHighestVersion()
        {
            string common = Path.Combine(EvberenPreferences.EvberenCommonProgramFilesPath, "PD-Netmanage");

            Version settingsVersion = new Version(InitialSettingsVersion);
            string[] directories = Directory.Exists(common) ? Directory.GetDirectories(common) : new string[0];
            foreach (string directory in directories)
            {
                try
                {
                    Version dirversion = new Version(Path.GetFileName(directory));
                    string check = Path.Combine(directory, "PD-NetmanageServer.exe");
                    if (File.Exists(check))
                    {
                        if (dirversion > settingsVersion)
                        {
                            settingsVersion = dirversion;
                        }
                    }
                }
                catch
                {
                }
            }
            return (settingsVersion.Major + "."
                    + settingsVersion.Minor);
        }

        /// <summary>
        /// Gets the settings version.
        /// </summary>
        public static String SettingsVersion
        {
            get
            {
                return GetHighestVersion();
            }
        }

        /// <summary>
        /// Gets the controllers data archive.
        /// </summary>
        public IControllersDataArchive ControllersDataArchive
        {
            get
            {
                return this.controllerArchive;
            }
        }

        /// <summary>
        /// Gets the global settings.
        /// </summary>
        public GlobalSettings GlobalSettings
        {
            get
            {
                return this.settings;
            }
        }

        /// <summary>
        /// Gets the core settings.
        /// </summary>
        public CoreSettings CoreSettings
        {
            get
            {
                return this.coreSettings;
            }
        }

        /// <summary>
        /// Gets the engine settings.
        /// </summary>
        public EngineSettings EngineSettings
        {
            get
            {
                return this.engineSettings;
            }
        }

        /// <summary>
        /// Gets the common file settings, which are created on first access.
        /// </summary>
        public FileSettings CommonFileSettings
        {
            get
            {
                lock (this)
                {
                    if (this.commonFileSettings == null)
                    {
                        string directory = EvberenPreferences.GetEvberenUserApplicationDataPath(SettingsApplicationName, SettingsVersion);
                        string fileName = Path.Combine(directory, "Netmanage.Common.Settings.xml");
                        this.commonFileSettings = new FileSettings(fileName);
                    }
                    return this.commonFileSettings;
                }
            }
        }

        /// <summary>
        /// Gets the netmanage preferences.
        /// </summary>
        public NetmanagePreferences NetmanagePreferences
        {
            get
            {
                return this.netmanagePreferences;
            }
        }

        /// <summary>
        /// Gets or sets the interval of the automatic communication refresh in milliseconds.
        /// </summary>
        public int AutoRefreshCommunicationInterval
        {
            get
            {
                return this.engineSettings.AutoRefreshCommunicationInterval;
            }
            set
            {
                if (this.isServer)
                {
                    this.refreshCommunicationTimer.Interval = value;
                    return;
                }
                this.engineSettings.AutoRefreshCommunicationInterval = value;
                this.engineSettings.Save();
            }
        }

        /// <summary>
        /// Gets the path of the netmanage server executable.
        /// </summary>
        public static string NetmanageServerPath
        {
            get
            {
                return EvberenPreferences.GetEvberenCommonProgramFilesPath(SettingsApplicationName, SettingsVersion) + "\\PD-NetmanageServer.exe";
            }
        }

        /// <summary>
        /// Occurs when a refresh command has been received.
        /// </summary>
        public event EventHandler RefreshCommandReceived;

        /// <summary>
        /// Event handler that is attached to the SettingsChanged event of the
        /// EngineSettings object.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event argument.</param>
        private void engineSettings_SettingsChanged(object sender, EventArgs e)
        {
            if (this.EngineSettings.AutoRefreshEnabled == true)
            {
                this.StartRefreshCommunication();
            }
            else
            {
                this.StopRefreshCommunication();
            }
        }

        /// <summary>
        /// Event handler that is called from the communication server when a 
        /// request has been received.
        /// </summary>
        /// <param name="request">Data of the request.</param>
        private void OnReceiveRequest(Request request)
        {
            netManageReceiveProtocol.EncodeDecode(request.Buffer);

            ControllerData controllerData = new ControllerData(this.engineSettings.CountColumns);
            if (!controllerData.Init(this.netManageReceiveProtocol, request))
                return;

            if (this.controllerArchive != null)
            {
                this.controllerArchive.SetControllerData(controllerData);
            }
        }

        /// <summary>
        /// Event handler that is called from the communication server when a 
        /// refresh command has been received.
        /// </summary>
        /// <param name="request">Data of the request.</param>
        private void OnReceiveRefreshCommand(Request request)
        {
            if (this.engineSettings.IgnoreRequestsOfOtherNetmanageTools)
            {
                return;
            }

            this.netManageReceiveProtocol.EncodeDecode(request.Buffer);
            int key = 99999999;
            short count = 0;
            if (!NetManageReceiveProtocol.CheckHeader(request.Buffer, request.DataLength, ref key, ref count))
            {
                return;
            }

            if (key != 1000 || count < 1)
            {
                return;
            }

            // Restart timer to avoid collisions of requests
            // Stop/Start timer to set the last run to now.
            if (this.refreshCommunicationTimer.Enabled)
            {
                this.refreshCommunicationTimer.Enabled = false;
                this.refreshCommunicationTimer.Enabled = true;
            }

            if (this.RefreshCommandReceived != null)
            {
                this.RefreshCommandReceived(this, null);
            }
        }

        /// <summary>
        /// Event handler that is called when the RefreshTimer has an elapsed event.
        /// </summary>
        /// <param name="sender">The sender object.</param>
        /// <param name="e">The event argument.</param>
        private void OnRefreshCommunicationTimer_Tick(object sender, ElapsedEventArgs e)
        {
            if (this.isServer == false)
                return;

            this.RefreshCommunication();
        }

        #endregion Private methods

        #region Public methods

        public CoreEntry()
            : this(false)
        {
        }

        /// <summary>
        /// Constructor that takes a flag to determine whether this core instance
        /// should behave like in the netmanage tool or in the netmanage server.
        /// </summary>
        /// <param name="isServer">Flag that specifies whether this core instance is the one 
        /// of the netmanage server.</param>
        /// <exception cref="FileNotFoundException">Couldn't find settings file. Reinstall application.</exception>
        /// <exception cref="CouldNotKillOldNetmanageToolException">Couldn't kill old netmanage tool.</exception>
        public CoreEntry(bool isServer)
        {
            this.isServer = isServer;

            if (isServer == true)
            {
                if (Process.KillOldNetmanageTool(TimeoutKillOldNetmanageTool) == false)
                {
                    throw NewCouldNotKillOldNetmanageToolException();
                }
            }

            // Init command socket (has no local port provided because local port
            // is determined by operating system.
            this.commandSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            this.commandSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, 1);

            if (isServer == true)
            {
                CoreConfiguration.Instance.FileChangesWatched = true;
            }

            this.settings = GlobalSettings.Instance;

            // Read core settings. It should be stored in the all users application data folder.
            this.coreSettings = new CoreSettings(EvberenPreferences.GetEvberenAllUsersApplicationDataPath(SettingsApplicationName, SettingsVersion) + "\\Core.Settings.xml");
            this.coreSettings.ApplicationName = SettingsApplicationName;

            try
            {
                this.coreSettings.Load();
            }
            catch (Exception e)
            {
                throw new FileNotFoundException("Couldn't find settings file. Reinstall application.\n\n" + e.Message);
            }

            // Read engine settings. It can be stored in the all users application data folder.
            this.engineSettings = new EngineSettings(EvberenPreferences.GetEvberenAllUsersApplicationDataPath(SettingsApplicationName, SettingsVersion) + "\\Engine.Settings.xml");
            this.engineSettings.ApplicationName = SettingsApplicationName;

            try
            {
                this.engineSettings.Load();
            }
            catch
            {
            }

            this.engineSettings.WatchFileChanges = isServer;

            this.netmanagePreferences = new NetmanagePreferences(this.coreSettings);

            string coreDir = NetmanageRegistry.NetmanageCoreDirectory;
            if (coreDir == null)
            {
                coreDir = Path.GetDirectoryName(this.GetType().Assembly.CodeBase);
                if (coreDir.StartsWith(@"file:\"))
                {
                    coreDir = coreDir.Substring("file:\\".Length);
                }
                NetmanageRegistry.NetmanageCoreDirectory = coreDir;
            }

            if (this.isServer == true)
            {
                this.EngineSettings.SettingsChanged += new EventHandler(this.engineSettings_SettingsChanged);
            }

            // ControllerArchive defines whether this class acts as a netmanage tool 
            // (writing to archive) or as the netmanage server (reading from archive).
            if (this.isServer == true)
            {
                this.controllerArchive = new MmfControllersDataArchive(this, DefaultMmfArchivSize);
            }
            else
            {
                this.controllerArchive = new MmfControllersDataArchive(this, DefaultMmfArchivSize);
            }

            // Init protocol objects.
            this.netManageReceiveProtocol = new NetManageReceiveProtocol();
            this.netManageSendProtocol = new NetManageSendProtocol();

            this.receiveHandler = new Communication.CommunicationServer.ReceiveHandler(this.OnReceiveRequest);
            this.receiveRefreshHandler = new Communication.CommunicationServer.ReceiveHandler(this.OnReceiveRefreshCommand);

            this.refreshCommunicationTimer = new System.Timers.Timer();
            this.refreshCommunicationTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.OnRefreshCommunicationTimer_Tick);

            if (this.isServer == true)
            {
                if (this.engineSettings.AutoRefreshEnabled == true)
                {
                    this.StartRefreshCommunication();
                }
            }
        }

        /// <summary>
        /// Removes Deleted controllers from the controller list in MMF.
		/// </summary>
		public void RemoveDeletables()
		{
            this.controllerArchive.RemoveDeletables();
        }
 
        /// <summary>
        /// Starts the netmanage tool listening to controller data and (if this core instance
        /// is the netmanage server) starts listening to refresh commands.
        /// </summary>
        /// <exception cref="CouldNotStartNetmanageServerException">Couldn't start netmanage server.</exception>
        public void StartListening()
        {
            if (this.isServer == false)
            {
                this.controllerArchive.Enabled = true;

                // Initiate a mutex to be able to wait in the netmanage process -
                // shown as netmanage tool for the netmanage server. This is neccessary,
                // when one needs to kill old processes.
                string killNetmanageMutexName = this.engineSettings.NetmanageKillWaitName;
                this.killNetmanageMutex = new Mutex(true, killNetmanageMutexName);

                if (this.IsNetmanageServerRunning() == true)
                {
                    return;
                }

                bool started = StartNetmanageServer();
                if (started == false)
                {
                    this.killNetmanageMutex.Close();
                    throw new CouldNotStartNetmanageServerException();
                }
            }
            else
            {
                try
                {
                    this.StopListening();

                    this.receiveControllerDataSocket = new UdpReceiveSocket(this.receiveHandler, this.engineSettings.ReceiveSocketPort);
                    this.receiveControllerDataSocket.Listen();
                    this.controllerArchive.Enabled = true;

                    this.receiveRefreshSocket = new UdpReceiveSocket(this.receiveRefreshHandler, this.engineSettings.SendSocketPort);
                    this.receiveRefreshSocket.Listen();
                }
                catch (Exception)
                {
                    throw; // Rethrow
                }
            }
        }

        /// <summary>
        /// Stops the receive socket.
        /// </summary>
        public void StopListening()
        {
            if (this.receiveRefreshSocket != null)
            {
                this.receiveRefreshSocket.Close();
            }

            if (this.receiveControllerDataSocket != null)
            {
                this.receiveControllerDataSocket.Close();
            }

            this.controllerArchive.Enabled = false;
        }

        /// <summary>
        /// Starts the refresh communication.
        /// </summary>
        public void StartRefreshCommunication()
        {
            if (this.isServer == true)
            {
                this.refreshCommunicationTimer.Interval = this.AutoRefreshCommunicationInterval;
                if (this.refreshCommunicationTimer.Enabled == false)
                {
                    this.refreshCommunicationTimer.Start();
                }
            }
            else
            {
                this.engineSettings.AutoRefreshEnabled = true;
                this.engineSettings.Save();
            }
        }

        /// <summary>
        /// Stops the refresh communication.
        /// </summary>
        public void StopRefreshCommunication()
        {
            if (this.isServer == true)
            {
                if (this.refreshCommunicationTimer.Enabled == true)
                {
                    this.refreshCommunicationTimer.Stop();
                }
            }
            else
            {
                this.engineSettings.AutoRefreshEnabled = false;
                this.engineSettings.Save();
            }
        }

        /// <summary>
        /// Sends a refresh communication request to all controllers in the current network.
        /// </summary>
        public void RefreshCommunication()
        {
            try
            {
                Evberen.Netmanage.Core.Communication.Provider.RefreshCommunication(this.netManageSendProtocol, this.commandSocket, 27127, this.engineSettings.IsP600 ? "127.0.0.1" : "255.255.255.255");
            }
            catch (Exception ex)
            {
                ErrorLog.WriteError(ex);
            }
        }

        /// <summary>
        /// Edits communication settings for controller with specified MAC address.
        /// </summary>
        /// <param name="macAddress">Mac address of the controller to edit.</param>
        /// <param name="user">New user name of the controller.</param>
        /// <param name="password">New password of the controller.</param>
        /// <param name="ipAddress">New IP address of the controller.</param>
        /// <param name="ipAddressMode">Mode of the IP address.</param>
        /// <param name="subnetMask">New subnetmask.</param>
        /// <param name="subnetMaskMode">Mode of the subnetmask.</param>
        /// <param name="gateway">New gateway.</param>
        /// <param name="gatewayMode">Mode of the gateway.</param>
        /// <param name="netbios">New netbios.</param>
        /// <param name="netbiosMode">Mode of the netbios name.</param>
        /// <returns>True if controllers communication settings were edited successfully.</returns>
        public bool EditCommunication(string macAddress, string user, string password,
                                      string ipAddress, int ipAddressMode, 
                                      string subnetMask, int subnetMaskMode, 
                                      string gateway, int gatewayMode, 
                                      string netbios, int netbiosMode)
        {
            bool sent = false;
            try
            {
                // Add elements to send protocol.
                NetManageSendProtocol sendProtocol =
                    new NetManageSendProtocol(macAddress, 1002, this.engineSettings.ProtocolVersion);
                sendProtocol.AddElement(user);
                sendProtocol.AddElement(password);
                sendProtocol.AddElement(ipAddress);
                sendProtocol.AddElement(ipAddressMode.ToString(NetmanageConvertingCultureInfo.Instance));

                sendProtocol.AddElement(subnetMask);
                sendProtocol.AddElement(subnetMaskMode.ToString(NetmanageConvertingCultureInfo.Instance));

                sendProtocol.AddElement(gateway);
                sendProtocol.AddElement(gatewayMode.ToString(NetmanageConvertingCultureInfo.Instance));

                sendProtocol.AddElement(netbios);
                sendProtocol.AddElement(netbiosMode.ToString(NetmanageConvertingCultureInfo.Instance));

                // Send data
                sent = sendProtocol.SendTo(this.commandSocket, 27127, this.engineSettings.IsP600 ? "127.0.0.1" : "255.255.255.255");
            }
            catch (Exception ex)
            {
                ErrorLog.WriteError(ex);
            }
            return sent;
        }

        /// <summary>
        /// Starts or ends pac drive signal for controller with specified MAC address.
        /// </summary>
        /// <param name="macAddress">Mac address of the controller for which to start the pac drive signal.</param>
        /// <param name="mode">Mode to use.</param>
        /// <param name="acceptMode">True to accept mode, false otherwise.</param>
        /// <returns>True when signal could be sent successfully.</returns>
        public bool PacDriveSignal(string macAddress, int mode, bool acceptMode)
        {
            bool sent = false;
            try
            {
                NetManageSendProtocol sendProtocol = 
                    new NetManageSendProtocol(macAddress, 1001, this.engineSettings.ProtocolVersion);
                CultureInfo nfi = NetmanageConvertingCultureInfo.Instance;
                sendProtocol.AddElement(acceptMode ? mode.ToString(nfi) : "0");
                int seconds =  this.engineSettings.SignalTimeout;
                sendProtocol.AddElement(seconds.ToString(nfi));
                sent = sendProtocol.SendTo(this.commandSocket, 27127, this.engineSettings.IsP600 ? "127.0.0.1" : "255.255.255.255");
            }
            catch (Exception ex)
            {
                ErrorLog.WriteError(ex);
            }
            return sent;
        }
		#endregion

		#region IDisposable Members
		
        /// <summary>
		/// Releases the communication socket and the controller archive.
        /// </summary>
        /// <param name="disposing">Flag that specifies whether the object should 
        /// dispose all managed resources.</param>
		protected virtual void Dispose(bool disposing) 
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					this.commandSocket.Close();
                    this.refreshCommunicationTimer.Dispose();
                    this.engineSettings.Dispose();

					this.StopListening();
					
					if (this.controllerArchive != null)
					{
						this.controllerArchive.Dispose();
						this.controllerArchive = null;
					}
                    CoreConfiguration.Instance.Dispose();

                    if (this.killNetmanageMutex != null)
                    {
                        this.killNetmanageMutex.Close();
                    }
                }
			}
			this.disposed = true;
		}

        /// <summary>
        /// Releases all managed and unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Take the object off the finalization queue
            // to prevent finalization code for this object
            // from running a second time.
            GC.SuppressFinalize(this);
        }

		#endregion

		#region Private helping methods

		/// <summary>
		/// Determines whether the netmanage server is already running.
		/// </summary>
		/// <returns>True when netmanage server is running, false otherwise.</returns>
        private bool IsNetmanageServerRunning()
        {
            IntPtr hWnd = NativeMethods.FindWindow(null, this.engineSettings.NetmanageServerTitle);
            bool isRunning = !(IntPtr.Zero.Equals(hWnd));
            return isRunning;
        }

        /// <summary>
        /// Starts the netmanage server.
        /// </summary>
        /// <returns>True when netmanage server could be started, false otherwise.</returns>
        private static bool StartNetmanageServer()
        {
            string netmanageServerPath = CoreEntry.NetmanageServerPath;
            if (File.Exists(netmanageServerPath) == false)
            {
                netmanageServerPath = Path.Combine(Path.GetDirectoryName(typeof(CoreEntry).Assembly.Location), "PD-NetmanageServer.exe");

                if (File.Exists(netmanageServerPath) == false)
                    return false;
            }

            System.Diagnostics.Process process = System.Diagnostics.Process.Start(netmanageServerPath);
            if (process == null)
            {
                return false;
            }

            process.WaitForInputIdle();
            return true;
        }

        /// <summary>
        /// Creates a new kill netmanage tool exception.
        /// </summary>
        /// <returns>The new exception.</returns>
        private static CouldNotKillOldNetmanageToolException NewCouldNotKillOldNetmanageToolException()
        {
            string str = NetmanageResourceManager.Instance.GetString("err_CouldntKillOldNetmanageToolException", CultureInfo.CurrentUICulture);
            return new CouldNotKillOldNetmanageToolException(NetmanageResourceManager.Convert2NextLine(str));
        }
	
        #endregion

		#region Native Windows Methods
		internal class NativeMethods
		{
			[DllImport("user32.dll", EntryPoint = "FindWindow")]
			internal static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

			private NativeMethods()
			{
			}
		}
		#endregion

        /// <summary>
        /// Delegate for handling a received request.
        /// </summary>
        /// <param name="request">Data of the request.</param>
        public delegate void ReceiveHandler(Request request);
    }
}
