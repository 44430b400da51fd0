/*
 * Result codes carried by ConnectStartHandler and mapped to strings by
 * ErrorMessages.GetConnectErrorMessage.
 */
namespace Evberen.Com
{
    /// <summary>
    /// Error Enumeration
    /// </summary>
    public enum ConnectErrors : int
    {
        noErr = 0,
        internalError = 1,
        cantReach3SGateway = 2,
        cantOpenChannel = 3,
        noDetails = 4
    }
}
