/*
 * An exception type with no members of its own. All four constructors forward to System.Exception,
 * including the protected serialization constructor.
 */
namespace Evberen.Utility.Exceptions {
    [System.Serializable()]
    public class EvberenSystemException : System.Exception {
        public EvberenSystemException() : base() {}
        public EvberenSystemException(string message) : base(message) {}
        public EvberenSystemException(string message, System.Exception innerException) : base(message, innerException) {}
        protected EvberenSystemException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }
}
