using System;
using System.Diagnostics;
using System.IO;

namespace EnterpriseDT.Util.Debug
{
	/// <summary>
	/// StandardOutputAppender.
	/// </summary>
	public class StandardOutputAppender : Appender
	{
		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public StandardOutputAppender()
		{
			// A new writer over the process's standard output, separate from Console.Out.
			this.log = new StreamWriter(System.Console.OpenStandardOutput());
		}

		#endregion

		#region Public methods
		
		/// <summary>
		/// Log.
		/// </summary>
		/// <param name="msg">Message.</param>
		public virtual void Log(string msg)
		{
			log.WriteLine(msg);
			// Flushed each time because the writer is not set to AutoFlush.
			log.Flush();
		}

		/// <summary>
		/// Log.
		/// </summary>
		/// <param name="t">Exception.</param>
		public virtual void Log(Exception t)
		{
			log.WriteLine(t.GetType().FullName + ": " + t.Message);
			log.WriteLine(t.StackTrace.ToString());	
			log.Flush();
		}		

		/// <summary>
		/// Close.
		/// </summary>
		public virtual void Close()
		{
			// Only flushes; standard output stays open, so logging can continue after Close.
			log.Flush();
		}

		#endregion
		
		#region Attributes

		/// <summary>
		/// Handles the StreamWriter.
		/// </summary>
		private System.IO.StreamWriter log;

		#endregion
	}
}
