/*
 * Adds no members: its three constructors forward the message, inner exception and extra
 * parameters to UnknownErrorException, which stores a copy of the parameters.
 */
using System;

namespace PDInfoManager.Exceptions
{
    /// <summary>
    /// Exceptions connected to the message logger<br/>
    /// </summary>
    public class MessageLoggerException : UnknownErrorException
    {
        public MessageLoggerException(params Object[] parameters)
            : base(parameters)
        {
        }
        public MessageLoggerException(String message, params Object[] parameters)
            : base(message, parameters)
        {
        }
        public MessageLoggerException(String message, Exception innerException, params Object[] parameters)
            : base(message, innerException, parameters)
        {
        }
    }
}
