using System;
using System.Diagnostics;

namespace EnterpriseDT.Util.Debug
{
	/// <summary>
	/// TraceAppender.
	/// </summary>
	public class TraceAppender : Appender
	{
		#region Constructor
	
		/// <summary>
		/// Empty constructor.
		/// </summary>
		public TraceAppender()
		{
		}
	
		#endregion

		#region Public methods

		/// <summary>
		/// Log.
		/// </summary>
		/// <param name="msg">Message.</param>
		public virtual void Log(string msg)
		{
			// Output goes to every listener in Trace.Listeners. No file or stream is owned here,
			// which is why Close does nothing.
			Trace.WriteLine(msg);
		}

		/// <summary>
		/// Log.
		/// </summary>
		/// <param name="t">Exception.</param>
		public virtual void Log(Exception t)
		{
			Trace.WriteLine(t.GetType().FullName + ": " + t.Message);
			Trace.WriteLine(t.StackTrace.ToString());
		}

		/// <summary>
		/// Close.
		/// </summary>
		public virtual void Close()
		{
		}

		#endregion
	}
}
