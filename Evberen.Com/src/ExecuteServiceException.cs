/*
 * Exception for a controller service that could not be run, carrying the service name, for example
 * "SetCommunicationSettingsViaCom" from FullServices. When built without a message, Message reads
 * localized text and inserts the service name into it. Otherwise it returns the given message.
 */
using System;
using Evberen.Utility.Exceptions;
using Evberen.Utility.MultiLanguage;
using System.Runtime.Serialization;


namespace Evberen.Com
{
	[Serializable()]
    public class ExecuteServiceException : EvberenApplicationException
    {
        private bool    hasOwnMessage = true;
        /// <summary>
        /// Every public constructor sets this field. The serialization constructor leaves it null,
        /// so ServiceName is null after deserialization.
        /// </summary>
        private string  serviceName;

		#region public constructors
		public ExecuteServiceException(string serviceName) : base()
		{
            this.serviceName    = serviceName;
			this.hasOwnMessage  = false;
		}

        public ExecuteServiceException(string serviceName, string message) : base(message)
		{
            this.serviceName = serviceName;
		}

        public ExecuteServiceException(string serviceName, string message, Exception innerException) : base(message, innerException)
		{
            this.serviceName = serviceName;
		}
		#endregion

		#region serialization constructor
		
		protected ExecuteServiceException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		#endregion

		#region private methods
		#endregion

		#region public override methods
		public string ServiceName
		{
			get{ return this.serviceName; }
		}

        public override string Message 
        {
            get
            {
                if(this.hasOwnMessage)
				{
					return base.Message;
				}

                //resources
                string message = MultiLanguageManager.Instance.GetResourceString(this, "Message");
                // A resource text such as "Service %servicename% failed" becomes "Service
                // GetDiskSize failed". Text without the placeholder is returned unchanged.
                message = message.Replace("%servicename%", this.serviceName);
                
				return message;
            }
        }
        #endregion
    }
}
