/*
 * Error codes reported through driver events such as AnyServiceHandler and DeleteFileHandler, and
 * turned into key strings by ErrorMessages.GetErrorMessage.
 */
namespace Evberen.Com
{
    /// <summary>
    /// Error Enumeration
    /// </summary>
    public enum Errors : int
    {
        /// <summary>
        /// Values run without gaps from 0 to 28. ErrorMessages matches by member, so changing a
        /// number alters only how an int cast back to Errors is interpreted.
        /// </summary>
        NoErr                       = 0,
        PdaliNotConnected           = 1,
        Busy                        = 2,

        CouldNotReadCustomerScf     = 3,
        NoIniFound                  = 4,
        FallbackIni                 = 5,
        ReadParameterError          = 6,
        ReadParameterListSizeError  = 7,

        FatalComError               = 8,
        UnknownError                = 9,
        ReadMessageLogger           = 10,
        ReadSCI                     = 11,

        CouldntStartCommunication   = 12,
        ReadFileInfoError           = 13,
        ReadFileInfoFileNotExists   = 14,
        ReadDirectoryInfoError      = 15,
        MakeDirectory               = 16,

        MakeDirectoryCantGetInformation          = 17,
        RemoveDirectory             = 18,
        DeleteFile                  = 19,
        TransferFileDone            = 20,

        TransferFileToPCCantGetFileInformation    = 21,
        TransferFileToPCCantWriteFileToDisk       = 22,
        TransferFileToPCError                     = 23,
        TransferFileToControllerError             = 24,
        IECProgramStart             = 25,
        IECProgramStop              = 26,
        IECProgramReset             = 27,
        /// <summary>
        /// AnyService (28) has no case in ErrorMessages.GetErrorMessage, so it maps to that
        /// method's default text.
        /// </summary>
        AnyService= 28
    }
}
