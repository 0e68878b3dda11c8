/*
 * Callback contract that is handed an ExceptionInfo to report.
 */
namespace Telerik.JustCode.Common.Logging
{
    public interface IReportExceptionListener
    {
        void ReportException(ExceptionInfo exceptionInfo);
    }
}
