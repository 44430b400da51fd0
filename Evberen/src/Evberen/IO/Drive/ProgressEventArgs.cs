#region Imports

using System;

#endregion

namespace Evberen.IO.Drive
{
	/// <summary>
	/// ProgressEventArgs
	/// </summary>
	public class ProgressEventArgs : EventArgs
	{
		#region Public variables

		/// <summary>
		/// Ready
		/// </summary>
		public bool Ready;
		/// <summary>
		/// Successful
		/// </summary>
		public bool Successfull;
		/// <summary>
		/// Exception
		/// </summary>
		public Exception Exception;
		/// <summary>
		/// ProgressValue
		/// </summary>
		public int ProgressValue;

		#endregion
	}
}
