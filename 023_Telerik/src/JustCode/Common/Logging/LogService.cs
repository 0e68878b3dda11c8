/*
 * Routes log output and exception reports. Messages and exception entries go to every registered
 * ILogHandler, and exceptions passed to LogException or ReportException also go to every
 * IReportExceptionListener. lockMe guards the handler and listener lists, the pending-report queue
 * and the VS output handler. Each dispatch copies its list under the lock and calls out after
 * releasing it, so callbacks may register, unregister or log again without disturbing the loop.
 * Reports made while no listener is registered are queued, offered to the default listener if one
 * is set, and delivered later by ReportNotReportedExceptions.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Text;
using Telerik.JustCode.Common.Logging;
using Telerik.JustCode.Utils;

namespace Telerik.JustCode.Common.Logging
{
    public class LogService : ILogService
    {
        #region Fields

        readonly object lockMe = new object();
        /// <summary>
        /// Preallocated and reused for out-of-memory messages; its own lock keeps concurrent
        /// out-of-memory logs from mixing their text.
        /// </summary>
        readonly StringBuilder oomStringbuilder = new StringBuilder(512);

        bool isVerboseEnabled;

        readonly List<ILogHandler> logHandlers;
        readonly List<IReportExceptionListener> exceptionListeners;
        /// <summary>
        /// Exceptions reported while no listener was registered; drained by
        /// ReportNotReportedExceptions.
        /// </summary>
        readonly List<ExceptionInfo> notReportedExceptions;

        /// <summary>
        /// Set once by EnsureVSOutputTraceListener; LogExceptionFromLogHandler also writes to it
        /// directly.
        /// </summary>
        VSOutputLogHandler vsOutputLogHandler;
        /// <summary>
        /// Set by subclasses through RegisterDefaultReportExceptionListener and used only while the
        /// listener list is empty.
        /// </summary>
        IReportExceptionListener defaultExceptionReportListener;

        #endregion

        #region Constructors

        public LogService()
        {
            logHandlers = new List<ILogHandler>();
            exceptionListeners = new List<IReportExceptionListener>();
            notReportedExceptions = new List<ExceptionInfo>();
            isVerboseEnabled = false;
        }
        #endregion

        #region ILogService Members

        public bool IsVerboseEnabled
        {
            get { return isVerboseEnabled; }
            set
            {
                // The event fires only on an actual change, so setting the same value twice raises
                // nothing; Logger relays it as VerbosityChanged.
                if (value != isVerboseEnabled)
                {
                    isVerboseEnabled = value;
                    OnVerboseEnabledChanged();
                }
            }
        }

        protected virtual void OnVerboseEnabledChanged()
        {
            if (VerboseEnabledChanged != null)
                VerboseEnabledChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Empty here; Logger.CurrentLogFullFileName returns whatever an override supplies.
        /// </summary>
        public virtual string MainFileLogFullPath
        {
            get { return string.Empty; }
        }

        public event EventHandler VerboseEnabledChanged;

        public void LogException(Exception ex)
        {
            LogException(ex, string.Empty);
        }

        /// <summary>
        /// Builds the final caller message according to the kind of exception, then logs the entry
        /// to every handler and reports it to the listeners; a null exception is ignored.
        /// </summary>
        public void LogException(Exception ex, string message)
        {
            if (ex != null)
            {
                // Example: message "Load" becomes "Load [Used memory before gc: N, used memory
                // after gc: M]", with the byte counts GC.GetTotalMemory gives before and after a
                // forced full collection.
                if (ex.IsCausedByOutOfMemoryException())
                {
                    // Cannot rely on the message, building new one here ourselves

                    long usedMemoryBeforeGc = GC.GetTotalMemory(false);
                    
                    Gc();
                    
                    long usedMemoryAfterGc = GC.GetTotalMemory(false);
                    lock (oomStringbuilder)
                    {
                        oomStringbuilder.Length = 0;
                        if (message != null)
                            oomStringbuilder.Append(message);
                        oomStringbuilder.Append(" [Used memory before gc: ");
                        oomStringbuilder.Append(usedMemoryBeforeGc);
                        oomStringbuilder.Append(", ");
                        oomStringbuilder.Append("used memory after gc: ");
                        oomStringbuilder.Append(usedMemoryAfterGc);
                        oomStringbuilder.Append("]");
                        
                        message = oomStringbuilder.ToString();
                    }
                }
                else if (ex is System.Threading.ThreadAbortException)
                {
                    // ThreadAbortException is thrown if the shutdown process
                    // wants to abort our background threads.
                    // We don't need to handle it, just log it silently "in case".
                    LogSilently(ex);
                    // Returning here means the entry reaches handlers only as silent text and is
                    // never reported to listeners.
                    return;
                }
                else
                {
                    ReflectionTypeLoadException reflectEx;
                    // Each loader exception becomes its own entry tagged "Loader Exception" and
                    // goes to handlers only; the outer exception then follows the normal
                    // log-and-report path with the caller message unchanged.
                    if (ex.TryGetCausingExceptionOfType(out reflectEx))
                    {
                        if (reflectEx.LoaderExceptions != null)
                        {
                            foreach (var le in reflectEx.LoaderExceptions)
                            {
                                var ei = new ExceptionInfo(le, "Loader Exception");
                                HandleLogException(ei);
                            }
                        }
                    }
                    else 
                    {
                        var builder = new StringBuilder();
                        if (message != null)
                            builder.Append(message);
                        // Formatted as uppercase hex, so a result of -2147467259 appears as "
                        // [HResult: 80004005] " after the caller message.
                        builder.AppendFormat(" [HResult: {0:X}] ", ex.GetHResult());
                        message = builder.ToString();
                    }
                }

                var exInfo = new ExceptionInfo(ex, message);

                HandleLogException(exInfo);
                ReportException(exInfo);
            }
        }

        /// <summary>
        /// A null entry is ignored; unlike LogException, this sends nothing to log handlers.
        /// </summary>
        public void ReportException(ExceptionInfo exInfo)
        {
            if (exInfo != null)
            {
                HandleReportException(exInfo);
            }
        }

        /// <summary>
        /// Example: ("Parser", "Run", "done") is logged as "Parser.Run() - done".
        /// </summary>
        public void LogMessage(string className, string methodName, string message)
        {
            LogMessage(FormatClassMethodMessage(className, methodName, message));
        }

        public void LogMessage(string format, params object[] args)
        {
            // A null format is ignored; otherwise string.Format throws on a format whose
            // placeholders don't match args.
            if (format != null)
                LogMessage(string.Format(format, args));
        }

        public void LogMessage(string message)
        {
            if (!string.IsNullOrEmpty(message))
                HandleLogMessage(message);
        }

        public void LogSilently(string message)
        {
            if (!string.IsNullOrEmpty(message))
                HandleLogSilently(message);
        }

        public void LogSilently(string format, params object[] args)
        {
            if (!string.IsNullOrEmpty(format))
                HandleLogSilently(string.Format(format, args));
        }

        public void LogSilently(Exception exception)
        {
            if (exception != null)
                HandleLogSilently(ExceptionInfo.GetExceptionString(exception));
        }

        /// <summary>
        /// The message and the exception text go to handlers as two separate silent entries,
        /// message first; with a null exception nothing is logged at all.
        /// </summary>
        public void LogSilently(Exception exception, string message)
        {
            if (exception == null)
                return;
            if (!string.IsNullOrEmpty(message))
                LogSilently(message);

            LogSilently(exception);
        }

        public void LogError(string error)
        {
            if (string.IsNullOrEmpty(error))
                return;
            // Wrapping the text in a LoggedErrorException sends it through LogException, so it
            // gains the HResult suffix and is reported to listeners like any thrown exception.
            var ex = new LoggedErrorException(error);
            LogException(ex);
        }

        public void LogError(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public void LogErrorSilently(string error)
        {
            if (string.IsNullOrEmpty(error))
                return;
            var ex = new LoggedErrorException(error);
            // Logged only as silent text to handlers, including the log-site stack trace from
            // GetExceptionString.
            LogSilently(ex);
        }

        public void LogErrorSilently(string format, params object[] args)
        {
            LogErrorSilently(string.Format(format, args));
        }

        public void LogVerbose(string className, string methodName, string message)
        {
            // The verbose flag is checked before formatting, so disabled verbose logging does no
            // string work.
            if (IsVerboseEnabled)
            {
                HandleLogVerbose(FormatClassMethodMessage(className, methodName, message));
            }
        }

        public void LogVerbose(string format, params object[] args)
        {
            if (IsVerboseEnabled && !string.IsNullOrEmpty(format))
            {
                HandleLogVerbose(string.Format(format, args));
            }
        }

        public void LogVerbose(string message)
        {
            if (IsVerboseEnabled && !string.IsNullOrEmpty(message))
            {
                HandleLogVerbose(message);
            }
        }

        public void RegisterLogHandler(ILogHandler logHandler)
        {
            lock (lockMe)
            {
                // Duplicates are allowed, so a handler added twice receives each entry twice;
                // UnregisterLogHandler removes one occurrence per call.
                logHandlers.Add(logHandler);
            }
        }

        public bool UnregisterLogHandler(ILogHandler logHandler)
        {
            bool isReferenceRemoved;
            lock (lockMe)
            {
                isReferenceRemoved = logHandlers.Remove(logHandler);
            }
            return isReferenceRemoved;
        }

        public void RegisterReportExceptionListener(IReportExceptionListener exceptionListener)
        {
            lock (lockMe)
            {
                exceptionListeners.Add(exceptionListener);
            }
        }

        public bool UnregisterReportExceptionListener(IReportExceptionListener exceptionListener)
        {
            bool isReferenceRemoved;
            lock (lockMe)
            {
                isReferenceRemoved = exceptionListeners.Remove(exceptionListener);
            }
            return isReferenceRemoved;
        }

        /// <summary>
        /// If there were exceptions until now because no exception listener was registered, 
        /// we report them from this point on.
        /// </summary>
        public void ReportNotReportedExceptions()
        {
            List<ExceptionInfo> notReportedExceptionsLocal;
            List<IReportExceptionListener> exceptionListenersLocal;

            // The queue is taken and cleared in one locked step, so a report arriving during
            // delivery goes into a fresh queue or to listeners and is not lost or sent twice from
            // this batch.
            lock (lockMe)
            {
                notReportedExceptionsLocal = new List<ExceptionInfo>(notReportedExceptions);
                notReportedExceptions.Clear();
                exceptionListenersLocal = new List<IReportExceptionListener>(exceptionListeners);
            }

            // Entries that already reached the default listener when first reported are sent again
            // here, now to every registered listener.
            foreach (var exceptionInfo in notReportedExceptionsLocal)
            {
                ReportExceptionToListeners(exceptionListenersLocal, exceptionInfo);
            }
        }

        public void EnsureVSOutputTraceListener(ILogWriter vsOutputTraceListener)
        {
            lock (lockMe)
            {
                // Only the first call has effect, and a later writer is ignored.
                // RegisterLogHandler takes lockMe again, which the same thread may do because C#
                // locks are reentrant.
                if (vsOutputLogHandler == null)
                {
                    vsOutputLogHandler = new VSOutputLogHandler(vsOutputTraceListener);
                    RegisterLogHandler(vsOutputLogHandler);
                    Logger.VSOutputTraceListener = vsOutputTraceListener; // so that the options dialog can use it
                }
            }
        }

        #endregion

        #region Protected Methods

        protected void HandleLogException(ExceptionInfo exceptionInfo)
        {
            List<ILogHandler> logHandlersLocal;
            lock (lockMe)
            {
                logHandlersLocal = new List<ILogHandler>(logHandlers);
            }

            // A failing handler is passed to LogExceptionFromLogHandler and does not stop the
            // remaining handlers.
            foreach (ILogHandler logHandler in logHandlersLocal)
            {
                try
                {
                    logHandler.LogException(exceptionInfo);
                }
                catch (Exception ex)
                {
                    LogExceptionFromLogHandler(ex);
                }
            }
        }

        protected void HandleReportException(ExceptionInfo exceptionInfo)
        {
            List<IReportExceptionListener> exceptionListenersLocal;
            lock (lockMe)
            {
                exceptionListenersLocal = new List<IReportExceptionListener>(exceptionListeners);
            }

            // With listeners present nothing is queued; a listener's failure is logged to handlers
            // but not reported again, so a failing listener cannot start a loop.
            if (exceptionListenersLocal.Count > 0)
            {
                // There are listeners for exceptions, report it to all of them
                foreach (var exceptionListener in exceptionListenersLocal)
                {
                    try
                    {
                        exceptionListener.ReportException(exceptionInfo);
                    }
                    catch (Exception ex)
                    {
                        HandleLogException(new ExceptionInfo(ex));                        
                    }
                }
            }
            else
            {
                // No exception listener was added so far. Report the exceptions as soon as it happens.
                IReportExceptionListener defaultListener;
                lock (lockMe)
                {
                    defaultListener = defaultExceptionReportListener;
                    // The entry is queued even when the default listener handles it, so
                    // ReportNotReportedExceptions delivers it again later.
                    notReportedExceptions.Add(exceptionInfo);
                }

                // if an exception report listener is set, use it
                // so at least some exceptions are reported.
                if (defaultListener != null)
                {
                    try
                    {
                        defaultListener.ReportException(exceptionInfo);
                    }
                    catch (Exception ex)
                    {
                        HandleLogException(new ExceptionInfo(ex));
                    }
                }
            }
        }
        
        void ReportExceptionToListeners(List<IReportExceptionListener> exceptionListenersLocal, ExceptionInfo exceptionInfo)
        {
            foreach (var listener in exceptionListenersLocal)
            {
                try
                {
                    listener.ReportException(exceptionInfo);
                }
                catch (Exception ex)
                {
                    HandleLogException(new ExceptionInfo(ex));
                }
            }
        }

        protected void HandleLogMessage(string message)
        {
            // All handlers get the one timestamp taken before the loop, so their entries show the
            // same time.
            var timeStamp = DateTime.Now;
            List<ILogHandler> logHandlersLocal;
            lock (lockMe)
            {
                logHandlersLocal = new List<ILogHandler>(logHandlers);
            }

            foreach (ILogHandler logHandler in logHandlersLocal)
            {
                try
                {
                    logHandler.LogInfo(timeStamp, message);
                }
                catch (Exception ex)
                {
                    LogExceptionFromLogHandler(ex);                    
                }
            }
        }

        protected void HandleLogSilently(string message)
        {
            var timeStamp = DateTime.Now;
            List<ILogHandler> logHandlersLocal;
            lock (lockMe)
            {
                logHandlersLocal = new List<ILogHandler>(logHandlers);
            }

            foreach (ILogHandler logHandler in logHandlersLocal)
            {
                try
                {
                    // Failures are dropped rather than passed to LogExceptionFromLogHandler, which
                    // itself logs silently; a handler that always failed here would otherwise
                    // recurse without end.
                    logHandler.LogSilently(timeStamp, message);
                }
                catch
                {
                    // ignore
                }
            }
        }

        protected void HandleLogVerbose(string message)
        {
            var timeStamp = DateTime.Now;
            List<ILogHandler> logHandlersLocal;
            lock (lockMe)
            {
                logHandlersLocal = new List<ILogHandler>(logHandlers);
            }

            foreach (ILogHandler logHandler in logHandlersLocal)
            {
                try
                {
                    logHandler.LogVerbose(timeStamp, message);
                }
                catch (Exception ex)
                {
                    LogExceptionFromLogHandler(ex);
                }
            }
        }

        /// <summary>
        /// Protected, so only subclasses choose the fallback listener; a replacement affects only
        /// reports made after the call.
        /// </summary>
        protected void RegisterDefaultReportExceptionListener(IReportExceptionListener exceptionListener)
        {
            lock (lockMe)
            {
                defaultExceptionReportListener = exceptionListener;
            }
        }

        /// <summary>
        /// Virtual, so a subclass can change how handler failures are recorded. While still
        /// registered, the VS output handler gets the failure twice: once as silent text through
        /// the normal loop, once as an exception entry below.
        /// </summary>
        protected virtual void LogExceptionFromLogHandler(Exception ex)
        {
            LogSilently(ex, "Exception from log handler");
            VSOutputLogHandler vsoutputLogHandlerLocal;
            lock (lockMe)
            {
                vsoutputLogHandlerLocal = vsOutputLogHandler;
            }
            if (vsoutputLogHandlerLocal != null)
            {
                // The "standard" sequence will not be called when an exception within a log handler 
                // is raised because that exception is handled separately. This means the vs ouput log handler
                // could mis an exception of an exception within the log handler
                // This is why the vs output log handler is handled separately here.
                try
                {
                    vsoutputLogHandlerLocal.LogException(new ExceptionInfo(ex));
                }
                catch (Exception ex2)
                {
                    LogSilently(ex2, "Exception from log handler (2)");
                }
            }
        }

        #endregion

        #region Private Helpers

        private static string FormatClassMethodMessage(string className, string methodName, string message)
        {
            return string.Format("{0}.{1}() - {2}", className, methodName, message);
        }

        /// <summary>
        /// Collecting, running finalizers and collecting again also reclaims objects that became
        /// unreachable only once their finalizers ran.
        /// </summary>
        private static void Gc()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        #endregion
    }
}
