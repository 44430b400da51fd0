/*
 * Reads application data from a connected device through an IComDriver and hands it as one XML
 * document to Manager.Instance.Data. A start call checks the connection and idle state, then a 10
 * ms timer runs the sequence: check that the IEC program runs, read a descriptor for version and
 * marker area address, exchange commands through the marker area, and read each data element file.
 * Every driver request is asynchronous: the code sets ActiveCom and resets flags, starts the
 * request, and spins on Application.DoEvents until a driver event handler or OnFatalComError sets
 * the finished flag. Results and permille progress leave through two events.
 */
using System;
using Evberen.Com;
using System.Xml;
using Evberen.Utility.Misc;
using PDInfoManager.Exceptions;
using Evberen.Utility.Logger;

namespace PDInfoManager.ApplicationData
{
    public class ApplicationDataReader
    {
        /// <summary>
        /// Highest descriptor major version that ReadMarkerStartAddress accepts; a greater one ends
        /// the run with IncompatibleVersionErr.
        /// </summary>
        public const int  MaximumAccepptedVersion = 1;


        /// <summary>
        /// Leading byte of every AnyServiceStart request built in this class; the second byte picks
        /// the operation, such as the marker area read (1) or write (2) below.
        /// </summary>
        const Byte LZS_EVBEREN_SERVICE = 0xE0;
        const Byte LZS_EVBEREN_M_AREA_READ = 1;
        const Byte LZS_EVBEREN_M_AREA_WRITE = 2;
        const Byte LZS_OK = 0;
        const Byte LZS_ABORT = 0x80;

        /// <summary>
        /// Set once in the constructor from the user settings; WriteCommandAndWait restarts this
        /// span each time the device's sign of life changes.
        /// </summary>
        private readonly TimeSpan responseTimeout;
        /// <summary>
        /// Share of the element list reached, count/total from ReadAllData: 0.75 for the 3rd of 4
        /// elements. While it is 0, command polling reports only ApplicationDataReadMin (100).
        /// </summary>
        private double partialReadDataElements = 0;
        #region user access functions/members
        /// <summary>
        /// PdaliNotConnected, Busy, UnknownErr and FatalComError go only to the result event; the
        /// others are stored in lastError during a run.
        /// </summary>
        public enum Errors
        {
            NoErr,
            PdaliNotConnected,
            Busy,
            SignOfLifeTimeout,
            CorruptedXmlFileContent,
            ApplicationError,
            UnknownErr, 
            IncompatibleVersionErr,
            FatalComError
        }

        /// <summary>
        /// Init resets lastError only on an accepted start, so after a rejected start this still
        /// holds the previous run's value.
        /// </summary>
        public Errors LastError
        {
            get { return lastError; }
        }

        public String IECApplicationErrorMessage
        {
            get { return iecApplicationErrorMessage; }
        }

        /// <summary>
        /// True only when a run ends with lastError NoErr.
        /// </summary>
        public bool AreApplicationDataAvailable
        {
            get { return areApplicationDataAvailable; }
        }

        /// <summary>
        /// Returns at once. A missing connection or an outstanding request is reported through the
        /// result event on the calling thread; otherwise the work is left to a timer.
        /// </summary>
        public void ReadApplicationDataStart()
        {
            isFatalComError = false;
            // Earlier data count as unavailable from here on, even if this start is rejected.
            areApplicationDataAvailable = false;

            if (driver.IsConnected == false)
            {
                TriggerResultHandler(false, Errors.PdaliNotConnected);
            }
            else if (ActiveCom != ComState.NoCom)
            {
                TriggerResultHandler(false, Errors.Busy);
            }
            else
            {
                TriggerProgress(UpdateDataProgress.Min);
                Init();
                // A new timer per start; OnStartTimer stops it on the first tick, so the sequence
                // runs once, about 10 ms later, on the timer's thread.
                startTimer = new System.Timers.Timer();
                startTimer.Elapsed += OnStartTimer;
                startTimer.Interval = 10;
                startTimer.Start();
            }
        }

        #endregion

        #region internal < worker thread > functions/members

        /// <summary>
        /// The outstanding request. Driver handlers drop events that don't match it, any value but
        /// NoCom makes a new start report Busy, and OnFatalComError acts only while it isn't NoCom.
        /// </summary>
        private ComState ActiveCom = ComState.NoCom;

        private IComDriver driver;

        /// <summary>
        /// The three marker blocks live as long as the object, so sign of life and command id keep
        /// counting from run to run.
        /// </summary>
        public ApplicationDataReader(IComDriver communicator)
        {
            driver = communicator;
            driver.TransferFileToPCFinishedEvent += OnTransferFileToPCFinished;
            driver.TransferFileToPCProgressEvent += OnTransferFileToPCProgress;
            driver.FatalComErrorEvent += OnFatalComError;
            driver.AnyServiceFinishedEvent += OnAnyServiceFinished;
            markerIn = new ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN();
            // Random starting values; the cast on the next line keeps only the low 16 bits of the
            // command id.
            markerIn.diPddSignOfLife = new System.Random().Next();
            markerIn.uiCmdId = (ushort)(new System.Random().Next());
            markerOut = new ST_PDDIAG_TO_APPLICATION_MARKERAREA_OUT();
            markerInOut = new ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN_OUT();

            // int.Parse throws if the stored setting isn't a whole number, so construction fails;
            // "30" is passed as the default.
            int responseTimeoutSeconds = int.Parse(Evberen.Utility.Settings.SettingsManager.UserFile.Get("communication", "applicationdata_responsetimeout_seconds", "30"));
            responseTimeout = TimeSpan.FromSeconds(responseTimeoutSeconds);
        }


        private String iecApplicationErrorMessage = "";
        /// <summary>
        /// Starting at -1 lets the first progress of 0 through.
        /// </summary>
        private long lastProgress = -1;

        /// <summary>
        /// Clears error text, lastError and the handshake flags so results of an earlier run can't
        /// end the new run's waiting loops.
        /// </summary>
        private void Init()
        {
            iecApplicationErrorMessage = "";
            lastError = Errors.NoErr;
            isFatalComError = false;
            isAnyServiceFinished = false;
            isAnyServiceSuccessfull = false;
            isIecProgramRunning = false;
            isReadFileFinished = false;
            isReadFileSuccesfull = false;
        }

        /// <summary>
        /// Each step is chained with &amp;&amp;, so it runs only if every earlier one succeeded;
        /// the branch below is then chosen from lastError, not from success.
        /// </summary>
        private void ReadApplicationDataStartInternal()
        {
            try
            {

                bool success = true;

                success = success && IsIecProgrammRunning();
                // diag_com.pd must be read first: it supplies the version and the marker area
                // address that every marker access uses.
                success = success && ReadFile("ram0:\\diag_com.pd") && ReadMarkerStartAddress(readFileContent);

                if (success)
                {
                    success = success && ReadMarker();
                    // The device's busy flag, just read, must be clear before a command is
                    // written.
                    success = success && (markerInOut.xInterfaceBusy == false);
                    // Command 1 with argument 0 must complete before ReadAllData reads the element
                    // list from dc_data.pd.
                    success = success && WriteCommandAndWait(1, 0, responseTimeout);
                    success = success && ReadAllData();
                    // Writes the in-out block with busy cleared, whether or not the reads
                    // succeeded; its result is not checked.
                    WriteInOut(false, "", 0);
                }

                // Corrupted content is still handed on, because ReadDataElement wrapped the raw
                // text in a corrupted_file_content node.
                if (success || lastError == Errors.CorruptedXmlFileContent)
                {
                    try { Manager.Instance.Data.SetApplicationData(xmlAllData.DocumentElement); }
                    catch { success = false; }
                }

                // Progress reaches the maximum on every path that gets here, failures included.
                TriggerProgress(UpdateDataProgress.Max);

                // OnFatalComError has already sent FatalComError, so no second result is raised.
                if (isFatalComError) return;



                if (lastError == Errors.NoErr)
                {
                    areApplicationDataAvailable = true;
                    TriggerResultHandler(true, lastError);
                }
                else
                {
                    areApplicationDataAvailable = false;
                    // Stays empty for errors without a case below.
                    string str = "";
                    switch (lastError)
                    {
                        case Errors.SignOfLifeTimeout:
                            str = Evberen.Utility.MultiLanguage.MultiLanguageManager.Instance.GetResourceString(this, "comlog_signoflifetimeout");
                            break;
                        case Errors.CorruptedXmlFileContent: 
                            str = Evberen.Utility.MultiLanguage.MultiLanguageManager.Instance.GetResourceString(this, "comlog_corruptedxmlcontent"); 
                            break;
                        case Errors.ApplicationError: 
                            str = iecApplicationErrorMessage;
                            break;
                        case Errors.IncompatibleVersionErr: 
                            str = Evberen.Utility.MultiLanguage.MultiLanguageManager.Instance.GetResourceString(this, "comlog_incompatibleversion");
                            break;
                        default: 
                            break;
                    }
                    if (str != null) Manager.Instance.Data.AddConnectionLogEntry(str, false);
                    // The first argument is true even with an error; false is used only for
                    // rejected starts, exceptions and fatal com errors.
                    TriggerResultHandler(true, lastError);
                }




            }
            catch
            {
                // Any exception not caught by a lower step ends the run with UnknownErr.
                areApplicationDataAvailable = false;
                TriggerResultHandler(false, Errors.UnknownErr);
            }
        }

        /// <summary>
        /// Sends a request whose second byte is 11; OnAnyServiceFinished sets isIecProgramRunning
        /// when the Int16 at offset 2 of the reply is 1. A failed start, failed request or fatal
        /// error leaves it false.
        /// </summary>
        private bool IsIecProgrammRunning()
        {
            isIecProgramRunning = false;
            ActiveCom = ComState.ReadIecIsRunning;
            Byte[] data = new Byte[2];
            data[0] = LZS_EVBEREN_SERVICE;
            data[1] = 11;
            isAnyServiceFinished = false;
            isAnyServiceSuccessfull = false;
            if (driver.AnyServiceStart(data) == false)
                return false;
            // Pumps the message loop until OnAnyServiceFinished or OnFatalComError sets the
            // finished flag; every AnyServiceStart request here waits this way.
            while (isAnyServiceFinished == false && isFatalComError == false)
                System.Windows.Forms.Application.DoEvents();
            return isIecProgramRunning;

        }

               
        /// <summary>
        /// Command 2 with the element id puts the first chunk in dc_data.pd; while the in-out
        /// argument2 reads 1, command 3 appends the next chunk. For three chunks the flags read 1,
        /// 1, 0 and appl_data holds all three. On a parse failure lastError becomes
        /// CorruptedXmlFileContent, the raw text is wrapped in
        /// application_data/corrupted_file_content and false is returned.
        /// </summary>
        private bool ReadDataElement(int id)
        {
            bool success = true;
            string appl_data = "";
            // Null tells ReadAllData no document was built, as when a read fails before parsing.
            xmlDataElement = null;

            success = success && WriteCommandAndWait(2, id, responseTimeout);
            success = success && ReadFile("ram0:\\dc_data.pd");
            if (success)
            {
                // Copied because the next ReadFile overwrites readFileContent.
                appl_data = readFileContent;
                success = success && ReadMarker();
                if (success)
                    while (success && markerInOut.dwArgument2 == 1)          //if there is more data
                    {
                        success = success && WriteCommandAndWait(3, id, responseTimeout);
                        success = success && ReadFile("ram0:\\dc_data.pd");
                        if (success) appl_data += readFileContent;
                        success = success && ReadMarker();
                    }
            }

            if (success)
            {
                xmlDataElement = new XmlDocument();
                try
                {
                    xmlDataElement.LoadXml(appl_data);
                }
                catch
                {
                    try
                    {
                        this.lastError = Errors.CorruptedXmlFileContent;
                        xmlDataElement.AppendChild(xmlDataElement.CreateElement("application_data"));
                        XmlNode tmp = xmlDataElement.CreateElement("corrupted_file_content");
                        tmp.InnerText = appl_data;
                        xmlDataElement.DocumentElement.AppendChild(tmp);
                    }
                    catch
                    {
                    }
                    success = false;
                }
            }
           

            return success;

        }
        /// <summary>
        /// Builds xmlAllData: an application_data root with the descriptor's version attribute,
        /// then one imported root per listed element. Any exception is logged and returns false.
        /// </summary>
        private bool ReadAllData()
        {
            bool success = true;

            try
            {
                xmlAllData = new XmlDocument();
                XmlNode root = xmlAllData.AppendChild(xmlAllData.CreateElement("application_data"));
                XmlNode version_xml = root.Attributes.Append(xmlAllData.CreateAttribute("version"));
                version_xml.InnerText = this.version;

                success = success && ReadListOfDataElements();
                if (success)
                {
                    // With no data_element entries the loop never runs and the result is true with
                    // an empty root.
                    int total = listOfDataElements.DocumentElement.SelectNodes("data_element").Count;
                    int count = 1;
                    foreach (XmlNode n in listOfDataElements.DocumentElement.SelectNodes("data_element"))
                    {
                        partialReadDataElements = (double)count / (double)total;
                        count++;
                        String type = Evberen.Utility.Misc.XmlHelper.GetAttribute(n, "type", "");
                        String name = Evberen.Utility.Misc.XmlHelper.GetAttribute(n, "name", "");
                        String id = Evberen.Utility.Misc.XmlHelper.GetAttribute(n, "id", "-1");
                        // The loop goes on after a failure, and any failed element makes the
                        // result false. int.Parse throws when an id is not numeric.
                        success = ReadDataElement(int.Parse(id)) && success;
                        // Imported even after a parse failure; an element whose read failed
                        // before parsing has no document. If no document element exists, the
                        // exception is caught below and the method returns false.
                        if (xmlDataElement != null)
                            xmlAllData.DocumentElement.AppendChild(xmlAllData.ImportNode(xmlDataElement.DocumentElement, true));
                    }
                }

            }
            catch (Exception ex)
            {
                ErrorLog.WriteError(ex);
                return false;
            }

            return success;
        }

        /// <summary>
        /// A failed read or unparsable XML returns false without setting lastError.
        /// </summary>
        private bool ReadListOfDataElements()
        {
            bool success = true;
            try
            {
                success = success && ReadFile("ram0:\\dc_data.pd");
                if (success)
                {
                    try
                    {
                        listOfDataElements = new XmlDocument();
                        listOfDataElements.LoadXml(readFileContent);
                    }
                    catch
                    {
                        success = false;
                    }
                }
            }
            catch
            {
                return false;
            }

            return success;
        }

        private System.Timers.Timer startTimer = null;
        private Errors lastError = Errors.NoErr;
        private bool areApplicationDataAvailable = false;

        /// <summary>
        /// ActiveCom ReadFile makes OnTransferFileToPCFinished accept the completion; the text
        /// lands in readFileContent, which all reads share.
        /// </summary>
        private bool ReadFile(String path)
        {
            this.ActiveCom = ComState.ReadFile;
            isReadFileFinished = false;
            if (driver.TransferFileToPCStart(path) == false) return false;
            while (isReadFileFinished == false && isFatalComError == false)
                System.Windows.Forms.Application.DoEvents();
            return isReadFileSuccesfull;

        }

        /// <summary>
        /// A failed transfer leaves the previous text in place.
        /// </summary>
        String readFileContent = "";

        #region InternalVariables
        private bool isReadFileFinished = false;
        private bool isReadFileSuccesfull = false;
        private bool isAnyServiceFinished = false;
        private bool isAnyServiceSuccessfull = false;
        /// <summary>
        /// markerIn is only sent, markerOut only read, and markerInOut both sent and replaced by
        /// each ReadMarker.
        /// </summary>
        private ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN markerIn;
        private ST_PDDIAG_TO_APPLICATION_MARKERAREA_OUT markerOut;
        private ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN_OUT markerInOut;
        #endregion
        private enum ComState : int
        {
            NoCom = 0,
            ReadFile,
            ReadMarker,
            WriteMarker,
            ReadIecIsRunning
        }

        public delegate void ReadApplicationDataResultHandler(bool success, Errors error);
        public delegate void ReadApplicationDataProgressHandler(UInt32 permille);

        /// <summary>
        /// Permille bounds: 0 at start, 100 to 1000 for command polling, 1000 at the end.
        /// </summary>
        private class UpdateDataProgress
        {
            public static UInt32 Min = 0;
            public static UInt32 ApplicationDataReadMin = 100;
            public static UInt32 ApplicationDataReadMax = 1000;
            public static UInt32 Max = 1000;
        }

        public event ReadApplicationDataResultHandler OnReadApplicationDataFinished;
        public event ReadApplicationDataProgressHandler OnReadApplicationDataProgress;

        /// <summary>
        /// Content and success are stored before the finished flag, so ReadFile's waiting loop sees
        /// them once it exits.
        /// </summary>
        private void OnTransferFileToPCFinished(object sender, bool success, Evberen.Com.Errors error, Byte[] filecontent)
        {
            if (ActiveCom != ComState.ReadFile) return;
            if (success) readFileContent = BitConverterExt.BytesToString(filecontent);
            this.ActiveCom = ComState.NoCom;
            isReadFileSuccesfull = success;
            isReadFileFinished = true;
        }

        /// <summary>
        /// Stops first because the timer would keep firing every 10 ms while the long sequence
        /// runs.
        /// </summary>
        private void OnStartTimer(object sender, System.Timers.ElapsedEventArgs e)
        {
            startTimer.Stop();
            ReadApplicationDataStartInternal();
        }

        /// <summary>
        /// The root's version child must have a major version of at most MaximumAccepptedVersion;
        /// marker_area_start_address then gives the address. A missing version, bad XML or a
        /// missing or non-numeric address returns false with lastError untouched.
        /// </summary>
        private bool ReadMarkerStartAddress(String fileContent)
        {
            try
            {
                XmlDocument document = new System.Xml.XmlDocument();
                document.LoadXml(fileContent);
                XmlNode root = document.DocumentElement;

                XmlNode versionXml = root.SelectSingleNode("version");
                if (versionXml != null)
                {
                    Evberen.Utility.Misc.VersionReader versionReader = new VersionReader(versionXml.InnerText);
                    if (versionReader.MajorVersion <= MaximumAccepptedVersion)
                    {
                        version = versionXml.InnerText;
                        this.markerStartAddress = int.Parse(root.SelectSingleNode("marker_area_start_address").InnerText);
                        return true;
                    }
                    else
                    {
                        this.lastError = Errors.IncompatibleVersionErr;
                        return false;
                    }
                }

            }
            catch
            {
            }
            return false;

        }

        /// <summary>
        /// Layout from markerStartAddress: IN at +0 (8 bytes), IN_OUT at +8 (16), OUT at +24 (16),
        /// 40 in all. With start 1000, IN_OUT begins at 1008 and OUT at 1024.
        /// </summary>
        private int MarkerArea_In_StartAddress { get { return this.markerStartAddress; } }
        private int MarkerArea_In_Out_StartAddress { get { return this.MarkerArea_In_StartAddress + ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN.Length; } }
        private int MarkerArea_Out_StartAddress { get { return this.MarkerArea_In_Out_StartAddress + ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN_OUT.Length; } }
        private int MarkerAreaLength
        {
            get
            {
                return
                    ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN.Length +
                    ST_PDDIAG_TO_APPLICATION_MARKERAREA_OUT.Length +
                    ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN_OUT.Length;
            }
        }

        /// <summary>
        /// The message comes from the error child of dc_error.pd if that file reads, else from a
        /// resource with %err% replaced by argument2. If the file reads but doesn't parse, the
        /// message stays unchanged.
        /// </summary>
        private void SetIecApplicationError()
        {
            this.lastError = Errors.ApplicationError;
            if (ReadFile("ram0:\\dc_error.pd"))
            {
                try
                {
                    XmlDocument document = new System.Xml.XmlDocument();
                    document.LoadXml(readFileContent);
                    this.iecApplicationErrorMessage = document.DocumentElement.SelectSingleNode("error").InnerText;
                    return;
                }
                catch
                {
                }
            }
            else
            {
                try
                {
                    this.iecApplicationErrorMessage = Evberen.Utility.MultiLanguage.MultiLanguageManager.Instance.GetResourceString(this, "comlog_applicationerrornumber").Replace("%err%", this.markerInOut.dwArgument2.ToString());
                }
                catch { }
            }
        }

        private bool isIecProgramRunning = false;
        private int markerStartAddress;
        private System.Xml.XmlDocument listOfDataElements = null;
        private System.Xml.XmlDocument xmlDataElement = null;
        private System.Xml.XmlDocument xmlAllData = null;
        

        /// <summary>
        /// True while a sign-of-life write runs during a file transfer, so OnAnyServiceFinished
        /// takes that completion without resetting ActiveCom, which still reads ReadFile.
        /// </summary>
        private bool isInternalComState_UpdateSignOfLife = false;

        /// <summary>
        /// Header: service byte, read op, start address at offset 2, length at 6 of 2 + 40 = 42.
        /// The reply is parsed with IN_OUT at 10 and OUT at 26; the IN block is skipped.
        /// </summary>
        private bool ReadMarker()
        {
            this.ActiveCom = ComState.ReadMarker;
            Byte[] data = new Byte[8];
            data[0] = LZS_EVBEREN_SERVICE;
            data[1] = LZS_EVBEREN_M_AREA_READ;
            BitConverterExt.Int32ToFourBytes(this.markerStartAddress, data, 2);
            BitConverterExt.Int32ToTwoBytes(2 + MarkerAreaLength, data, 6);
            isAnyServiceFinished = false;
            isAnyServiceSuccessfull = false;
            if (driver.AnyServiceStart(data) == false)
                return false;
            while (isAnyServiceFinished == false && isFatalComError == false)
                System.Windows.Forms.Application.DoEvents();
            return isAnyServiceSuccessfull;
        }

        /// <summary>
        /// Polls about every 10 ms. A done id equal to the command id returns true; its negation
        /// calls SetIecApplicationError and ends false. Each sign-of-life change moves the deadline
        /// out by timeout. Every other exit, including a failed marker read or a stopped program,
        /// leaves isTimeout true and records SignOfLifeTimeout.
        /// </summary>
        private bool WriteCommandAndWait(int command, int argument, TimeSpan timeout)
        {
            if (WriteCommand(command, argument) == false)
                return false;

            // The id WriteCommand just stored, 0 to 65535.
            int commandId = this.markerIn.uiCmdId;
            DateTime deadline = DateTime.Now + timeout;
            bool success = true;
            bool isTimeout = true;
            // Starts at 0, so the first nonzero sign of life already restarts the deadline.
            int lastSignOfLife = 0;
            while (success && DateTime.Now < deadline && isFatalComError == false)
            {
                success = success && ReadMarker();
                if (this.markerOut.diLastDoneCmdId == commandId)
                {
                    isTimeout = false;
                    success = true;
                    break;
                }
                if (this.markerOut.diLastDoneCmdId == -commandId)
                {
                    SetIecApplicationError();
                    isTimeout = false;
                    success = false;
                }
                if (lastSignOfLife != this.markerOut.diDmSignOfLife)
                {
                    lastSignOfLife = this.markerOut.diDmSignOfLife;
                    deadline = DateTime.Now + timeout;
                }
                // lrProgress is truncated, times 10, then scaled by the element share: 50.7 on
                // element 2 of 4 gives 500 and 100 + 900 * 500 * 0.5 / 1000 = 325 permille.
                int progress = (int)this.markerOut.lrProgress * 10;
                TriggerProgress((long)(UpdateDataProgress.ApplicationDataReadMin +
                    (UpdateDataProgress.ApplicationDataReadMax - UpdateDataProgress.ApplicationDataReadMin) * progress * partialReadDataElements / 1000.0));
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(10);
                success = success && IsIecProgrammRunning();
            }
            if (isTimeout) this.lastError = Errors.SignOfLifeTimeout;
            return success && !isTimeout;
        }

        /// <summary>
        /// Increments the counter, going to 0 where it would reach Int32.MaxValue, and writes only
        /// those 4 bytes at the IN block's start, after the 8-byte header.
        /// </summary>
        private bool UpdateSignOfLife()
        {
            isInternalComState_UpdateSignOfLife = true;
            this.markerIn.diPddSignOfLife++;
            if (this.markerIn.diPddSignOfLife == Int32.MaxValue)
                this.markerIn.diPddSignOfLife = 0;
            Byte[] data = new Byte[4 + ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN.Length];
            data[0] = LZS_EVBEREN_SERVICE;
            data[1] = LZS_EVBEREN_M_AREA_WRITE;
            BitConverterExt.Int32ToFourBytes(this.markerStartAddress, data, 2);
            BitConverterExt.Int32ToFourBytes(this.markerIn.diPddSignOfLife, data, 8);
            BitConverterExt.Int32ToTwoBytes(4, data, 6);
            isAnyServiceFinished = false;
            isAnyServiceSuccessfull = false;
            if (driver.AnyServiceStart(data) == false)
                return false;
            while (isAnyServiceFinished == false && isFatalComError == false)
                System.Windows.Forms.Application.DoEvents();
            return isAnyServiceSuccessfull;
        }


        /// <summary>
        /// Writes IN and IN_OUT together from the marker start: sign of life and command id advance
        /// (id 65535 wraps to 0), busy is set, argument1 cleared and argument2 carries the
        /// argument; 24 bytes follow the 8-byte header.
        /// </summary>
        private bool WriteCommand(int command, int argument)
        {
            this.ActiveCom = ComState.WriteMarker;
            this.markerIn.diPddSignOfLife++;
            if (this.markerIn.diPddSignOfLife == Int32.MaxValue) this.markerIn.diPddSignOfLife = 0;
            this.markerIn.uiCmd = command;
            this.markerIn.uiCmdId = (ushort)(this.markerIn.uiCmdId < 65535 ? this.markerIn.uiCmdId + 1 : 0);
            this.markerInOut.xInterfaceBusy = true;
            this.markerInOut.sArgument1 = "";
            this.markerInOut.dwArgument2 = argument;
            Byte[] data = new Byte[8 + ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN.Length + ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN_OUT.Length];
            data[0] = LZS_EVBEREN_SERVICE;
            data[1] = LZS_EVBEREN_M_AREA_WRITE;
            BitConverterExt.Int32ToFourBytes(this.markerStartAddress, data, 2);
            this.markerIn.ToByteArray(data, 8);
            this.markerInOut.ToByteArray(data, 8 + ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN.Length);
            BitConverterExt.Int32ToTwoBytes(
                ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN.Length +
                ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN_OUT.Length,
                data, 6);
            isAnyServiceFinished = false;
            isAnyServiceSuccessfull = false;
            if (driver.AnyServiceStart(data) == false)
                return false;
            while (isAnyServiceFinished == false && isFatalComError == false)
                System.Windows.Forms.Application.DoEvents();
            return isAnyServiceSuccessfull;

        }
        private bool WriteInOut(int argument2) { return WriteInOut(true, "", argument2); }
        /// <summary>
        /// Writes only the IN_OUT block, 16 bytes at marker start + 8.
        /// </summary>
        private bool WriteInOut(bool busy, String argument1, int argument2)
        {
            this.ActiveCom = ComState.WriteMarker;
            this.markerInOut.xInterfaceBusy = busy;
            this.markerInOut.sArgument1 = argument1;
            this.markerInOut.dwArgument2 = argument2;
            Byte[] data = new Byte[8 + ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN_OUT.Length];
            data[0] = LZS_EVBEREN_SERVICE;
            data[1] = LZS_EVBEREN_M_AREA_WRITE;
            BitConverterExt.Int32ToFourBytes(this.MarkerArea_In_Out_StartAddress, data, 2);
            this.markerInOut.ToByteArray(data, 8);
            BitConverterExt.Int32ToTwoBytes(ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN_OUT.Length, data, 6);
            isAnyServiceFinished = false;
            isAnyServiceSuccessfull = false;
            if (driver.AnyServiceStart(data) == false)
                return false;
            while (isAnyServiceFinished == false && isFatalComError == false)
                System.Windows.Forms.Application.DoEvents();
            return isAnyServiceSuccessfull;

        }



        /// <summary>
        /// A successful marker read replaces markerOut and markerInOut; the IEC check stores
        /// whether the Int16 at offset 2 is 1. The sign-of-life write clears only its own flag. The
        /// finished flag is set last.
        /// </summary>
        private void OnAnyServiceFinished(object sender, bool success, Evberen.Com.Errors error, Byte[] receivedData)
        {
            if (isInternalComState_UpdateSignOfLife == false && this.ActiveCom != ComState.ReadMarker && this.ActiveCom != ComState.WriteMarker && this.ActiveCom != ComState.ReadIecIsRunning)
                return;
            if (success)
                switch (this.ActiveCom)
                {
                    case ComState.ReadMarker:
                        markerOut = ST_PDDIAG_TO_APPLICATION_MARKERAREA_OUT.Parse(receivedData, 2 + ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN.Length + ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN_OUT.Length);
                        markerInOut = ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN_OUT.Parse(receivedData, 2 + ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN.Length);
                        break;
                    case ComState.WriteMarker:
                        break;
                    case ComState.ReadIecIsRunning:
                        isIecProgramRunning = BitConverter.ToInt16(receivedData, 2) == 1;
                        break;
                    default:
                        break;
                }

            if (isInternalComState_UpdateSignOfLife)
                isInternalComState_UpdateSignOfLife = false;
            else
                this.ActiveCom = ComState.NoCom;
            isAnyServiceSuccessfull = success;
            isAnyServiceFinished = true;
        }

        private void GetListOfDataElementsStart()
        {
        }

        /// <summary>
        /// Sets both finished flags so every waiting loop exits and sends FatalComError once.
        /// </summary>
        private void OnFatalComError(object sender)
        {
            if (this.ActiveCom != ComState.NoCom)
            {
                isFatalComError = true;
                isAnyServiceFinished = true;
                isReadFileFinished = true;
                TriggerResultHandler(false, Errors.FatalComError);
            }
        }

        /// <summary>
        /// ActiveCom is reset first, so a handler that starts a new read is not rejected as Busy.
        /// </summary>
        private void TriggerResultHandler(bool success, Errors error)
        {
            this.ActiveCom = ComState.NoCom;
            if (OnReadApplicationDataFinished != null) 
                OnReadApplicationDataFinished(success, error);
        }


        /// <summary>
        /// The transfer's progress values are unused; each event only triggers a sign-of-life
        /// write.
        /// </summary>
        private void OnTransferFileToPCProgress(Object sender, int perMille, int maxPerMille)
        {
            UpdateSignOfLife();
        }

        /// <summary>
        /// Negatives become 0 and only values above the highest one sent are raised: after 325, 300
        /// is dropped.
        /// </summary>
        private void TriggerProgress(long permille)
        {
            if (permille < 0) permille = 0;
            if (this.lastProgress != permille && permille > this.lastProgress)
            {
                this.lastProgress = permille;
                if (OnReadApplicationDataProgress != null)
                    OnReadApplicationDataProgress((uint)permille);
            }
        }

        private String version = null;
        private bool isFatalComError = false;

        #endregion
    }


    /// <summary>
    /// Written by the PC: sign of life as 4 bytes at 0, command as 2 bytes at 4, command id as 2
    /// bytes at 6.
    /// </summary>
    public class ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN
    {

        public static int Length { get { return 8; } }

        public int diPddSignOfLife;
        public int uiCmd;
        public ushort uiCmdId;

        public ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN(int diPddSignOfLife, int uiCmd, ushort uiCmdId)
        {
            this.diPddSignOfLife = diPddSignOfLife;
            this.uiCmd = uiCmd;
            this.uiCmdId = uiCmdId;
        }
        public ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN()
        {
        }
        public void ToByteArray(byte[] data, int start)
        {
            BitConverterExt.Int32ToFourBytes(diPddSignOfLife, data, start);
            BitConverterExt.Int32ToTwoBytes(uiCmd, data, start + 4);
            BitConverterExt.Int32ToTwoBytes(uiCmdId, data, start + 6);
        }


        public static ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN Parse(byte[] data, int start)
        {
            ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN received = new ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN();
            received.diPddSignOfLife = BitConverter.ToInt32(data, start);
            received.uiCmd = BitConverter.ToUInt16(data, start + 4);
            received.uiCmdId = BitConverter.ToUInt16(data, start + 6);
            return received;
        }
    }
    /// <summary>
    /// Read from the device: sign of life as Int32 at 0, progress as a double at 4, last done
    /// command id as Int32 at 12.
    /// </summary>
    public class ST_PDDIAG_TO_APPLICATION_MARKERAREA_OUT
    {
        public static int Length { get { return 16; } }

        public int diDmSignOfLife;
        public double lrProgress;
        /// <summary>
        /// Equals the command id once done, or its negation on an application error.
        /// </summary>
        public int diLastDoneCmdId;

        public ST_PDDIAG_TO_APPLICATION_MARKERAREA_OUT(int diDmSignOfLife, double lrProgress, int diLastDoneCmdId)
        {
            this.diDmSignOfLife = diDmSignOfLife;
            this.lrProgress = lrProgress;
            this.diLastDoneCmdId = diLastDoneCmdId;
        }
        public ST_PDDIAG_TO_APPLICATION_MARKERAREA_OUT()
        {
        }

        public void ToByteArray(byte[] data, int start)
        {
            BitConverterExt.Int32ToFourBytes(diDmSignOfLife, data, start);
            BitConverterExt.Int32ToTwoBytes((int)(lrProgress / 4294967296.0), data, start + 4);
            BitConverterExt.Int32ToTwoBytes((int)(lrProgress % 4294967296.0), data, start + 8);
            BitConverterExt.Int32ToTwoBytes(diLastDoneCmdId, data, start + 12);
        }

        /// <summary>
        /// BitConverter reads in the machine's byte order.
        /// </summary>
        public static ST_PDDIAG_TO_APPLICATION_MARKERAREA_OUT Parse(byte[] data, int start)
        {
            ST_PDDIAG_TO_APPLICATION_MARKERAREA_OUT received = new ST_PDDIAG_TO_APPLICATION_MARKERAREA_OUT();
            received.diDmSignOfLife = BitConverter.ToInt32(data, start);
            received.lrProgress = BitConverter.ToDouble(data, start + 4);
            received.diLastDoneCmdId = BitConverter.ToInt32(data, start + 12);
            return received;
        }
    }
    /// <summary>
    /// Busy byte at 0, up to 10 single-byte characters plus a 0 terminator from 1 to 11, argument2
    /// as Int32 at 12.
    /// </summary>
    public class ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN_OUT
    {
        public static int Length { get { return 16; } }

        public bool xInterfaceBusy;
        public String sArgument1;
        /// <summary>
        /// The command argument when written; read back, 1 means another data chunk waits, and
        /// after an error it gives the number shown in the message.
        /// </summary>
        public int dwArgument2;

        public ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN_OUT(bool xInterfaceBusy, String sArgument1, int dwArgument2)
        {
            this.xInterfaceBusy = xInterfaceBusy;
            this.sArgument1 = sArgument1;
            this.dwArgument2 = dwArgument2;
        }
        public ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN_OUT()
        {
        }

        /// <summary>
        /// Each character keeps its low 8 bits: for "AB", bytes 1 and 2 hold the letters and byte 3
        /// gets 0; later text bytes are not written. A null sArgument1 throws.
        /// </summary>
        public void ToByteArray(byte[] data, int start)
        {
            data[start] = (Byte)(xInterfaceBusy == false ? 0 : 1);
            int i;
            for (i = 0; i < Math.Min(sArgument1.Length, 10); i++)
                data[start + 1 + i] = (byte)sArgument1[i];
            data[start + 1 + i] = 0;
            BitConverterExt.Int32ToFourBytes(dwArgument2, data, start + 12);

        }

        /// <summary>
        /// Any nonzero busy byte counts as true; the 11 text bytes are cut at the first 0.
        /// </summary>
        public static ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN_OUT Parse(byte[] data, int start)
        {
            ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN_OUT received = new ST_PDDIAG_TO_APPLICATION_MARKERAREA_IN_OUT();
            received.xInterfaceBusy = data[start] == 0 ? false : true;
            received.sArgument1 = BitConverterExt.BytesToString(data, start + 1, 11);
            int i = received.sArgument1.IndexOf('\0');
            if (i != -1)
                received.sArgument1 = received.sArgument1.Substring(0, i);
            received.dwArgument2 = BitConverter.ToInt32(data, start + 12);
            return received;
        }
    }
}
