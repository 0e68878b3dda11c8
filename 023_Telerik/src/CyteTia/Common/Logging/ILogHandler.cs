/*
 * Contract for a sink that receives timestamped info, verbose and silent messages plus exception
 * records.
 */
using System;
namespace Telerik.JustCode.Common.Logging
{
    public interface ILogHandler
    {
        void LogInfo(DateTime timeStamp, string message);

        void LogVerbose(DateTime timeStamp, string message);

        void LogException(ExceptionInfo exceptionInfo);

        void LogSilently(DateTime timeStamp, string message);
    }
}
