/*
 * Stand-in for the report service of the maker, to which the product sends reports of markers
 * shown on correct code and its own exceptions; that service is not available here. A marker
 * report goes to the log. The exceptions the log service reports stay pending, as none can be sent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Telerik.JustCode.Common;
using Telerik.JustCode.Common.Logging;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.UserInterface.ExceptionReporting
{
    [Export(typeof(IExceptionReportingService))]
    public class ExceptionReportingService : IExceptionReportingService, IReportExceptionListener
    {
        public ExceptionReportingService()
        {
            this.PendingExceptions = new List<ExceptionInfo>();
            if (Logger.LogService != null)
            {
                Logger.LogService.RegisterReportExceptionListener(this);
            }
        }

        public IList<ExceptionInfo> PendingExceptions { get; private set; }

        public event EventHandler PendingExceptionsChanged;

        public void ReportException(ExceptionInfo exceptionInfo)
        {
            lock (this.PendingExceptions)
            {
                this.PendingExceptions.Add(exceptionInfo);
            }

            EventHandler handler = this.PendingExceptionsChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public void ShowGoodCodeRedReportDialog(CodeMarker codeMarker)
        {
            Logger.LogMessage("Good code reported as {0}: {1} at {2} in {3}", codeMarker.Appearance, codeMarker.GroupID, codeMarker.CodeSpan, codeMarker.FilePath.Path);
        }
    }
}
