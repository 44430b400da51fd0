/*
 * Defines an exception type of its own, so callers can catch this case by type; it adds no fields
 * and forwards every constructor argument unchanged to EvberenApplicationException.
 */
using System;
using Evberen.Utility.Exceptions;
using System.Runtime.Serialization;

namespace Evberen.Netmanage.Core.Exceptions
{
    [Serializable]
    public class CouldNotKillOldNetmanageToolException : EvberenApplicationException
    {
        public CouldNotKillOldNetmanageToolException() : base() { }

        public CouldNotKillOldNetmanageToolException(string message) : base(message) { }

        public CouldNotKillOldNetmanageToolException(string message, Exception innerException) : base(message, innerException) { }
        
        /// <summary>
        /// Used only when the exception is deserialized; paired with the Serializable attribute, it
        /// leaves all state restoration to the base class.
        /// </summary>
        protected CouldNotKillOldNetmanageToolException(SerializationInfo info, StreamingContext context)
            : base(info, context) { } 
    }
}
