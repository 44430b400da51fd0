using System;

using System.Diagnostics;
using System.IO;

namespace EnterpriseDT.Util.Debug
{
	/// <summary>
	/// FileAppender.
	/// </summary>
	public class FileAppender : Appender
	{
		#region Constructor

		/// <summary>
		/// Constructor.
		/// </summary>
		public FileAppender(string fileName)
		{
			this.fileName = fileName;
			// Opens in append mode, so earlier log content is kept; the file stays open until
			// Close.
			this.log = new StreamWriter(fileName, true);
		}

		#endregion

		#region Properties

		/// <summary>
		/// FileName.
		/// </summary>
		public string FileName
		{
			get
			{
				return this.fileName;
			}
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
			// Flushed on every line so the log is complete even if Close is never called.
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
			log.Flush();
			// After Close, further Log calls throw ObjectDisposedException.
			log.Close();
		}

		#endregion

		#region Attributes

		/// <summary>
		/// Handles the StreamWriter.
		/// </summary>
		private System.IO.StreamWriter log;
		private string fileName;
		
		#endregion
	}
}
