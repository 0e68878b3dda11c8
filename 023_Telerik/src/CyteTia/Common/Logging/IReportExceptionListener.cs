namespace Telerik.CyteTia.Common.Logging
{
    public interface IReportExceptionListener
    {
        void ReportException(ExceptionInfo exceptionInfo);
    }
}
