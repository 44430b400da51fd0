/*
 * An exception type that adds nothing to System.Exception. Its constructors only forward to the
 * base class, and the protected one allows rebuilding during serialization.
 */
namespace Evberen.Utility.Exceptions {
    [System.Serializable]
    public class EvberenApplicationException : System.Exception {
        public EvberenApplicationException() : base() {}
        public EvberenApplicationException (string message) : base(message) {}
        public EvberenApplicationException (string message, System.Exception innerException) : base(message,innerException) {}
        protected EvberenApplicationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base (info, context) {}
    }
}
