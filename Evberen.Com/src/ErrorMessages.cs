/*
 * Maps the three error enumerations to fixed key strings, using one static switch per enumeration
 * and keeping no state. GetErrorMessage and GetDisconnectErrorMessage return the
 * namespace-qualified member name, such as "Evberen.Com.Errors.Busy". GetConnectErrorMessage
 * prefixes the name only with "ConnectErrors.". Values without a case fall to the default, which
 * is an English sentence for Errors and an empty string for the other two enumerations.
 */
using System.Resources;

namespace Evberen.Com
{
    /// <summary>
    /// This class is a well defined enumeration of all possible errors.
    /// </summary>
    public sealed class ErrorMessages
    {
        /// <summary>
        /// Translates an error into a string.
        /// </summary>
        public static string GetErrorMessage(Errors error)
        {
            // Every Errors member from 0 to 27 has a case. AnyService (28), or any int cast to
            // Errors outside that range, reaches the default.
            switch(error)
            {
                // Each case returns "Evberen.Com.Errors." followed by the member name, so
                // Errors.Busy (2) yields "Evberen.Com.Errors.Busy".
                case Errors.NoErr:                                  return "Evberen.Com.Errors.NoErr";
                case Errors.PdaliNotConnected:                      return "Evberen.Com.Errors.PdaliNotConnected";
                case Errors.Busy:                                   return "Evberen.Com.Errors.Busy";
                case Errors.CouldNotReadCustomerScf:                return "Evberen.Com.Errors.CouldNotReadCustomerScf";
                case Errors.NoIniFound:                             return "Evberen.Com.Errors.NoIniFound";
                case Errors.FallbackIni:                            return "Evberen.Com.Errors.FallbackIni";
                case Errors.ReadParameterError:                     return "Evberen.Com.Errors.ReadParameterError";
                case Errors.ReadParameterListSizeError:             return "Evberen.Com.Errors.ReadParameterListSizeError";
                case Errors.FatalComError:                          return "Evberen.Com.Errors.FatalComError";
                case Errors.UnknownError:                           return "Evberen.Com.Errors.UnknownError";
                case Errors.ReadMessageLogger:                      return "Evberen.Com.Errors.ReadMessageLogger";
                case Errors.ReadSCI:                                return "Evberen.Com.Errors.ReadSCI";
                case Errors.CouldntStartCommunication:              return "Evberen.Com.Errors.CouldntStartCommunication";
                case Errors.ReadFileInfoError:                      return "Evberen.Com.Errors.ReadFileInfoError";
                case Errors.ReadFileInfoFileNotExists:              return "Evberen.Com.Errors.ReadFileInfoFileNotExists";
                case Errors.ReadDirectoryInfoError:                 return "Evberen.Com.Errors.ReadDirectoryInfoError";
                case Errors.MakeDirectory:                          return "Evberen.Com.Errors.MakeDirectory";
                case Errors.MakeDirectoryCantGetInformation:        return "Evberen.Com.Errors.MakeDirectoryCantGetInformation";
                case Errors.RemoveDirectory:                        return "Evberen.Com.Errors.RemoveDirectory";
                case Errors.DeleteFile:                             return "Evberen.Com.Errors.DeleteFile";
                case Errors.TransferFileToPCCantGetFileInformation: return "Evberen.Com.Errors.TransferFileToPCCantGetFileInformation";
                case Errors.TransferFileToPCCantWriteFileToDisk:    return "Evberen.Com.Errors.TransferFileToPCCantWriteFileToDisk";
                case Errors.TransferFileToPCError:                  return "Evberen.Com.Errors.TransferFileToPCError";
                case Errors.TransferFileToControllerError:          return "Evberen.Com.Errors.TransferFileToControllerError";
                case Errors.IECProgramStart:                        return "Evberen.Com.Errors.IECProgramStart";
                case Errors.IECProgramStop:                         return "Evberen.Com.Errors.IECProgramStop";
                case Errors.IECProgramReset:                        return "Evberen.Com.Errors.IECProgramReset";

                // TransferFileDone (20) sits outside the numeric order of the list. Case order in
                // a switch has no effect on the result.
                case Errors.TransferFileDone :                      return "Evberen.Com.Errors.TransferFileDone";
                // Reached by Errors.AnyService and by undefined values such as (Errors)99. Unlike
                // the other two methods, this default returns readable text rather than an empty
                // string.
                default:                                            return "No Error Information available";
            }
        }

        /// <summary>
        /// Translates an error into a string.
        /// </summary>
        public static string GetConnectErrorMessage(ConnectErrors error)
        {
            // The cases here are in alphabetical rather than numeric order. Each returns
            // "ConnectErrors." plus the member name, so noErr (0) yields "ConnectErrors.noErr".
            switch(error)
            {
                case ConnectErrors.cantOpenChannel:         return "ConnectErrors.cantOpenChannel";
                case ConnectErrors.cantReach3SGateway:      return "ConnectErrors.cantReach3SGateway";
                case ConnectErrors.internalError:           return "ConnectErrors.internalError";
                case ConnectErrors.noDetails:               return "ConnectErrors.noDetails";
                case ConnectErrors.noErr:                   return "ConnectErrors.noErr";
                // All five ConnectErrors members have cases, so an empty result means the value
                // was outside 0..4, for example (ConnectErrors)7.
                default:                                    return "";
            }
        }

        /// <summary>
        /// Translates an disconnect error into a string.
        /// </summary>
        public static string GetDisconnectErrorMessage(DisconnectErrors error)
        {
            // Follows the GetErrorMessage pattern: ErrorClosingChannel (1) yields
            // "Evberen.Com.DisconnectErrors.ErrorClosingChannel".
            switch(error)
            {
                case DisconnectErrors.NoError:              return "Evberen.Com.DisconnectErrors.NoError";
                case DisconnectErrors.ErrorClosingChannel:  return "Evberen.Com.DisconnectErrors.ErrorClosingChannel";
                case DisconnectErrors.NoConnection:         return "Evberen.Com.DisconnectErrors.NoConnection";
                case DisconnectErrors.UnknownError:         return "Evberen.Com.DisconnectErrors.UnknownError";
                // Only values outside 0..3 reach this line, because all four DisconnectErrors
                // members have cases.
                default:                                    return "";
            }
        }
    }
}
