/*
 * Exception type that derives from EvberenApplicationException and adds no members beyond the
 * pass-through constructors.
 */
using System;
using Evberen.Utility.Exceptions;
using System.Runtime.Serialization;

namespace Evberen.Netmanage.Core.Exceptions
{
    [Serializable]
    public class PortInUseException : EvberenApplicationException
    {
        public PortInUseException() : base() { }

        public PortInUseException(string message) : base(message) { }

        public PortInUseException(string message, Exception innerException) : base(message, innerException) { }
        
        /// <summary>
        /// Rebuilds the exception from serialized data by deferring entirely to the base
        /// constructor.
        /// </summary>
        protected PortInUseException(SerializationInfo info, StreamingContext context)
            : base(info, context) { } 
    }
}
