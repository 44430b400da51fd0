using System;

namespace Evberen.IO.Drive
{
	/// <summary>
	///     Raised when a drive or a sector cannot be accessed
	/// </summary>
	public class DriveException : Exception
	{
		public DriveException(String message) : base(message)
		{
		}
	}
}
