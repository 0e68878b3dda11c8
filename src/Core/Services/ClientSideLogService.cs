/*
 * The log service of the IDE process, the twin of the analysis server's ServerSideLogService.
 * EnsureInitialized creates, on its first call only, the main log file in the log directory, named
 * after the start time and the process id, and registers a mutex-synchronized handler for it, so an
 * analysis server handed the same file name can write into it too. Every message is prefixed with
 * the process id. Exceptions that no listener reports go to a file named after the main log in the
 * directory for not reported exceptions.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Telerik.JustCode.Common;
using Telerik.JustCode.Common.Logging;

namespace Telerik.JustCode.Services
{
    public class ClientSideLogService : LogService
    {
        public const string SynchronizedLoggingMutexPrefix = "IdeExtensionLog";
        public const string NotReportedExceptionFileExtension = ".txt";

        private static ClientSideLogService instance;

        private readonly string messagePrefix;
        private FileLogHandlerBase fileLogHandler;
        private string mainFileLogFullPath;

        /// <summary>
        /// Created on first access; the constructor is private, so this is the only instance.
        /// </summary>
        public static ClientSideLogService Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ClientSideLogService();
                }

                return instance;
            }
        }

        private ClientSideLogService()
        {
            // For example, process id 4120 gives the prefix "Client (4120): ".
            messagePrefix = "Client (" + Process.GetCurrentProcess().Id + "): ";
            mainFileLogFullPath = string.Empty;
        }

        public override string MainFileLogFullPath
        {
            get { return mainFileLogFullPath; }
        }

        /// <summary>
        /// Only the first call creates the log file and its handler; later calls change nothing.
        /// A main log "ide-20240131-093000-4120.log" sends not reported exceptions to
        /// "ide-20240131-093000-4120-client.txt".
        /// </summary>
        public void EnsureInitialized()
        {
            if (fileLogHandler != null)
            {
                return;
            }

            string logDirectory = JustCodeConfig.JustCodeLogDirectory;
            Directory.CreateDirectory(logDirectory);

            string logFileName = string.Format(CultureInfo.InvariantCulture, "ide-{0:yyyyMMdd-HHmmss}-{1}{2}",
                DateTime.Now, Process.GetCurrentProcess().Id, JustCodeConfig.JustCodeLogFileExtension);
            mainFileLogFullPath = Path.Combine(logDirectory, logFileName);

            fileLogHandler = new MutexSynchronizedFileLogHandler(mainFileLogFullPath, SynchronizedLoggingMutexPrefix);
            fileLogHandler.MessagePrefix = messagePrefix;
            RegisterLogHandler(fileLogHandler);

            string exceptionLogFileName = Path.GetFileNameWithoutExtension(mainFileLogFullPath) + "-client" + NotReportedExceptionFileExtension;
            RegisterDefaultReportExceptionListener(new FileExceptionListener(Path.Combine(JustCodeConfig.JustCodeNotReportedExceptionsDirectory, exceptionLogFileName)));
        }
    }
}
