/*
 * Turns each ILogHandler call into one text line: every entry point maps to a LogLevel and goes
 * through DoLog, which drops null or whitespace-only text, formats the line and hands it to the
 * subclass's WriteMessage. Exception entries use the info's LoggedAt time and its ToString text.
 */
using System;
using System.Runtime.CompilerServices;
using Telerik.JustCode.Common.Logging;

namespace Telerik.JustCode.Common.Logging
{
    public abstract class StringWritingLogHandlerBase : ILogHandler
    {
        /// <summary>
        /// Set to empty in the constructor; when non-empty, it goes before the message text, after
        /// the level and timestamp.
        /// </summary>
        public string MessagePrefix { get; set; }
        
        protected abstract void WriteMessage(LogLevel logLevel, string message);

        public StringWritingLogHandlerBase()
        {
            MessagePrefix = string.Empty;
        }
        #region ILogHandler Members

        public void LogInfo(DateTime timeStamp, string message)
        {
            DoLog(timeStamp, LogLevel.Info, message);
        }

        public void LogVerbose(DateTime timeStamp, string message)
        {
            DoLog(timeStamp, LogLevel.Verbose, message);
        }

        /// <summary>
        /// Timestamped with LoggedAt, not the current time, and written as the caller message line
        /// followed by the exception text.
        /// </summary>
        public void LogException(ExceptionInfo exceptionInfo)
        {
            DoLog(exceptionInfo.LoggedAt, LogLevel.Error, exceptionInfo.ToString());
        }

        public void LogSilently(DateTime timeStamp, string message)
        {
            DoLog(timeStamp, LogLevel.Silent, message);
        }

        protected void DoLog(DateTime timeStamp, LogLevel logLevel, string message)
        {
            if (message == null)
                return;

            if (message.Trim().Length == 0)
                return;

            string traceMessage = FormatLogMessage(timeStamp, logLevel, message);
            WriteMessage(logLevel, traceMessage);
        }

        #endregion

        #region Private Helpers
        protected string GetStringForLogLevel(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.Info:
                    return "INFO";

                case LogLevel.Error:
                    return "ERROR";

                case LogLevel.Verbose:
                    return "VERBOSE";

                case LogLevel.Silent:
                    return "SILENT";
                // An unknown level yields an empty label, so the line starts with a space.
                default:
                    return string.Empty;
            }
        }

        protected string FormatLogMessage(DateTime timeStamp, LogLevel logLevel, string message)
        {
            if (!string.IsNullOrEmpty(MessagePrefix))
                message = MessagePrefix + message;
            // Example: prefix "[A] " and Info message "ready" give "INFO yyyy-MM-dd HH:mm:ss.fff :
            // [A] ready", with the timestamp in invariant culture to the millisecond.
            return string.Format("{0} {1} : {2}",
                GetStringForLogLevel(logLevel),
                timeStamp.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture),
                message);
        }

        #endregion
    }
}
