/*
 * File log handler whose writer is a MutexSynchronizedFileLogWriter built from the path and mutex
 * prefix; old-log pruning runs in the base constructor before that writer exists.
 */
namespace Telerik.JustCode.Common.Logging
{
    public class MutexSynchronizedFileLogHandler : FileLogHandlerBase
    {
        public MutexSynchronizedFileLogHandler(string logFilePath, string mutexPrefix)
            : this(logFilePath, mutexPrefix, true)
        { }

        public MutexSynchronizedFileLogHandler(string logFilePath, string mutexPrefix, bool cleanOldLogs)
            : base(logFilePath, cleanOldLogs)
        {
        	fileLogTraceListener = new MutexSynchronizedFileLogWriter(logFilePath, mutexPrefix);
        }
    }
}
