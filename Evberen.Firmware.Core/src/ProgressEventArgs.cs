/*
 * Carries one progress report: percentage, completion and success flags, and any caught exception.
 */
using System;

namespace Evberen.Firmware.Core
{
	public class ProgressEventArgs : EventArgs
	{
		public bool Ready;
		public bool Successfull;
		public Exception Exception;
		public int ProgressValue;
		public ProgressEventArgs()
		{
		}

	}
}
