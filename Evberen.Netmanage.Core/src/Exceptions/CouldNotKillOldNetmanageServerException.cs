/*
 * Exception type with the usual constructors and no fields of its own; only its type name sets it
 * apart from a plain exception.
 */
using System;
using System.Runtime.Serialization;

namespace Evberen.Netmanage.Core.Exceptions
{
	[Serializable]
	public class CouldNotKillOldNetmanageServerException : Exception
	{
		public CouldNotKillOldNetmanageServerException()
		{
		}

		public CouldNotKillOldNetmanageServerException(string message)
			: base(message)
		{
		}

		public CouldNotKillOldNetmanageServerException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Rebuilds the exception from serialized data, which the Serializable attribute relies on.
		/// </summary>
		protected CouldNotKillOldNetmanageServerException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
