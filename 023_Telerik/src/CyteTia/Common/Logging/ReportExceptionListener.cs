/*
 * Adapts a delegate to the exception-listener contract so a lambda can be registered as a
 * listener.
 */
using System;

namespace Telerik.JustCode.Common.Logging
{
    public class ReportExceptionListener : IReportExceptionListener
    {
        private Action<ExceptionInfo> reportExceptionListener;

        public ReportExceptionListener(Action<ExceptionInfo> reportExceptionCallBack)
        {
            if (reportExceptionCallBack == null)
            {
                // Rejecting null here means ReportException can invoke the delegate without
                // checking.
                throw new ArgumentNullException("reportExceptionCallBack");
            }

            this.reportExceptionListener = reportExceptionCallBack;
        }

        public void ReportException(ExceptionInfo exceptionInfo)
        {
            // The callback runs synchronously on the reporting thread, and anything it throws
            // reaches the caller.
            this.reportExceptionListener.Invoke(exceptionInfo);
        }
    }
}
