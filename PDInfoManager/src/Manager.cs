/*
 * Coordinates reads of parameters, application data, message loggers and SERCOS config info from a
 * connected controller into one XmlData store, and reports results and progress through events.
 * The Manager is a lazily created singleton, and its single communication driver and the two
 * reader objects are created on first use by InitForCommunication. Each Update...Start method
 * refuses to begin while ActiveCom marks another transfer. Otherwise it returns true, and the
 * outcome arrives later, when a driver or reader callback reaches the matching finish handler.
 * That handler resets ActiveCom and raises the result event together with
 * UpdateDataTransferFinished. A full update is a chain in which each finish handler starts the
 * next read, while errors and warnings collect in errorList and progress is scaled into fixed
 * permille bands.
 */
using System;
using System.Collections;
using System.Diagnostics;
using PDInfoManager.Exceptions;
using PDInfoManager.ApplicationData;
using Evberen.Utility.Logger;
using Evberen.Utility.Settings;
using Evberen.Utility;
using Evberen.Utility.Misc;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using Evberen.Com;
using System.Reflection;



namespace PDInfoManager
{
	/// <summary>
	/// The private constructor means the only instance comes from Instance. All transfer state
	/// lives in this one object: ActiveCom, udInternalProgress, errorList and the reader objects.
	/// </summary>
	public class Manager
	{
        /// <summary>
        /// Address value that selects modem handling. ConnectStart(string) switches to the modem
        /// timeout for it, and ConnectStart() sets up a modem connection when the offline IP
        /// parameter equals it.
        /// </summary>
        public const string MODEM_IP = "190.200.100.100";
        
        public enum ComPort { ComPort1, ComPort2 };

        /// <summary>
        /// These are passed as address and size to ParameterReader.ReadSingleStringParameterStart.
        /// The string that comes back becomes the ringstatus_parameter attribute of the SERCOS
        /// config info element.
        /// </summary>
        private const UInt32 LOGADDR_RINGSTATUS = 0x02020048;
        private const UInt32 SIZE_RINGSTATUS = 0x29;

		/// <summary>
		/// The field is volatile so that the first, unlocked null check in Instance sees an
		/// assignment made on another thread; syncRoot serialises the creation itself.
		/// </summary>
		private static volatile Manager instance = null;
		private static object syncRoot = new Object();    
        /// <summary>
        /// Stays null until InitForCommunication runs. The getters below check for that and answer
        /// with an empty string or not connected, but the Update...Start methods use it without a
        /// check.
        /// </summary>
        private static IComDriver driver;
        /// <summary>
        /// Holds the raw text from the latest driver callback until the matching bool overload of
        /// the finish handler converts it to XML.
        /// </summary>
        private static string messageloggerFile = null;
        /// <summary>
        /// Filled by OnReadSercosConfigInfoFinished or OnTransferFileToPCFinished, and inserted as
        /// inner XML by OnReadSingleStringParameterFinished.
        /// </summary>
        private static string sercosConfigInfoFile = null;

        private bool dataLoadedFromFile = false;
        /// <summary>
        /// The setter raises DataLoadedFromFileChanged on every assignment, even when the value
        /// stays the same.
        /// </summary>
        public bool DataLoadedFromFile {
            get { return dataLoadedFromFile; }
            set
            {
                dataLoadedFromFile = value;

                if (DataLoadedFromFileChanged != null)
                    DataLoadedFromFileChanged();
            }
        }


		/// <summary>
		/// Created together with ParamReader in InitForCommunication; both wrap the same driver.
		/// </summary>
		private ApplicationDataReader applicationDataReader;
        /// <summary>
        /// Makes InitForCommunication run its body at most once per instance.
        /// </summary>
        private bool isInit = false;
        /// <summary>
        /// Set by the two UpdateData*Start methods. When it is true, OnReadParameterFinished skips
        /// the message logger and goes straight to the firmware and SERCOS stage.
        /// </summary>
        private bool updateDataEverythingButMessagelogger = false;

        /// <summary>
        /// Collects Manager.Errors values during one full update, in the order they occur.
        /// UpdateDataContinue clears it and FireUpdateDataFinished hands out a copy. It can hold
        /// warnings next to a successful result and can hold the same value more than once.
        /// </summary>
        private ArrayList errorList = new ArrayList();

        /// <summary>
        /// Created in Init, so it already exists when Instance returns, before any communication
        /// has started.
        /// </summary>
        private XmlData xmlData = null;
        
        #region Events

        public delegate void DataLoadedFromFileEvent();
        /// <summary>
        /// A public delegate field rather than an event, so outside code can assign or invoke it
        /// directly; null means no listener.
        /// </summary>
        public DataLoadedFromFileEvent DataLoadedFromFileChanged = null;
        
        /// <summary>
        /// Started and Finished bracket each transfer. Finished is raised by each Fire...Finished
        /// helper, by Disconnect, by OnFatalComError and by a failed connect.
        /// </summary>
        public event EventHandler UpdateDataTransferStarted;
        public event EventHandler UpdateDataTransferFinished;

        public delegate void SimpleBoolDelegate(bool b);
        public event SimpleBoolDelegate ConnectStateChanged;

        public delegate void FatalComErrorHandler();
        public event FatalComErrorHandler FatalComError;

        public delegate void ProgressHandler(UInt32 permille);
        /// <summary>
        /// Reports progress in permille from 0 to 1000. During a full update each stage's own
        /// progress is mapped into its band from UpdateDataProgress.
        /// </summary>
        public event ProgressHandler CurrentComProgress;

        public event Manager.SimpleErrorResultHandler UpdateSercosConfigInfoFinished;
        public event Manager.SimpleResultHandler UpdateMessageLoggerFinished;
        public event Manager.ConnectResultHandler ConnectFinished;
        /// <summary>
        /// No separate success flag is passed; listeners judge the full update from the contents of
        /// the error list.
        /// </summary>
        public event Manager.ResultWithErrorListHandler UpdateDataFinished;
        public event Manager.SimpleErrorResultHandler UpdateParametersFinished;
        public event Manager.SimpleErrorResultHandler UpdateApplicationDataFinished;
		
        #endregion Events
        #region Update data & threads

        #region communitcation enums structures

        /// <summary>
        /// Names the running transfer, with NoCom meaning idle. Each Update...Start method refuses
        /// to begin unless the value is NoCom. The finish handlers switch on it, so a callback that
        /// arrives after a reset to NoCom raises no result event.
        /// </summary>
        private enum CT { NoCom, UdpateData, UpdateMessageLogger, UpdateParamters, UpdateSercosConfigInfo, UpdateApplicationData };
        /// <summary>
        /// Marks the step a full update has reached. The chain writes it as it advances, and only
        /// OnTransferFileToPCFinished reads it.
        /// </summary>
        private enum UpdateDataIP { ReadParameters, ReadMessagelogger, ReadSercosConfigInfo, ReadLicense, ReadApplicationData };

        /// <summary>
        /// Permille bands for the stages of a full update: application data 0 to 200, parameters
        /// 200 to 700, message logger 700 to 850, SERCOS config info 850 to 1000. Each band's
        /// maximum equals the next band's minimum, so the bands join without gaps.
        /// </summary>
        private class UpdateDataProgress
        {
            public static UInt32 Min = 0;
            public static UInt32 ApplicationDataReadMin = 0;
            public static UInt32 ApplicationDataReadMax = 200;
            public static UInt32 ParamReadMin = 200;
            public static UInt32 ParamReadMax = 700;
            public static UInt32 MlReadMin = 700;
            public static UInt32 MlReadMax = 850;
            public static UInt32 SCIReadMin = 850;
            public static UInt32 SCIReadMax = 1000;
            public static UInt32 Max = 1000;
        }

        private CT ActiveCom = CT.NoCom;
        private UpdateDataIP udInternalProgress = UpdateDataIP.ReadParameters;

        /// <summary>
        /// Stays null until InitForCommunication runs. UpdateParameterStart and the full update
        /// call into it without a check, so a connect or another call that runs
        /// InitForCommunication must come first.
        /// </summary>
        private ParameterReader ParamReader = null;

        #endregion communitcation enums structures

        private Manager()
        {
        }

        ~Manager()
        {
        }

        #region getVersion

        /// <summary>
        /// Runs InitForCommunication first, so it works before any connect and creates the driver
        /// if needed.
        /// </summary>
        public string GetWin2PDVersion()
        {
            this.InitForCommunication();
            return driver.GetWin2PDVersion();
        }

        #endregion getVersion

        /// <summary>
        /// Gibt das aktuelle Datum in der Form '2004-02-18 23:46:00' zurück
        /// </summary>
        public static string FormatDate() { return FormatDate(System.DateTime.Now); }

        /// <summary>
        /// Gibt das übergebene Datum in der Form '2004-02-18 23:46:00' zurück
        /// </summary>
        public static string FormatDate(DateTime dt) {
            // Milliseconds are appended only when they are non-zero: 23:46:00 with 0 ms, but
            // 23:46:00:250 with 250 ms. In a custom format the ':' stands for the time separator,
            // so the current culture's separator appears.
            return dt.ToString("yyyy-MM-dd HH:mm:ss" + (dt.Millisecond>0 ? ":fff" : ""));
        }

        public static string FormatDate(long iectime)
        {
            // Counts iectime as seconds from the Unix epoch built here, with no time-zone
            // conversion; 86400 gives midnight one day later. Values outside the DateTime range
            // make AddSeconds throw ArgumentOutOfRangeException.
            System.DateTime d = new DateTime(1970, 1, 1, 0, 0, 0, 0, (new System.Globalization.CultureInfo("en")).Calendar);
            d = d.AddSeconds(iectime);
            return FormatDate(d);
        }

        /// <summary>
        /// Gibt die Assembly Datei des PDInfoManager's zurück
        /// (Hilfsfunktion, um z.B. auf die versionsnummer zugreifen zu können)
        /// </summary>
		public static Assembly Assembly
		{
			get
			{
				return typeof( Manager ).Assembly ;
			}
		}
	
        /// <summary>
        /// Gibt den Pfad zurück von der Anwendung
        /// (Hilfsfunktion, um z.B. auf das Doc-Verzeichnis relativ arbeiten zu können)
        /// </summary>
		public static string Path
		{
			get
			{
				// Returns the directory of the file the assembly was loaded from, taken from
				// Assembly.Location.
				Assembly as1 = typeof( Manager ).Assembly; 
				string s = as1.Location ;
				return System.IO.Path.GetDirectoryName( s );
			}
		}

        public static string ExternalResourcePath
        {
            get 
            {
                return "";
            }
        }

        /// <summary>
        /// Diese Funktion decodiert einen Firmware-Versionsstring
        /// und liefert ein entsprechendes bool.
        /// </summary>
        /// <param name="version">Der Versionsstring im Format V%02d.%02d.%02d.</param>
        public static bool DecodePacDriveFirmwareVersion(string version, ref UInt16 major, ref UInt16 minor, ref UInt16 patch)
        {
            // Versionsstring Format überprüfen: V00.00.00 oder V%02d.%02d.%02d
            try
            {
                // Reads fixed positions: characters 1-2, 4-5 and 7-8, so "V01.16.40" gives 1, 16
                // and 40. The characters at positions 0, 3 and 6 are not checked, and text after
                // position 8 is ignored. A null string, a too-short string or a non-numeric pair
                // throws, and the catch turns that into false. Values parsed before the failing
                // pair keep their new values in the ref arguments.
                major = System.UInt16.Parse(version.Substring(1, 2));
                minor = System.UInt16.Parse(version.Substring(4, 2));
                patch = System.UInt16.Parse(version.Substring(7, 2));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool ComparePacDriveFirmwareVersion(UInt16 lmajor, UInt16 lminor, UInt16 lpatch, 
                                                  UInt16 rmajor, UInt16 rminor, UInt16 rpatch)
        {
            // True when the left version is greater than or equal to the right one, compared by
            // major, then minor, then patch. For example, 0.16.40 against 0.16.40 is true, 0.16.39
            // against 0.16.40 is false, and 1.0.0 against 0.16.40 is true.
            return ((lmajor > rmajor) ||
                   ((lmajor == rmajor) && (lminor > rminor)) ||
                   ((lmajor == rmajor) && (lminor == rminor) && (lpatch >= rpatch)));
        }

        /// <summary>
        /// Returns false only when another transfer is active. Every other path returns true, and
        /// the outcome goes out through UpdateSercosConfigInfoFinished, either at once or after the
        /// driver's callbacks. Needs the driver created by InitForCommunication.
        /// </summary>
        public bool UpdateSercosConfigInfoStart()
        {
            if (this.ActiveCom != CT.NoCom)
            {
                return false;
            }

            this.ActiveCom = CT.UpdateSercosConfigInfo;

            FireUpdateDataTransferStarted();

            string firmwareVersion = driver.GetActiveFWVersion();
            UInt16 major = 0;
            UInt16 minor = 0;
            UInt16 patch = 0;
            if (DecodePacDriveFirmwareVersion(firmwareVersion, ref major, ref minor, ref patch))
            {
                // Firmware 00.16.40 or newer is asked for its SERCOS config info. The answer
                // arrives in OnReadSercosConfigInfoFinished, which then starts the ring-status
                // read.
                if (ComparePacDriveFirmwareVersion(major, minor, patch, 0, 16, 40))
                {
                    if (!driver.ReadSercosConfigInfoStart())
                    {
                        this.ActiveCom = CT.NoCom;
                        this.FireUpdateSercosConfigInfoFinished(false, Errors.CouldntStartCommunication);
                    }

                    return true;
                }
                else
                {
                    // Wenn existierende alte Firmware, dann leeres SercosConfigInfo verwenden,
                    // ansonsten mit Fehler zurückkehren
                    XmlDocument doc = new XmlDocument();
                    // Older firmware gets a placeholder element with available="false" and the
                    // firmware string, and the request ends as successful without any driver read.
                    doc.LoadXml("<sercosconfiginfo available=\"false\" fwversion=\"" + firmwareVersion + "\"></sercosconfiginfo>");
                    this.xmlData.SetSercosConfigInfo(doc.DocumentElement);

                    this.ActiveCom = CT.NoCom;
                    this.FireUpdateSercosConfigInfoFinished(true, Errors.NoErr);
                    return true;
                }
            }
            else
            {
                this.ActiveCom = CT.NoCom;
                // Reached when the firmware string cannot be decoded; the failure is reported at
                // once, yet the method still returns true.
                this.FireUpdateSercosConfigInfoFinished(false, Errors.ReadSCI);
                return true;
            }
        }

		public bool UpdateParameterStart()
		{
            if (this.ActiveCom != CT.NoCom)
                return false;

            // The result arrives in the UpdateParamters case of OnReadParameterFinished, which
            // resets ActiveCom and raises UpdateParametersFinished.
            FireUpdateDataTransferStarted();

            this.ActiveCom = CT.UpdateParamters;
            this.ParamReader.ReadParametersStart();

            return true;
		}

        public bool UpdateApplicationDataStart()
        {
            if (this.ActiveCom != CT.NoCom)
            {
                return false;
            }

            FireUpdateDataTransferStarted();

            this.ActiveCom = CT.UpdateApplicationData;
            // Completion arrives in the UpdateApplicationData case of
            // OnReadApplicationDataFinished; progress is forwarded there without scaling.
            this.applicationDataReader.ReadApplicationDataStart();

            return true;
        }
		
		public void Disconnect()
		{
            // ConnectStateChanged(false) is raised even when no driver exists yet.
            FireConnectStateChanged(false);

            if (driver == null)
                return;

            // After the reset to NoCom, late finish callbacks of the aborted transfer fall through
            // their switches without raising result events.
            if (this.ActiveCom != CT.NoCom)
                this.ActiveCom = CT.NoCom;

            driver.Disconnect();

            FireUpdateDataTransferFinished();
		}

        public bool IsConnected
        {
            get
            {
                if (driver == null)
                    return false;

                return driver.IsConnected;
            }
        }

        public bool UpdateMessageLoggerStart()
        {
            if(this.ActiveCom != CT.NoCom)
                return false;

            FireUpdateDataTransferStarted();

            this.ActiveCom = CT.UpdateMessageLogger;

            // If the driver refuses to start, UpdateMessageLoggerFinished(false) is raised at
            // once, but the method still returns true; false means only that another transfer was
            // running.
            if(!driver.ReadMessageLoggerStart())
            {
                this.ActiveCom = CT.NoCom;
                FireUpdateMessageLoggerFinished(false);
            }
            
            return true;
        }


        /// <summary>
        /// Connects through the given port without raising UpdateDataTransferStarted.
        /// OnConnectFinished raises ConnectFinished and ConnectStateChanged when the driver reports
        /// back.
        /// </summary>
        public void ConnectStart(Evberen.Com.ComPort port)
        {
            InitForCommunication();
            driver.ConnectStart(port);
        }

        /// <summary>
        /// Builds the connection settings from the driver's dialog parameters and then connects.
        /// For TCP/IP or void gateway types, the GUID of the current description selects TCP/IP,
        /// modem or serial settings taken from its offline parameters. In all other cases the XML
        /// dialog parameters are read and written back as they are.
        /// </summary>
        public void ConnectStart()
        {
            InitForCommunication();

            string description = "PD-Diagnostics";
            bool initgtw = false;
            driver.SetDontInitGateway(initgtw);

            // dialog parameter vom pdali.com holen
            Evberen.Com.IDialogParameters diag = driver.GetDialogParameters();

            // INITIALIZE CONNECTION
            // Wenn Parameter über PDALI kommen, dann müssen diese an pdali übergeben werden, ansonsten alle diagparameter an pdali
            Evberen.Com.IDialogParameters dlgOut = diag;

            bool convert = false;
            Evberen.Com.GatewayParameterTypes partype = dlgOut.pgpOut.Type;
            if (partype == Evberen.Com.GatewayParameterTypes.GC_TCPIP || partype == Evberen.Com.GatewayParameterTypes.GC_VOID)
            {
                // parameter speziell aufbereiten

                // IP Adresse von offlineparameter holen
                Evberen.Com.IParameterDesc offlineparIp = dlgOut.pddCurrent.GetParameterById(1001);
                // The string value of parameter id 1001 is used as the IP address and compared
                // with MODEM_IP to choose between a TCP/IP and a modem connection.
                string ipaddr = offlineparIp.GetParameter().GetStringValue();

                // nach Client GUID Unterscheiden
                Guid guid = dlgOut.pddCurrent.GetGUID();
                if (guid == new Guid("{557de2f1-b3d3-11d2-81d9-006008e7de53}") && ipaddr != MODEM_IP)
                {
                    diag.SetTcpIpConnection(ipaddr, description);
                    convert = true;
                }
                else if (guid == new Guid("{557de2f1-b3d3-11d2-81d9-006008e7de53}") && ipaddr == MODEM_IP)
                {
                    diag.SetModemConnection(description);
                    convert = true;
                }
                else if (guid == new Guid("{2f73fe51-c191-11d2-9a96-006008e7de53}"))
                {
                    Evberen.Com.IParameterDesc offlineparPort = dlgOut.pddCurrent.GetParameterById(1000);
                    // The display text of parameter id 1000 holds the port and may contain letters
                    // around the number.
                    string port = offlineparPort.GetParameter().GetValueText();

                    // Replace all non-numeric chars
                    for (char c = (char)32; c < 255; c++)
                    {
                        if (c >= '0' && c <= '9')
                            continue;

                        port = port.Replace(c.ToString(), "");
                    }
                    
                    Evberen.Com.ComPort comPort = (Evberen.Com.ComPort)(Int32.Parse(port));

                    diag.SetSerialConnection(comPort, description);
                    convert = true;
                }
            }
            
            // No connection type was set above, so the dialog's XML parameters are copied back
            // unchanged before connecting.
            if (!convert)
            {
                XmlDocument xdiag = dlgOut.GetXmlDialogParameters();
                diag.SetXmlDialogParameters(xdiag);
            }

            // CONNECT
            //call pdali com
            driver.ConnectStart();
        }

        /// <summary>
        /// Returns an empty string until InitForCommunication has created the driver, and likewise
        /// for the other getters below.
        /// </summary>
        public string GetActiveFWVersion()
        {
            if (driver != null)
                return driver.GetActiveFWVersion();

            return "";
        }
        public string GetActiveControllerType()
        {
            if (driver != null)
                return driver.GetActiveControllerType();

            return "";
        }
        public string GetComParAsBase64()
        {
            if (driver == null)
                return "";

            return driver.GetCommunicationParametersAsBase64();
        }
        public void SetComParFromBase64(string base64)
        {
            // Creates the driver first if needed, so the parameters can be applied before any
            // connect.
            InitForCommunication();
            driver.SetCommunicationParametersFromBase64(base64);
        }
        public string GetComParInstanceName()
        {
            if (driver == null)
                return "";

            return driver.GetCommunicationParametersInstanceName();
        }

        public void ConnectStart(string ipAddress)
        {
            // Raises UpdateDataTransferStarted, and OnConnectFinished raises the matching Finished
            // event only on failure. The timeouts come from the user settings file, with defaults
            // of 10000 and 30000.
            FireUpdateDataTransferStarted();

            InitForCommunication();
            uint timeout = (uint)SettingsManager.UserFile.Get("communication", "user_timeout", 10000);
            driver.SetGatewayClientTimeout((Int32)timeout);
            // For the modem address, the modem timeout replaces the user timeout set just above.
            if (ipAddress.CompareTo(MODEM_IP) == 0)
            {
                // typische Modem Timeouts 30 bis 60 Sekunden
                uint modem_timeout = (uint)SettingsManager.UserFile.Get("communication", "modem_timeout", 30000);
                driver.SetGatewayClientTimeout((Int32)modem_timeout);
            }
            driver.ConnectStart(ipAddress);
        }

        public void ReConnect()
        {
            // Raises UpdateDataTransferStarted and creates the driver if needed before restarting
            // the connection.
            FireUpdateDataTransferStarted();

            InitForCommunication();
            driver.ReConnectStart();
        }

        #region public properties

        public XmlData Data
        {
            get
            {
                return xmlData;
            }
        }

        public void SaveData(string filename)
        {
            try
            {
                // Any exception from XmlData.Save is wrapped in a DataException that carries the
                // file name.
                xmlData.Save(filename);
            }
            catch (Exception ex)
            {
                throw new DataException("Error while saving Data to '" + filename + "'", ex, filename);
            }
        }
        
        public void LoadData(string filename)
        {
            // Exceptions from XmlData.Load reach the caller without wrapping.
            xmlData.Load(filename);
        }

        public void SaveMessageLogger(long timestamp, string filename)
        {
            try
            {
                // Converts the logger stored under timestamp to file text with
                // MessageloggerFile.XmlToFile and writes it. Any failure is wrapped in a
                // MessageLoggerException with the file name.
                File.Save(MessageloggerFile.XmlToFile(xmlData.GetMessageLogger(timestamp)), filename);
            }
            catch (Exception ex)
            {
                throw new MessageLoggerException("Error while writing messagelogger to '" + filename + "'", ex, filename);
            }
        }

        public void LoadMessageLogger(string filename)
        {
            try
            {
                // Each load gets the current tick count as its id attribute and is added with
                // AddMessageLogger.
                XmlNode node = MessageloggerFile.FileToXml(File.LoadString(filename), "id", System.DateTime.Now.Ticks.ToString());
                xmlData.AddMessageLogger(node);
            }
            catch (Exception ex)
            {
                throw new MessageLoggerException("Error while reading messagelogger from '" + filename + "'", ex, filename);
            }
        }

        public void SendViaMail(string destinationAddress)
        {
        }
        #endregion public properties

        public bool UpdateDataEverythingButMessageloggerStart()
        {
            // Runs the same chain as UpdateDataStart, except that OnReadParameterFinished skips
            // the message logger.
            this.updateDataEverythingButMessagelogger = true;

            return this.UpdateDataContinue();
        }

        public bool UpdateDataStart()
        {
            this.updateDataEverythingButMessagelogger = false;
            
            return this.UpdateDataContinue();
        }

        /// <summary>
        /// Full update chain: application data, then parameters, then the message logger unless
        /// skipped, then the firmware check and the SERCOS config info with its ring status. Each
        /// step is started from the previous step's finish handler, and FireUpdateDataFinished ends
        /// the chain. Returns false only while another transfer is active.
        /// </summary>
        private bool UpdateDataContinue()
        {
            if (this.ActiveCom != CT.NoCom)
                return false;

            FireUpdateDataTransferStarted();

            this.ActiveCom = CT.UdpateData;
            this.udInternalProgress = UpdateDataIP.ReadApplicationData;

            // Drops the errors and warnings of an earlier run and reports progress 0 before the
            // first read.
            this.errorList.Clear();
            FireConnectStateChanged(UpdateDataProgress.Min);

            Debug.WriteLine("Kommunikation läuft: " + driver.GetActiveControllerType() + "\n" + driver.GetActiveFWVersion());

            applicationDataReader.ReadApplicationDataStart();

            return true;
        }
       
        public static Manager Instance
        {
            get 
            {
                // Doppelt überprüfte Sperre: Synchronisierung nur erforderlich, wenn Instanz null ist, wodurch die Leistung
                // beeinträchtige wird, wenn die Instanz bereits erstellt wurde.
                if(instance == null) 
                {   
                    // The second null check inside the lock stops two threads that both passed the
                    // first check from each creating an instance. Init runs before the lock is
                    // released.
                    lock (syncRoot)
                    {
                        if(instance == null) 
                        {                        
                            instance = new Manager();
                            instance.Init();
                        }
                    }
                }

                return instance;
            }
        }

        public string FallbackIni
        {
            get
            {
                // Empty when no reader exists yet or when the last parameter read used no fallback
                // OV file.
                if (this.ParamReader != null && (this.ParamReader.FallbackVersionOVFile != null))
                    return this.ParamReader.FallbackVersionOVFile;
                else
                    return "";
            }
        }
        #region private Methods

        #region firing events

        // ConnectStateChanged Event
        private void FireConnectStateChanged(bool connected)
		{
			if (ConnectStateChanged != null)
                ConnectStateChanged(connected);
		}
		
		// This event can occur within diffrent COMs, and must abend all coms
		private void OnFatalComError(object sender) 
		{
            // Aborts whatever transfer is active. ActiveCom goes to NoCom first, so pending finish
            // callbacks raise no result events. Then FatalComError, ConnectStateChanged(false) and
            // UpdateDataTransferFinished are raised in that order. The stage finish handlers
            // return early on fatal errors and leave this cleanup to this handler.
            ActiveCom = CT.NoCom;

            if (FatalComError != null)
				FatalComError();
			
			FireConnectStateChanged(false);
            FireUpdateDataTransferFinished();
		}
		
		// CurrentComProgress Event
		private void FireConnectStateChanged(UInt32 permille)
		{ 
			// This overload raises CurrentComProgress with a permille value, not
			// ConnectStateChanged.
			if (CurrentComProgress != null)
				CurrentComProgress(permille);
		}

        private void FireUpdateSercosConfigInfoFinished(bool success, Errors error)
        {
            if (UpdateSercosConfigInfoFinished != null)
                UpdateSercosConfigInfoFinished(success, error);

            // Each Fire...Finished helper raises its own event first and then the general
            // UpdateDataTransferFinished.
            FireUpdateDataTransferFinished();
        }

        private void OnReadSercosConfigInfoFinished(object sender, bool success, Evberen.Com.Errors error, string sercosinfo)
        {
            // Keeps the driver's SERCOS text for OnReadSingleStringParameterFinished; the driver's
            // error code is not passed on.
            sercosConfigInfoFile = sercosinfo;
            OnReadSercosConfigInfoFinished(success);
        }

		private void OnReadSercosConfigInfoFinished(bool success)
        {
            // On success both cases read the ring-status string next, so the SERCOS result is
            // completed in OnReadSingleStringParameterFinished. On failure the transfer ends with
            // ReadSCI.
            switch (this.ActiveCom)
            {
                case CT.UpdateSercosConfigInfo:
                    if (success)
                        ParamReader.ReadSingleStringParameterStart(LOGADDR_RINGSTATUS, SIZE_RINGSTATUS);
                    else
                    {
                        this.ActiveCom = CT.NoCom;
                        this.FireUpdateSercosConfigInfoFinished(false, Errors.ReadSCI);
                    }
                    break;
                
                case CT.UdpateData:
                    // Progress jumps to 1000, the end of the SCI band, before the ring-status read
                    // starts.
                    FireConnectStateChanged(UpdateDataProgress.SCIReadMax);

                    if (success)
                        ParamReader.ReadSingleStringParameterStart(LOGADDR_RINGSTATUS, SIZE_RINGSTATUS);
                    else
                    {
                        this.ActiveCom = CT.NoCom;
                        FireUpdateDataFinished(false, Errors.ReadSCI);
                    }
                    break;
            }
        }

        private void OnReadSingleStringParameterFinished(bool success, ParameterReader.Errors error, string parvalue)
        {
            // The ring-status value goes into an attribute and the stored SERCOS text becomes the
            // element's inner XML, both by string concatenation. If LoadXml throws, the catch only
            // writes a debug message and xmlData keeps its previous SERCOS info. The outcome below
            // still uses the success flag of the read.
            if (success)
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml("<sercosconfiginfo ringstatus_parameter=\"" + parvalue + "\">" + sercosConfigInfoFile + "</sercosconfiginfo>");
                    xmlData.SetSercosConfigInfo(doc.DocumentElement);
                }
                catch (Exception ex)
                {
                    Debug.Write("Sercosconfiginfo konnte nicht in xml gewandelt werden: \n" + ex + "\nsercos config info file: " + sercosConfigInfoFile);
                }

            }

            // Ends either the full update or the single SERCOS request, with the reader's error
            // code translated to a Manager code.
            switch (this.ActiveCom)
            {
                case CT.UdpateData:
                    FireConnectStateChanged(UpdateDataProgress.Max);
                    ActiveCom = CT.NoCom;
                    FireUpdateDataFinished(success, TranslateParError(error));
                    break;

                case CT.UpdateSercosConfigInfo:
                    this.ActiveCom = CT.NoCom;
                    FireUpdateSercosConfigInfoFinished(success, TranslateParError(error));
                    break;

            }
        }
        
        private void FireUpdateApplicationDataFinished(bool success, Errors err)
        {
            if (UpdateApplicationDataFinished != null)
                UpdateApplicationDataFinished(success, err);

            FireUpdateDataTransferFinished();
        }

        private void FireUpdateParametersFinished(bool success, Errors err)
        {
            if (UpdateParametersFinished != null)
                UpdateParametersFinished(success, err);

            FireUpdateDataTransferFinished();
        }

        private void FireUpdateMessageLoggerFinished(bool success)
        {
            if (UpdateMessageLoggerFinished != null)
                UpdateMessageLoggerFinished(success);

            FireUpdateDataTransferFinished();
        }
        
        #endregion firing events
        #region translate Errors

        /// <summary>
        /// Maps each ParameterReader error to the Manager code of the same meaning, for example
        /// NoOvIniFound to NoIniFound. Any value not listed becomes UnknownError and produces a
        /// debug line.
        /// </summary>
        private Errors TranslateParError(ParameterReader.Errors error)
        {
            switch (error)
            {
                case ParameterReader.Errors.Busy:
                    return Errors.Busy;
                case ParameterReader.Errors.ComReadParameterError:
                    return Errors.ReadParameterError;
                case ParameterReader.Errors.CouldNotReadCustomerScf:
                    return Errors.CouldNotReadCustomerScf;
                case ParameterReader.Errors.FatalComError:
                    return Errors.FatalComError;
                case ParameterReader.Errors.NoErr:
                    return Errors.NoErr;
                case ParameterReader.Errors.NoOvIniFound:
                    return Errors.NoIniFound;
                case ParameterReader.Errors.PdaliNotConnected:
                    return Errors.PdaliNotConnected;

                default:
                    Debug.WriteLine("Fehler beim übersetzen eines Errorcodes: " + error + " wurde nach Unknown Error übersetzt");
                    return Errors.UnknownError;
            }
        }

        /// <summary>
        /// The same mapping for application data errors; values not listed become UnknownError.
        /// </summary>
        private Errors TranslateApplicationDataError(ApplicationDataReader.Errors error)
        {
            switch (error)
            {
                case ApplicationDataReader.Errors.Busy:
                    return Errors.Busy;
                case ApplicationDataReader.Errors.ApplicationError:
                    return Errors.ApplicationDataApplicationError;
                case ApplicationDataReader.Errors.CorruptedXmlFileContent:
                    return Errors.ApplicationDataCorruptedXmlFileContent;
                case ApplicationDataReader.Errors.SignOfLifeTimeout:
                    return Errors.ApplicationDataSignOfLifeTimeout;
                case ApplicationDataReader.Errors.FatalComError:
                    return Errors.FatalComError;
                case ApplicationDataReader.Errors.NoErr:
                    return Errors.NoErr;
                case ApplicationDataReader.Errors.PdaliNotConnected:
                    return Errors.PdaliNotConnected;

                default:
                    Debug.WriteLine("Fehler beim übersetzen eines Errorcodes: " + error + " wurde nach Unknown Error übersetzt");
                    return Errors.UnknownError;
            }
        }

        #endregion translate Errors

        /// <summary>
        /// Last stage of a full update, reached from the message logger handler or straight from
        /// the parameter handler. It runs the same firmware check as UpdateSercosConfigInfoStart,
        /// but every ending goes through FireUpdateDataFinished. Older firmware ends the update
        /// successfully with the placeholder element, and any exception from the driver or the XML
        /// is logged and reported as ReadSCI.
        /// </summary>
        private void ReadFirmwareVersionAndSercos()
        {
            try
            {
                // Progress 850, the start of the SCI band.
                FireConnectStateChanged(UpdateDataProgress.SCIReadMin);

            string firmwareVersion = driver.GetActiveFWVersion();
            UInt16 major = 0;
            UInt16 minor = 0;
            UInt16 patch = 0;
            if (DecodePacDriveFirmwareVersion(firmwareVersion, ref major, ref minor, ref patch))
            {
                if (ComparePacDriveFirmwareVersion(major, minor, patch, 0, 16, 40))
                {
                    if (!driver.ReadSercosConfigInfoStart())
                    {
                        this.ActiveCom = CT.NoCom;
                        FireUpdateDataFinished(false, Errors.CouldntStartCommunication);
                        return;
                    }
                    else
                    {
                        // On a successful start the chain continues in
                        // OnReadSercosConfigInfoFinished.
                        this.udInternalProgress = UpdateDataIP.ReadSercosConfigInfo;
                    }
                }
                else
                {
                    // Wenn existierende alte Firmware, dann leeres SercosConfigInfo verwenden,
                    // ansonsten mit Fehler zurückkehren
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml("<sercosconfiginfo available=\"false\" fwversion=\"" + firmwareVersion + "\"></sercosconfiginfo>");
                    this.xmlData.SetSercosConfigInfo(doc.DocumentElement);

                    this.ActiveCom = CT.NoCom;
                    FireUpdateDataFinished(true, Errors.NoErr);
                    return;
                }
            }
            else
            {
                this.ActiveCom = CT.NoCom;
                FireUpdateDataFinished(false, Errors.ReadSCI);
                return;
            }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteError(ex);
                this.ActiveCom = CT.NoCom;
                FireUpdateDataFinished(false, Errors.ReadSCI);
            }
        }
        #endregion private Methods
        #region init
        
        
        private void Init()
        {
            Console.WriteLine("PDInfoManager.Init() betreten");
            // Creates only the XmlData store; the driver is created later by InitForCommunication.
            this.xmlData = new XmlData();
        }

        private void InitForCommunication()
        {
            if (isInit == true)
                return;

            // The flag is set before any other work, so the body runs at most once even if a later
            // line throws.
            isInit = true;

            Debug.WriteLine("PDInfoManager.InitForCommunication() ausgeführt");

            // All communication goes through this one driver. Its events are routed to the
            // handlers below, and both readers are built on the same driver.
            driver = ComFactory.Instance.Create("pdali");
            driver.ConnectStartFinishedEvent += new ConnectStartHandler(OnConnectFinished);
            driver.ReadMessageLoggerFinishedEvent += new ReadMessageLoggerHandler(this.OnReadMessageLoggerFinished);
            driver.ReadSercosConfigInfoFinishedEvent += new ReadSercosConfigInfoHandler(this.OnReadSercosConfigInfoFinished);
            driver.TransferFileToPCFinishedEvent += new TransferFileToPCHandler(this.OnTransferFileToPCFinished);
            driver.FatalComErrorEvent += new Evberen.Com.FatalComErrorHandler(this.OnFatalComError);

            ParameterReader paramReader = new ParameterReader(driver);
            this.ParamReader = paramReader;

            // Reader callbacks land in the handlers that advance a full update or end a standalone
            // read.
            paramReader.OnReadParametersFinished += new ParameterReader.ReadParametersResultHandler(OnReadParameterFinished);
            paramReader.OnReadSingleStringParameterFinished += new ParameterReader.ReadSingelStringParameterResultHandler(OnReadSingleStringParameterFinished);
            paramReader.OnReadParametersProgress += new ParameterReader.ReadParametersProgressHandler(OnReadParameterProgress);

            applicationDataReader = new ApplicationDataReader(driver);
            applicationDataReader.OnReadApplicationDataFinished += new ApplicationDataReader.ReadApplicationDataResultHandler(OnReadApplicationDataFinished);
            applicationDataReader.OnReadApplicationDataProgress += new ApplicationDataReader.ReadApplicationDataProgressHandler(OnReadApplicationDataProgress);
        }

        #region private event firing methods

        // UpdateData Start/Stop Events/Fire Methods

        private void FireUpdateDataTransferStarted()
        {
            if (this.UpdateDataTransferStarted != null)
                this.UpdateDataTransferStarted(this, null);
        }

        private void FireUpdateDataTransferFinished()
        {
            if (this.UpdateDataTransferFinished != null)
                this.UpdateDataTransferFinished(this, null);
        }

        #endregion private event firing methods

        #region COM event handlers

        #region APPLICATION DATA
        private void OnReadApplicationDataFinished(bool success, ApplicationDataReader.Errors error)
        {
            // In a full update, a failed application data read does not end the chain: the
            // translated error is recorded and the parameters are read next. A fatal error returns
            // without touching ActiveCom and leaves the abort to OnFatalComError.
            switch (this.ActiveCom)
            {
                case CT.UdpateData:

                    FireConnectStateChanged(UpdateDataProgress.ApplicationDataReadMax);

                    if (success == false)
                    {
                        if (success == false && error == ApplicationDataReader.Errors.FatalComError)
                            return;

                        // The reader has already written an application error's message text to
                        // the connection log; the list holds only Errors values.
                        errorList.Add(TranslateApplicationDataError(error));
                    }

                    this.udInternalProgress = UpdateDataIP.ReadParameters;
                    this.ParamReader.ReadParametersStart();
                    
                    break;
                case CT.UpdateApplicationData:
                    this.ActiveCom = CT.NoCom;
                    FireUpdateApplicationDataFinished(success, TranslateApplicationDataError(error));
                    break;
            }
        }

        private void OnReadApplicationDataProgress(UInt32 permille)
        {
            // Scales the reader's progress into the 0 to 200 band during a full update, so 500
            // permille becomes 0 + 200*500/1000 = 100. A standalone application data read forwards
            // the value unchanged.
            if (this.ActiveCom == CT.UdpateData)
                FireConnectStateChanged(UpdateDataProgress.ApplicationDataReadMin +
                    ((UpdateDataProgress.ApplicationDataReadMax - UpdateDataProgress.ApplicationDataReadMin) * permille) / 1000);

            if (this.ActiveCom == CT.UpdateApplicationData)
                FireConnectStateChanged(permille);
        }
        #endregion APPLICATION DATA

        #region CONNECT	
        
        private void OnConnectFinished(object sender, bool success, Evberen.Com.ConnectErrors error)
		{
            // Raises ConnectFinished, then ConnectStateChanged, and raises
            // UpdateDataTransferFinished only when the connect failed.
            if (this.ConnectFinished != null)
                this.ConnectFinished(success, error);

            FireConnectStateChanged(success);
		
			if(!success)
            	FireUpdateDataTransferFinished();
		}
		
		private void OnTransferFileToPCFinished(object sender, bool success, Evberen.Com.Errors error, byte[] filecontent)
        {
            // && binds tighter than ||, so this runs during a full update at the ReadLicense step
            // or during any standalone SERCOS request. The bytes are converted to text with
            // BitConverterExt.BytesToString and kept in sercosConfigInfoFile.
            if (this.ActiveCom == CT.UdpateData && this.udInternalProgress == UpdateDataIP.ReadLicense || this.ActiveCom == CT.UpdateSercosConfigInfo)
            {
                sercosConfigInfoFile = BitConverterExt.BytesToString(filecontent);

                OnReadSercosConfigFileFinished(success);
            }
        }

        private void OnReadSercosConfigFileFinished(bool success)
        {
        }

        private void OnReadMessageLoggerFinished(object sender, bool success, string messagelogger)
        {
            // Keeps the raw logger text for the bool overload below.
            messageloggerFile = messagelogger;

            OnReadMessageLoggerFinished(success);
        }

        private void OnReadMessageLoggerFinished(bool success)
        {
            switch (this.ActiveCom)
            {
                // VORSICHT COPY PASTE :(
                case CT.UdpateData:
                    // In a full update, a failed read adds ReadMessageLogger but conversion is
                    // still tried, and a conversion failure adds the same code again. The list can
                    // therefore hold it twice, and the chain moves on to the firmware and SERCOS
                    // stage either way.
                    if (!success)
                        errorList.Add(Errors.ReadMessageLogger);

                    FireConnectStateChanged(UpdateDataProgress.MlReadMax);

                    try
                    {

                        XmlNode messageLogger = MessageloggerFile.FileToXml(messageloggerFile, "id", System.DateTime.Now.Ticks.ToString());
                        xmlData.AddMessageLogger(messageLogger);
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.WriteError(ex);
                        errorList.Add(Errors.ReadMessageLogger);
                    }

                    this.ReadFirmwareVersionAndSercos();

                    break;

                case CT.UpdateMessageLogger:
                    if (success)
                    {
                        // A standalone read stores the logger under the current tick count, which
                        // also becomes its id. A conversion failure turns the result into false.
                        long timestamp = DateTime.Now.Ticks;

                        try
                        {
                            XmlNode messageLogger = MessageloggerFile.FileToXml(messageloggerFile.ToString(), "id", timestamp.ToString());

                            xmlData.SetMessageLogger(messageLogger, timestamp);
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.WriteError(ex);
                            success = false;
                        }
                    }

                    this.ActiveCom = CT.NoCom;
                    this.FireUpdateMessageLoggerFinished(success);
                    break;
            }
		}
        private void OnReadParameterProgress(UInt32 permille)
        {
            // Scales the progress into the 200 to 700 band, so 500 permille gives 200 +
            // 500*500/1000 = 450. A standalone parameter read forwards the value unchanged.
            if(ActiveCom == CT.UdpateData)
                FireConnectStateChanged(UpdateDataProgress.ParamReadMin + 
                    ((UpdateDataProgress.ParamReadMax - UpdateDataProgress.ParamReadMin) * permille) / 1000);
            
            if(ActiveCom == CT.UpdateParamters)
                FireConnectStateChanged(permille);
        }

        private void FireUpdateDataFinished(bool success,  Errors err)
        {
            // PDInfoLastUpdated is stamped whenever a full update ends, successful or not. err is
            // added unless it is NoErr, and listeners get a copy of errorList, so the next Clear
            // in UpdateDataContinue does not change their list.
            this.xmlData.PDInfoLastUpdated = PDInfoManager.Manager.FormatDate();

            if (err != Errors.NoErr)
                errorList.Add(err);

            if (this.UpdateDataFinished != null)
                this.UpdateDataFinished(new ArrayList(errorList));
            
            FireUpdateDataTransferFinished();
        }

        private void OnReadParameterFinished(bool success, ParameterReader.Errors error)
        {
            switch (this.ActiveCom)
            {
                case CT.UdpateData:
                    // Progress 700. A fatal error returns without cleanup and leaves it to
                    // OnFatalComError; other failures are recorded and the chain goes on.
                    FireConnectStateChanged(UpdateDataProgress.ParamReadMax);
                    if (success == false)
                    {
                        if (success == false && error == ParameterReader.Errors.FatalComError)
                            return;

                        errorList.Add(TranslateParError(error));
                    }

                    // Evtl. Warnungen
                    if (!ParamReader.CustomerScfFound)
                        errorList.Add(TranslateParError(ParameterReader.Errors.CouldNotReadCustomerScf));

                    if (ParamReader.FallbackVersionOVFile != null)
                        errorList.Add(Errors.FallbackIni);

                    // The message logger is read unless the variant without it was started. If the
                    // driver refuses to start, the update ends with CouldntStartCommunication.
                    if (!updateDataEverythingButMessagelogger)
                    {
                        FireConnectStateChanged(UpdateDataProgress.MlReadMin);

                        if (!driver.ReadMessageLoggerStart())
                        {
                            this.ActiveCom = CT.NoCom;
                            FireUpdateDataFinished(false, Errors.CouldntStartCommunication);
                            break;
                        }
                        else
                        {
                            this.udInternalProgress = UpdateDataIP.ReadMessagelogger;
                        }
                    }
                    else
                        this.ReadFirmwareVersionAndSercos();
                    break;


                case CT.UpdateParamters:
                    // A standalone parameter read ends here and reports through
                    // UpdateParametersFinished.
                    this.ActiveCom = CT.NoCom;
                    this.FireUpdateParametersFinished(success, TranslateParError(error));
                    break;
            }
        }

		#endregion Connect
		
		#endregion COM event handlers
		#endregion init
        #endregion Update data & threads
        public enum ConnectErrors
        {
            noErr, internalError, cantReach3SGateway, cantOpenChannel, noDetails
        };

  		public delegate void ConnectResultHandler( bool success, Evberen.Com.ConnectErrors error );

        #region Fehlercodes

        /// <summary>
        /// Fehlercodes, die bei der Enqueue gesetzt werden.
        /// Diese Werte können in der UI auf die Meldungen gemappt werden.
        /// </summary>
        public enum Errors
        {
            /// <summary>
            /// NoErr is never added to errorList. FallbackIni and CouldNotReadCustomerScf are added
            /// as warnings while the update can still succeed.
            /// </summary>
            NoErr, PdaliNotConnected, Busy, CouldNotReadCustomerScf, NoIniFound, FallbackIni, ReadParameterError, FatalComError, UnknownError, ReadMessageLogger, ReadSCI,
            CouldntStartCommunication, ApplicationDataSignOfLifeTimeout, ApplicationDataCorruptedXmlFileContent, ApplicationDataApplicationError
        }
        #endregion Fehlercodes

        public delegate void SimpleResultHandler(bool success);
        public delegate void SimpleErrorResultHandler(bool success, Errors err);
        /// <summary>
        /// Receives a copy of errorList, holding boxed Manager.Errors values in the order they were
        /// added.
        /// </summary>
        public delegate void ResultWithErrorListHandler(ArrayList errors);
       

		
	}
}
