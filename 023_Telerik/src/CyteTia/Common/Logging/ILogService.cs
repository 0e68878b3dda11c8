/*
 * Central logging entry point offering info, verbose, silent and error messages, exception logging
 * and reporting, and a verbose switch with a change event. Handlers and exception-report listeners
 * are attached and detached at run time through register and unregister pairs, and each unregister
 * call returns a bool. Several overloads take a composite format string with arguments, alongside
 * plain-message and class-and-method forms.
 */
using System;

namespace Telerik.JustCode.Common.Logging
{
    public interface ILogService
    {
        bool IsVerboseEnabled { get; set; }

        string MainFileLogFullPath { get; }

        event EventHandler VerboseEnabledChanged;

        void ReportException(ExceptionInfo exInfo);

        void LogException(Exception ex);

        void LogException(Exception ex, string message);

        void LogMessage(string className, string methodName, string message);

        void LogMessage(string format, params object[] args);

        void LogMessage(string message);

        void LogSilently(string message);

        void LogSilently(string format, params object[] args);

        void LogSilently(Exception exception);

        void LogSilently(Exception exception, string message);

        void LogError(string error);

        void LogError(string format, params object[] args);

        void LogErrorSilently(string error);

        /// <summary>
        /// This overload has no params modifier, so callers must pass the arguments as an explicit
        /// array.
        /// </summary>
        void LogErrorSilently(string format, object[] args);

        void LogVerbose(string className, string methodName, string message);

        void LogVerbose(string format, params object[] args);

        void LogVerbose(string message);

        void RegisterLogHandler(ILogHandler logHandler);

        bool UnregisterLogHandler(ILogHandler logHandler);

        void RegisterReportExceptionListener(IReportExceptionListener exceptionListener);

        bool UnregisterReportExceptionListener(IReportExceptionListener exceptionListener);

        void ReportNotReportedExceptions();
    }
}
