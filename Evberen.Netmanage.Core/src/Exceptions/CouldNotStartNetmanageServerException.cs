/*
 * Declares another exception type with no data of its own, whose four constructors each delegate
 * straight to the matching EvberenApplicationException constructor.
 */
using System;
using Evberen.Utility.Exceptions;
using System.Runtime.Serialization;

namespace Evberen.Netmanage.Core.Exceptions
{
    [Serializable]
    public class CouldNotStartNetmanageServerException : EvberenApplicationException
    {
        public CouldNotStartNetmanageServerException() : base() { }

        public CouldNotStartNetmanageServerException(string message) : base(message) { }

        /// <summary>
        /// Keep the triggering exception here rather than discarding it, so handlers and logs can
        /// still inspect the root cause.
        /// </summary>
        public CouldNotStartNetmanageServerException(string message, Exception innerException) : base(message, innerException) { }
        
        protected CouldNotStartNetmanageServerException(SerializationInfo info, StreamingContext context)
            : base(info, context) { } 
    }
}
