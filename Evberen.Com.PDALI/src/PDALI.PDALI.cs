namespace Evberen.Com.PDALI
{
    public partial class PDALI
    {
        /// <summary>
        /// The values count down from notSet = 10. For the serial entries, serialN has the value
        /// N-1, so serial1 is 0 and serial8 is 7.
        /// </summary>
        private enum ConnectType
        {
            notSet = 10,
            ComPars = 9,
            TCPIP = 8,
            serial8 = 7,
            serial7 = 6,
            serial6 = 5,
            serial5 = 4,
            serial4 = 3,
            serial3 = 2,
            serial2 = 1,
            serial1 = 0,
        }

        /// <summary>
        /// An OnFatalComError delegate. It will be triggered if there is a communication error which can only be 
        /// repared if the user restarts the PD-ALI.
        /// </summary>
        public delegate void FatalCommunicationErrorHandler();

        /// <summary>
        /// An OnConnectFinished delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void ConnectResultHandler(bool success, int error);

        /// <summary>
        /// An OnReadParameterFinished delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void ReadParameterResultHandler(bool success, PDParameter para);

        /// <summary>
        /// An OnAnyServiceFinished delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void AnyServiceResultHandler(bool success);

        /// <summary>
        /// An OnMakeDirectoryFinished delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void MakeDirectoryResultHandler(bool success);

        /// <summary>
        /// An OnRemoveDirectoryFinished delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void RemoveDirectoryResultHandler(bool success);

        /// <summary>
        /// An OnReadFileInfoFinished delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void ReadFileInfoResultHandler(bool success);

        /// <summary>
        /// An OnReadFileDirFinished delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void ReadFileDirResultHandler(bool success);

        /// <summary>
        /// An OnGetDirWithFileInformationFinished delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void GetDirWithFileInformationResultHandler(bool success);

        /// <summary>
        /// An OnGetDirFinished delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void GetDirResultHandler(bool success);

        /// <summary>
        /// An OnTransferFileDoneFinished delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void TransferFileDoneHandler(bool Success);

        /// <summary>
        /// An OnTransferFileToPCProgress delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void TransferFileToPCProgressHandler(int PerMille);

        /// <summary>
        /// An OnTransferFileToPCFinished delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void TransferFileToPCResultHandler(bool Success);

        /// <summary>
        /// An OnTransferFileToControllerProgress delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void TransferFileToControllerProgressHandler(int PerMille);

        /// <summary>
        /// An OnTransferFileToControllerFinished delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void TransferFileToControllerResultHandler(bool Success);

        /// <summary>
        /// An OnReadMessageLoggerFinished delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void ReadMessageLoggerResultHandler(bool Success);

        /// <summary>
        /// An OnReadSercosConfigInfoFinished delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void ReadSercosConfigInfoResultHandler(bool Success);

        /// <summary>
        /// An OnReadParameterListFinished delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void ReadParameterListResultHandler(bool Success);
        
        /// <summary>
        /// An OnDeleteFileFinished delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void DeleteFileResultHandler(bool Success);

        /// <summary>
        /// An OnIECProgramStartFinished delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void IECProgramStartResultHandler(bool Success);

        /// <summary>
        /// An OnIECProgramStopFinished delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void IECProgramStopResultHandler(bool Success);

        /// <summary>
        /// An OnIECProgramResetFinished delegate. It will be triggered when a previously issued method has finished. The
        /// result, if success, can be gained from an other function.
        /// </summary>
        public delegate void IECProgramResetResultHandler(bool Success);
    }
}
