/*
 * A distinct exception type derived from EvberenApplicationException that carries no extra state,
 * so a catch clause can tell it apart only by its type.
 */
using System;
using System.Runtime.Serialization;
using Evberen.Utility.Exceptions;

namespace Evberen.Netmanage.Core.Exceptions
{
    [Serializable]
    public class CouldNotPingException : EvberenApplicationException
    {
        public CouldNotPingException()
            : base()
        {
        }

        public CouldNotPingException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Pass the underlying failure as innerException so the original cause and its stack trace
        /// stay reachable through the cause chain.
        /// </summary>
        public CouldNotPingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization hook: the runtime calls this protected constructor to rebuild the
        /// exception, and the base class reads back whatever it stored.
        /// </summary>
        protected CouldNotPingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
