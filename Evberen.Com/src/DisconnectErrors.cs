/*
 * Result codes carried by DisconnectHandler and mapped to strings by
 * ErrorMessages.GetDisconnectErrorMessage.
 */
namespace Evberen.Com
{
    /// <summary>
    /// Error Enumeration
    /// </summary>
    public enum DisconnectErrors : int
    {
        NoError = 0,
        ErrorClosingChannel = 1,
        NoConnection = 2,
        UnknownError = 3
    }
}
