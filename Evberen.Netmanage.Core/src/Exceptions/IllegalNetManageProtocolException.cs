/*
 * Adds a separately catchable exception under EvberenApplicationException; message, inner
 * exception and serialized state are all held and handled by the base class, since this type
 * declares no fields.
 */
using System;
using Evberen.Utility.Exceptions;


namespace Evberen.Netmanage.Core.Exceptions
{
    [Serializable]
    public class IllegalNetManageProtocolException : EvberenApplicationException
    {
        public IllegalNetManageProtocolException()
            : base()
        {
        }

        public IllegalNetManageProtocolException(string message)
            : base(message)
        {
        }

        public IllegalNetManageProtocolException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Serialization types are written fully qualified here, so this file needs no using
        /// directive for System.Runtime.Serialization.
        /// </summary>
        protected IllegalNetManageProtocolException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
