/*
 * Forwards formatted log messages to an injected line writer, but only at Info and Error level.
 */
using System;

namespace Telerik.JustCode.Common.Logging
{
    public class VSOutputLogHandler : StringWritingLogHandlerBase
    {
        private ILogWriter vsOutputTraceListener;

        public VSOutputLogHandler(ILogWriter vsOutputTraceListener)
        {
            if (vsOutputTraceListener == null)
            {
                throw new ArgumentNullException("vsOutputTraceListener");
            }

            this.vsOutputTraceListener = vsOutputTraceListener;
        }

        protected override void WriteMessage(LogLevel logLevel, string message)
        {
            switch (logLevel)
            {
                // Verbose and Silent messages are dropped, while Info, Error and any other level
                // fall through to the writer.
                case LogLevel.Verbose:
                case LogLevel.Silent:
                    break;
                default:
                    vsOutputTraceListener.WriteLine(message);
                    break;
            }
        }
    }
}
