/*
 * Routes Trace output into the logger's silent channel with a "Trace: " prefix; Write and
 * WriteLine behave the same.
 */
using System.Diagnostics;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.CodeAnalysisService.Common
{
	public class LoggingTraceListener : TraceListener
	{
		public override void Write(string message)
		{
			Logger.LogSilently("Trace: " + message);
		}

		public override void WriteLine(string message)
		{
			Logger.LogSilently("Trace: " + message);
		}
	}
}
