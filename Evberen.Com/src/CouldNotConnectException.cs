/*
 * Exception used when a connection to the controller cannot be established, for example when
 * ConnectStart fails in FullServices. Its Message returns the given text, or localized text from
 * MultiLanguageManager when the exception was built with no message.
 */
using System;
using Evberen.Utility.Exceptions;
using Evberen.Utility.MultiLanguage;
using System.Runtime.Serialization;


namespace Evberen.Com
{
    [Serializable()]
    public class CouldNotConnectException : EvberenApplicationException
    {
        /// <summary>
        /// Only the parameterless constructor sets this to false. A deserialized instance keeps the
        /// initializer value true and returns the base message.
        /// </summary>
        private bool    hasOwnMessage = true;
        #region public constructors
        public CouldNotConnectException() : base()
        {
            this.hasOwnMessage = false;
        }

        public CouldNotConnectException(string message) : base(message)
        {
        }

        public CouldNotConnectException(string message, Exception innerException) : base(message, innerException)
        {
        }
        #endregion

        #region serialization constructor
        
        protected CouldNotConnectException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion

        #region private methods
        #endregion

        #region public override methods
        public override string Message 
        {
            get
            {
                if(this.hasOwnMessage)
                {
                    return base.Message;
                }

                // Looks up the localized text for this exception object under the key Message.
                return MultiLanguageManager.Instance.GetResourceString(this, "Message");
            }
        }
        #endregion
    }
}
