using System;
using System.IO;
using Evberen.Utility.Logger;
using Xunit;

namespace Evberen.Tests.Utility
{
	public class ErrorLogTests
	{
		[Fact]
		public void ErrorsAreAppendedToTheLogFile()
		{
			string marker = Guid.NewGuid().ToString("N");
			ErrorLog.WriteError(new InvalidOperationException("failure " + marker), "context " + marker);

			string log = File.ReadAllText(ErrorLog.Filename);
			Assert.Contains("ERROR context " + marker, log);
			Assert.Contains("InvalidOperationException: failure " + marker, log);
		}
	}
}
