#region Using Directives
using System;
using System.Runtime.Serialization;
using Evberen.Utility.Exceptions;
using Evberen.Utility.MultiLanguage;
#endregion
namespace Evberen.PDBackUp.Core
{
	/// <summary>
	/// FirmwareUpdateException
	/// </summary>
	[Serializable]
	public class FirmwareUpdateException : EvberenApplicationException
	{
		
			#region Constructors
		/// <summary>
		/// Constructs a new FirmwareUpdateException exception.
		/// </summary>
		public FirmwareUpdateException () {}

		/// <summary>
		/// Constructs a new FirmwareUpdateException exception with a custom message.
		/// </summary>
		/// <param name="message">A custom/specific message.</param>
		public FirmwareUpdateException (string message) : base (message) {}


		/// <summary>
		/// Constructs a new FirmwareUpdateException exception with a custom message and inner exception.
		/// </summary>
		/// <param name="message">A custom/specific message.</param>
		/// <param name="innerException">The original exception.</param>
		public FirmwareUpdateException (string message, Exception innerException)
			:
			base (message, innerException) {}

		/// <summary>
		/// Constructs a new FirmwareUpdateException.
		/// </summary>
		/// <param name="info">The serialized object data about the exception being thrown.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		/// <exception cref="SerializationException">The class name is <b>null</b> or <see cref="Exception.HResult"/> is zero.</exception>
		/// <exception cref="ArgumentNullException"><i>info</i> is a <b>null</b> reference.</exception>
		protected FirmwareUpdateException (SerializationInfo info, StreamingContext context)
			:base (info, context) {}
			#endregion
	}


	/// <summary>
	/// ImageException
	/// </summary>
	[Serializable]
	public class ImageException : EvberenApplicationException
	{
		
		#region Constructors
		/// <summary>
		/// Constructs a new ImageException exception.
		/// </summary>
		public ImageException () {}

		/// <summary>
		/// Constructs a new ImageException exception with a custom message.
		/// </summary>
		/// <param name="message">A custom/specific message.</param>
		public ImageException (string message) : base (message) {}


		/// <summary>
		/// Constructs a new ImageException exception with a custom message and inner exception.
		/// </summary>
		/// <param name="message">A custom/specific message.</param>
		/// <param name="innerException">The original exception.</param>
		public ImageException (string message, Exception innerException)
			:
			base (message, innerException) {}

		/// <summary>
		/// Constructs a new ImageException.
		/// </summary>
		/// <param name="info">The serialized object data about the exception being thrown.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		/// <exception cref="SerializationException">The class name is <b>null</b> or <see cref="Exception.HResult"/> is zero.</exception>
		/// <exception cref="ArgumentNullException"><i>info</i> is a <b>null</b> reference.</exception>
		protected ImageException (SerializationInfo info, StreamingContext context)
			:base (info, context) {}
		#endregion

		/// <summary>
		/// Although declared void, this method never returns normally; it always throws an
		/// ImageException. Code after a call to it is unreachable at run time, but the compiler
		/// does not know that.
		/// </summary>
		public static void ThrowCouldNotCopyFileImageException(string path) {
			string msg = MultiLanguageManager.Instance.GetResourceString(typeof(ImageException), "CouldNotCopyFileImageException");

			// Every occurrence of %path% in the localised text is replaced. A null path removes
			// the placeholder rather than inserting text. If the resource text has no placeholder,
			// the path is silently left out of the message.
			msg = msg.Replace("%path%", path);

			throw new ImageException(msg);
		}

		/// <summary>
		/// This always throws. The message is built from the "CouldNotReadDirectoryImageException"
		/// resource entry, with %path% filled in.
		/// </summary>
		public static void ThrowCouldNotReadDirectoryImageException(string path) {
			string msg = MultiLanguageManager.Instance.GetResourceString(typeof(ImageException), "CouldNotReadDirectoryImageException");

			msg = msg.Replace("%path%", path);

			throw new ImageException(msg);
		}

		/// <summary>
		/// This always throws. The message is built from the
		/// "CouldNotRemoveDirectoryImageException" resource entry, with %path% filled in.
		/// </summary>
		public static void ThrowCouldNotRemoveDirectoryImageException(string path) {
			string msg = MultiLanguageManager.Instance.GetResourceString(typeof(ImageException), "CouldNotRemoveDirectoryImageException");

			msg = msg.Replace("%path%", path);

			throw new ImageException(msg);
		}

		/// <summary>
		/// This always throws. It takes no argument and does no placeholder substitution, so the
		/// resource text is used exactly as returned.
		/// </summary>
		public static void ThrowUnknownZipFileFormatImageException(){
			string msg = MultiLanguageManager.Instance.GetResourceString(typeof(ImageException), "UnknownZipFileFormatImageException");

			throw new ImageException(msg);
		}
	}

	/// <summary>
	/// FdiFileNotFoundException
	/// </summary>
	[Serializable]
	public class FdiFileNotFoundException : EvberenApplicationException
	{
		
		#region Constructors
		/// <summary>
		/// The initializer runs for every constructor except the parameterless one, which clears
		/// it. The deserialization constructor therefore also leaves it true, so a deserialized
		/// instance reports the message carried in the serialized data.
		/// </summary>
		private bool hasOwnMessage = true;

		/// <summary>
		/// Constructs a new FdiFileNotFoundException exception.
		/// </summary>
		public FdiFileNotFoundException ()
		{
			// With no message given, the Message property builds its text from the resource lookup
			// instead of using the base exception's message.
			hasOwnMessage = false;		
		}

		/// <summary>
		/// Constructs a new FdiFileNotFoundException exception with a custom message.
		/// </summary>
		/// <param name="message">A custom/specific message.</param>
		public FdiFileNotFoundException (string message) : base (message) {}


		/// <summary>
		/// Constructs a new FdiFileNotFoundException exception with a custom message and inner exception.
		/// </summary>
		/// <param name="message">A custom/specific message.</param>
		/// <param name="innerException">The original exception.</param>
		public FdiFileNotFoundException (string message, Exception innerException)
			:
			base (message, innerException) {}

		/// <summary>
		/// Constructs a new FdiFileNotFoundException.
		/// </summary>
		/// <param name="info">The serialized object data about the exception being thrown.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		/// <exception cref="SerializationException">The class name is <b>null</b> or <see cref="Exception.HResult"/> is zero.</exception>
		/// <exception cref="ArgumentNullException"><i>info</i> is a <b>null</b> reference.</exception>
		protected FdiFileNotFoundException (SerializationInfo info, StreamingContext context)
			:base (info, context) {}
		#endregion

		#region Properties
		/// <summary>
		/// This is resolved on every read, not fixed at construction. A parameterless instance
		/// shows its text in whatever language the resource manager uses when the message is read.
		/// </summary>
		public override string Message
		{
			get
			{
				if (hasOwnMessage)
					return base.Message;
				// The lookup is keyed on this instance and the "Message" entry, so the text can
				// differ by concrete exception type.
				return MultiLanguageManager.Instance.GetResourceString(this, "Message");
			}
		}
		#endregion
	}

	/// <summary>
	/// CouldNotCreateDirectoryException.
	/// </summary>
	[Serializable]
	public class CouldNotCreateDirectoryException : EvberenApplicationException
	{
		
		#region Constructors
		/// <summary>
		/// The rule is the same as in FdiFileNotFoundException: only the parameterless constructor
		/// clears this, and every other constructor, including deserialization, keeps the given
		/// message.
		/// </summary>
		private bool hasOwnMessage = true;

		/// <summary>
		/// Constructs a new CouldNotCreateDirectoryException exception.
		/// </summary>
		public CouldNotCreateDirectoryException ()
		{
			// Without this, Message would return the base exception's message, because no text was
			// passed to the base constructor.
			hasOwnMessage = false;		
		}

		/// <summary>
		/// Constructs a new CouldNotCreateDirectoryException exception with a custom message.
		/// </summary>
		/// <param name="message">A custom/specific message.</param>
		public CouldNotCreateDirectoryException (string message) : base (message) {}


		/// <summary>
		/// Constructs a new CouldNotCreateDirectoryException exception with a custom message and inner exception.
		/// </summary>
		/// <param name="message">A custom/specific message.</param>
		/// <param name="innerException">The original exception.</param>
		public CouldNotCreateDirectoryException (string message, Exception innerException)
			:
			base (message, innerException) {}

		/// <summary>
		/// Constructs a new CouldNotCreateDirectoryException.
		/// </summary>
		/// <param name="info">The serialized object data about the exception being thrown.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		/// <exception cref="SerializationException">The class name is <b>null</b> or <see cref="Exception.HResult"/> is zero.</exception>
		/// <exception cref="ArgumentNullException"><i>info</i> is a <b>null</b> reference.</exception>
		protected CouldNotCreateDirectoryException (SerializationInfo info, StreamingContext context)
			:base (info, context) {}
		#endregion

		#region Properties
		/// <summary>
		/// The message is looked up again on every read, so it follows the resource language in
		/// effect when it is read.
		/// </summary>
		public override string Message
		{
			get
			{
				if (hasOwnMessage)
					return base.Message;
				return MultiLanguageManager.Instance.GetResourceString(this, "Message");
			}
		}
		#endregion

	}
}
