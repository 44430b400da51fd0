using System;
using System.IO;
using Evberen.Utility.Misc;

namespace Evberen.Utility.Logger
{
	/// <summary>
	/// Error log of the application: every entry is appended with its time to
	/// "&lt;user application data&gt;\Evberen\&lt;process name&gt;.ErrorLog.txt". Logging never throws.
	/// </summary>
	public class ErrorLog
	{
		private static object syncRoot = new object();

		/// <summary>
		/// The log file
		/// </summary>
		private static string Filename
		{
			get { return EvberenPreferences.EvberenUserApplicationDataPath + "\\" + System.Diagnostics.Process.GetCurrentProcess().ProcessName + ".ErrorLog.txt"; }
		}

		public static void WriteError(Exception exception)
		{
			Write("ERROR", exception.ToString());
		}

		public static void WriteError(Exception exception, string message)
		{
			Write("ERROR", message + "\r\n" + exception);
		}

		public static void WriteError(string message)
		{
			Write("ERROR", message);
		}

		public static void WriteDebug(Exception exception, string message)
		{
			Write("DEBUG", message + "\r\n" + exception);
		}

		private static void Write(string level, string text)
		{
			try
			{
				lock (syncRoot)
				{
					Directory.CreateDirectory(Path.GetDirectoryName(Filename));
					File.AppendAllText(Filename, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + " " + text + "\r\n");
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
