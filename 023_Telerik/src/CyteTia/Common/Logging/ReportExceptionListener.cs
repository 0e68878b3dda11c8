using System;

namespace Telerik.CyteTia.Common.Logging
{
    public class ReportExceptionListener : IReportExceptionListener
    {
        private Action<ExceptionInfo> reportExceptionListener;

        public ReportExceptionListener(Action<ExceptionInfo> reportExceptionCallBack)
        {
            if (reportExceptionCallBack == null)
            {
                throw new ArgumentNullException("reportExceptionCallBack");
            }

            this.reportExceptionListener = reportExceptionCallBack;
        }

        public void ReportException(ExceptionInfo exceptionInfo)
        {
            this.reportExceptionListener.Invoke(exceptionInfo);
        }
    }
}
