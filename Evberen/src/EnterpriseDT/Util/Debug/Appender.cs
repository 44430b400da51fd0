/*
 * Contract for a debug log sink that accepts text messages, exceptions and a close request.
 */
using System;

namespace EnterpriseDT.Util.Debug
{
	public interface Appender
	{
		void Close();
		void Log(String msg);
		void Log(Exception t);
	}
}
