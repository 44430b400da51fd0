using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml;
using System.IO.Compression;

namespace Evberen.Com
{
    /// <summary>
    /// This exposes the settings gathered by DisplayGatewayDialog, for connecting either by serial
    /// port or by TCP/IP.
    /// </summary>
    [CLSCompliant(false)]
    public interface IDialogParameters
    {
        [CLSCompliant(false)]
        IGatewayParameters pgpIn
        {
            get;
        }
    
        [CLSCompliant(false)]
        IGatewayParameters pgpOut
        {
            get;
        }

        [CLSCompliant(false)]
        IDeviceTable pdtUser
        {
            get;
            set;
        }

        [CLSCompliant(false)]
        IDeviceTable pdtAllDevices
        {
            get;
        }

        [CLSCompliant(false)]
        IDeviceDescription pddCurrent
        {
            get;
            set;
        }

        string Caption
        {
            get;
            set;
        }

        /// <summary>
        /// The name labels the connection. Each setter returns whether the settings were accepted.
        /// </summary>
        bool SetSerialConnection(ComPort comport, string name);

        bool SetTcpIpConnection(string ipaddress, string name);

        bool SetModemConnection(string name);

        /// <summary>
        /// The XML form lets dialog settings be saved and restored with SetXmlDialogParameters.
        /// </summary>
        XmlDocument GetXmlDialogParameters();
        bool SetXmlDialogParameters(XmlDocument dialogparameters);
    }

    /// <summary>
    /// This describes one device with its parameters. Counts, sizes and indexes are unsigned 64-bit
    /// values.
    /// </summary>
    [CLSCompliant(false)]
    public interface IDeviceDescription
    {
        void SetGUID(Guid guid);
        Guid GetGUID();
        bool HasGUID();
        void Clear();
        
        /// <summary>
        /// The returned value is the position or count after the parameter is added; its exact
        /// meaning depends on the implementation.
        /// </summary>
        [CLSCompliant(false)]
        ulong AddParameter(IParameterDesc ppd);

        [CLSCompliant(false)]
        ulong GetSize();

        [CLSCompliant(false)]
        ulong GetCount();

        string GetName();
        string GetProjectName();
        string GetInstanceName();
        string GetInfoText();
        void SetName(string psz);
        void SetProjectName(string psz);
        void SetInstanceName(string psz);
        void SetInfoText(string psz);

        [CLSCompliant(false)]
        IParameterDesc GetParameter(ulong ul);

        [CLSCompliant(false)]
        IParameterDesc GetParameterById(ulong lId);

        [CLSCompliant(false)]
        IParameterDesc GetParameterById(ulong lId, ParameterType pt);

        [CLSCompliant(false)]
        IParameterDesc GetParameterByName(string pszName);

        [CLSCompliant(false)]
        IParameterDesc GetParameterByName(string pszName, ParameterType pt);

        [CLSCompliant(false)]
        IParameterDesc GetParameterByType(ParameterType pt);

        [CLSCompliant(false)]
        IParameterDesc GetParameterByType(ParameterType pt, int nPos);

        [CLSCompliant(false)]
        void SetFlags(ulong dwFlags);

        /// <summary>
        /// bSet selects whether the given flag bits are set or cleared.
        /// </summary>
        [CLSCompliant(false)]
        void SetFlags(ulong dwFlags, bool bSet);
        
        [CLSCompliant(false)]
        ulong GetFlags();

        /// <summary>
        /// This overload tests the given flag bits instead of returning all of them.
        /// </summary>
        [CLSCompliant(false)]
        bool GetFlags(ulong dwFlags);

        [CLSCompliant(false)]
        void SetAddress(ulong dwAddress);

        [CLSCompliant(false)]
        ulong GetAddress();

        [CLSCompliant(false)]
        void SetNumOfDWords(ulong ulDWords);

        [CLSCompliant(false)]
        ulong GetNumOfDWords();
    }

    /// <summary>
    /// This is a collection of device descriptions, searchable by GUID or by name with optional
    /// project and instance names.
    /// </summary>
    [CLSCompliant(false)]
    public interface IDeviceTable
    {
        [CLSCompliant(false)]
        ulong AddDevice(IDeviceDescription pdd);

        [CLSCompliant(false)]
        void RemoveDevice(IDeviceDescription pdd);

        [CLSCompliant(false)]
        void RemoveDevice(ulong ul);

        [CLSCompliant(false)]
        ulong GetSize();

        [CLSCompliant(false)]
        ulong GetCount();

        [CLSCompliant(false)]
        IDeviceDescription GetDevice(ulong ul);

        [CLSCompliant(false)]
        IDeviceDescription GetDevice(Guid guid, string pszProject);

        [CLSCompliant(false)]
        IDeviceDescription GetDevice(Guid guid, string pszProject, string pszInstance);

        [CLSCompliant(false)]
        IDeviceDescription GetDevice(string pszName);

        [CLSCompliant(false)]
        IDeviceDescription GetDevice(string pszName, string pszProject);

        [CLSCompliant(false)]
        IDeviceDescription GetDevice(string pszName, string pszProject, string pszInstance);

        /// <summary>
        /// Find returns an index, while GetDevice returns the description itself.
        /// </summary>
        [CLSCompliant(false)]
        ulong FindDevice(Guid guid);

        [CLSCompliant(false)]
        ulong FindDevice(Guid guid, string pszProject);

        [CLSCompliant(false)]
        ulong FindDevice(Guid guid, string pszProject, string pszInstance);

        [CLSCompliant(false)]
        ulong FindDevice(string pszName);

        [CLSCompliant(false)]
        ulong FindDevice(string pszName, string pszProject);

        [CLSCompliant(false)]
        ulong FindDevice(string pszName, string pszProject, string pszInstance);

        [CLSCompliant(false)]
        ulong FindDevice(IDeviceDescription pdd);

        [CLSCompliant(false)]
        ulong FindDeviceByDescription(IDeviceDescription pdd);
    }



    /// <summary>
    /// Interface for the Com Driver.
    /// </summary>
    [CLSCompliant(false)]
    public interface IComDriver
    {
        // Init - SET BEFORE INITIALIZATION
        void Init();
        /// <summary>
        /// DeInit is called by ComFactory.DeInit for every driver it handed out.
        /// </summary>
        void DeInit();

        string GetWin2PDVersion();

        //Get the SCF Key: ActiveController
        string GetActiveControllerType();

        //Get the SCF Key: ActiveFW
        string GetActiveFWVersion();

        //Get the SCF Key: 3S_GatewayName
        string GetCommunicationParametersInstanceName();

        /// <summary>
        /// The timeout is given in milliseconds.
        /// </summary>
        bool SetGatewayClientTimeout(int ms);

        //values from "SetWin2PDVisitor_2.0_UM_E"
        void SetDontInitGateway(bool dontinitGateway);
        
        //values from "SetWin2PDVisitor_2.0_UM_E"
        bool SetGatewayLocation(GatewayLocation gatewaylocation, string ipAddress);

        // Start a Connection.
        // Non-blocking! 
        // Check return-value and register for events to get the result.
        // If connectstart overwrites old connection-patams, but take old params if it fails.
        bool ConnectStart(string ipAddress);
        bool ConnectStart(string ipAddress, string name);
        bool ConnectStart();
        bool ReConnectStart();

        /// <summary>
        /// The serial-port overload is the one FullServices uses before sending settings through
        /// AnyServiceStart.
        /// </summary>
        bool ConnectStart(ComPort port);
        bool ConnectStart(ComPort port, string name);

        //register for this event, to handle the connectstart finished
        ConnectStartHandler  ConnectStartFinishedEvent
        {
            get;
            set;
        }

        //stop the connection.
        //the connection-parameters are kept.
        //you can use reconnect to restart.
        //to make sure the connection is stopped, check IsConnected
        bool Disconnect();


        /// <summary>
        /// This event reports the result of Disconnect together with a DisconnectErrors value.
        /// </summary>
        DisconnectHandler    DisconnectFinishedEvent
        {
            get;
            set;
        }

        //should be called after "ConnectStart"
        //use this to know when the driver is really connected!
        bool IsConnected     { get;}

        // The driver shows the Dialog, but does not handle the returnvalues!
        // Use "GetDialogParameters" to get the dialogdescription.
        // use this to connect to the gateway!
        // will connect via IP
        //in case of error a exception is thrown!
        DialogResult DisplayGatewayDialog(Control parentControl);

        //get the dialog settings created by "DisplayGatewayDialog"
        //use this function to connect to the gateway!
        //will connect either via ip or via com, depending, how the dialog was closed!

        [CLSCompliant(false)]
        IDialogParameters GetDialogParameters();

        /// <summary>
        /// The Base64 string holds the connection parameters, so they can be stored and restored
        /// with SetCommunicationParametersFromBase64.
        /// </summary>
        string GetCommunicationParametersAsBase64();

        bool SetCommunicationParametersFromBase64(string base64);

        

        // Instance Event Declararion.
        ConnectStateChangedHandler     ConnectStateChangedEvent
        {
            get;
            set;
        }

        /// <summary>
        /// Services stop waiting and throw FatalComErrorException once this event fires.
        /// </summary>
        FatalComErrorHandler           FatalComErrorEvent
        {
            get;
            set;
        }


        //start read of message-logger
        bool ReadMessageLoggerStart();
        //register for "ReadMessageLoggerFinishedEvent" event delegates to get the data.
        ReadMessageLoggerHandler       ReadMessageLoggerFinishedEvent
        {
            get;
            set;
        }



        //transfer file from controller:  "//controller:D:/tmp/pdtest.bin"
        //to pc                     : "c:\\tmp\\pdtest.bin"
        bool TransferFileToPCStart(string pathWithDevice);
        /// <summary>
        /// Controller paths include the device prefix, as in the example above; the local path is a
        /// Windows path.
        /// </summary>
        bool TransferFileToPCStart(string pathWithDevice, string localPath);

        //register for "TransferFileToPCFinishedEvent" event delegates to get the data.
        event TransferFileToPCHandler           TransferFileToPCFinishedEvent;

        //register for "TransferFileToPCProgressEvent" event delegates to get the progress.
        event TransferFileToPCProgressHandler   TransferFileToPCProgressEvent;

        //transfer file from pc to controller
        bool TransferFileToControllerStart(string localPath, string pathWithDevice);
        /// <summary>
        /// This overload sends an in-memory buffer instead of a local file.
        /// </summary>
        bool TransferFileToControllerStart(byte[] filecontent, string pathWithDevice);

        //register for "TransferFileToControllerFinishedEvent" event-delegates to get the result.
        event TransferFileToControllerHandler   TransferFileToControllerFinishedEvent;

        //register for "TransferFileToControllerProgressEvent" event-delegates to get the progress.
        event TransferFileToControllerProgressHandler   TransferFileToControllerProgressEvent;



        //magic file for plc programmer
        bool TransferFileDoneStart(string filename);

        //register for "TransferFileDoneFinishedEvent" event-delegated to get the result.
        event TransferFileDoneHandler            TransferFileDoneFinishedEvent;



        //read the slave configuration from the sercos ring
        //returns an xml document containing the devices and parameters.
        bool ReadSercosConfigInfoStart();

        //register for "ReadSercosConfigInfoFinishedEvent" event delegates to get the data.
        event ReadSercosConfigInfoHandler        ReadSercosConfigInfoFinishedEvent;


        //create an instance of IPacDriveParameter for use in "ReadParameterStart"
        //for reading a parameter value from the controller
        [CLSCompliant(false)]
        IPacDriveParameter CreatePacDriveParameter(uint logicalAddress, uint size);

        //pass an instance of IPacDriveParameter
        //get the result via "ReadParameterFinishedEvent" event.
        //if the operation was successful, PacDriveParameter.IsDone() will return true!
        //to get the parameter value, see IPacDriveParameter for more details.
        [CLSCompliant(false)]
        bool ReadParameterStart(IPacDriveParameter parameter);
        //register for "ReadParameterFinishedEvent" event delegates to get the result.
        //PacDriveParameter.IsDone() informs you if the call was sucessfull 
        [CLSCompliant(false)]
        event ReadParameterHandler               ReadParameterFinishedEvent;



        //create PD-ALI parameter-list.
        //for use in "ReadParameterListStart"
        [CLSCompliant(false)]
        IPacDriveParameterList CreatePacDriveParameterList();

        //pass an instance of IPacDriveParameterList
        //get the result via "ReadParameterListFinishedEvent" event.
        //the different parameters have different isSentDone() states.
        //isSendDone is the same for all!
        //if the overall operation was successful, PacDriveParameterList.IsSendDone() will return true!
        [CLSCompliant(false)]
        bool ReadParameterListStart(IPacDriveParameterList parameterList);
        //register for "ReadParameterListFinishedEvent" event delegates to get the finish-result.
        //PacDriveParameterList.IsSendDone() informs you if the call was sucessfull 
        [CLSCompliant(false)]
        event ReadParameterListHandler           ReadParameterListFinishedEvent;



        //start reading the file-info of a file in the PC or from the controller.
        bool ReadFileInfoStart(string pathWithDevice);
        //register for "ReadFileInfoFinishedEvent" event delegates to get the result.
        event ReadFileInfoHandler               ReadFileInfoFinishedEvent;




        //start reading the directory-info of a directory in the PC or from the controller.
        bool ReadDirectoryInfoStart(string pathWithDevice, string mask);
        //register for "ReadDirectoryInfoFinishedEvent" event delegates to get the result.
        event ReadDirectoryInfoHandler          ReadDirectoryInfoFinishedEvent;




        //start creation of directory in the controller.
        bool MakeDirectoryStart(string dirToCreate);
        //register for "MakeDirectoryFinishedEvent" event delegates to get the result.
        event MakeDirectoryHandler              MakeDirectoryFinishedEvent;



        //start removal of directory in the controller.
        //the directory must be empty!
        bool RemoveDirectoryStart(string dirToRemove);
        //register for "RemoveDirectoryFinishedEvent" event delegates to get the result.
        event RemoveDirectoryHandler            RemoveDirectoryFinishedEvent;




        //start deletion of file in the controller.
		bool DeleteFileStart(string fileToDelete);
        //register for "DeleteFileFinishedEvent" event delegates to get the result.
        event DeleteFileHandler                 DeleteFileFinishedEvent;




        //tells the SYSTEM to restart the PLC SW
        bool ResetControllerStart(); 

        //register for "ResetControllerFinishedEvent" event-delegates to get the result.
        event ResetControllerHandler            ResetControllerFinishedEvent;




        //a service that allows to send up to 250 Bytes to the gateway.
        bool AnyServiceStart(byte[] sendData);
        //register for "AnyServiceFinishedEvent" event delegates to get the finish-result.
        event AnyServiceHandler                  AnyServiceFinishedEvent;



        //should start a program
        bool IECProgramStartStart();
        //register for "IECProgramStartFinishedEvent" event delegates to get the finish-result.
        event IECProgramStartHandler             IECProgramStartFinishedEvent;


        //should abort a program
        bool IECProgramResetStart();
        //register for "IECProgramResetFinishedEvent" event delegates to get the finish-result.
        event IECProgramResetHandler             IECProgramResetFinishedEvent;

        //should attempt to stop the controller, thus a program
        bool IECProgramStopStart();
        //register for "IECProgramStopFinishedEvent" event delegates to get the finish-result.
        event IECProgramStopHandler              IECProgramStopFinishedEvent;
    }
}
