using System;

namespace Telerik.JustCode.Common
{
    public static class Logger
    {
        private static Logging.ILogService logService;

        public static Logging.ILogService LogService
        {
            get
            {
                return logService;
            }
            set
            {
                if (logService == value)
                    return;

                if (logService != null)
                    logService.VerboseEnabledChanged -= LogServiceVerboseEnabledChanged;

                logService = value;

                if (value != null)
                    value.VerboseEnabledChanged += LogServiceVerboseEnabledChanged;
            }
        }

        private static void LogServiceVerboseEnabledChanged(object sender, EventArgs e)
        {
            if (VerbosityChanged != null)
                VerbosityChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// Returns true if verbose mode is enabled.
        /// </summary>
        public static bool IsVerboseEnabled
        {
            get { return logService != null && LogService.IsVerboseEnabled; }
            set
            {
                if (logService != null)
                {
                    LogService.IsVerboseEnabled = value;
                }
            }
        }

        /// <summary>
        /// This event notifies listeners (most importantly the GUI) if the verbosity has changed.
        /// </summary>
        public static event EventHandler VerbosityChanged;

        public static Logging.ILogWriter VSOutputTraceListener;

        public static string CurrentLogFullFileName
        {
            get { return logService != null ? LogService.MainFileLogFullPath : string.Empty; }
        }

        public static void LogException(Exception ex)
        {
            if (logService != null)
                logService.LogException(ex);
        }

        public static void LogException(Exception ex, string message)
        {
            if (logService != null)
                logService.LogException(ex, message);
        }

        public static void ReportException(Logging.ExceptionInfo exInfo)
        {
            if (logService != null)
                logService.ReportException(exInfo);
        }

        public static void LogMessage(string className, string methodName, string message)
        {
            if (logService != null)
                logService.LogMessage(className, methodName, message);
        }

        public static void LogMessage(string format, params object[] args)
        {
            if (logService != null)
                logService.LogMessage(format, args);
        }

        public static void LogMessage(string message)
        {
            if (logService != null)
                logService.LogMessage(message);
        }

        /// <summary>
        /// Logs the specified message but does not report it to any exception listeners.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void LogSilently(string message, params object[] args)
        {
            if (logService != null)
                logService.LogSilently(message, args);
        }

        /// <summary>
        /// Logs the specified message but does not report it to any exception listeners.
        /// </summary>
        /// <param name="message">The message.</param>
        public static void LogSilently(string message)
        {
            if (logService != null)
                logService.LogSilently(message);
        }

        /// <summary>
        /// Logs the specified exception but does not report it to any exception listeners.
        /// </summary>
        /// <param name="exception">The exception to log.</param>
        public static void LogSilently(Exception exception)
        {
            if (logService != null)
                logService.LogSilently(exception);
        }

        /// <summary>
        /// Logs the specified exception and message but does not report it to any exception listeners.
        /// </summary>
        /// <param name="exception">The exception to log.</param>
        public static void LogSilently(Exception exception, string message)
        {
            if (logService != null)
                logService.LogSilently(exception, message);
        }

        /// <summary>
        /// Logs an error.
        /// </summary>
        public static void LogError(string error)
        {
            if (logService != null)
                logService.LogError(error);
        }

        /// <summary>
        /// Logs an error.
        /// </summary>
        public static void LogError(string format, params object[] args)
        {
            if (logService != null)
                logService.LogError(format, args);
        }

        /// <summary>
        /// Logs an error without reporting an exception.
        /// </summary>
        public static void LogErrorSilently(string error)
        {
            if (logService != null)
                logService.LogErrorSilently(error);
        }

        /// <summary>
        /// Logs an error without reporting an exception.
        /// </summary>
        public static void LogErrorSilently(string format, params object[] args)
        {
            if (logService != null)
                logService.LogErrorSilently(format, args);
        }

        /// <summary>
        /// Logs a verbose message if verbose logging is enabled.
        /// </summary>
        /// <param name="className">Name of the class in which the message was issued.</param>
        /// <param name="methodName">Name of the method in which the message was issued.</param>
        /// <param name="message">The message.</param>
        public static void LogVerbose(string className, string methodName, string message)
        {
            if (logService != null)
                logService.LogVerbose(className, methodName, message);
        }

        /// <summary>
        /// Logs a verbose message.
        /// </summary>
        /// <param name="format">Message format.</param>
        /// <param name="args">Message arguments.</param>
        public static void LogVerbose(string format, params object[] args)
        {
            if (logService != null)
                logService.LogVerbose(format, args);
        }

        /// <summary>
        /// Sends a verbose message to active log handlers if verbose logging is enabled.
        /// </summary>
        /// <param name="message"></param>
        public static void LogVerbose(string message)
        {
            if (logService != null)
                logService.LogVerbose(message);
        }
	}
}
