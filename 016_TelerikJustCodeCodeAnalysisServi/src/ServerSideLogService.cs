/*
 * Provides the single log service for the server process. Every file message is prefixed with the
 * process id. EnsureInitialized stores the exception-file settings, registers a mutex-synchronized
 * file handler on the first call only, and then registers a listener that writes unreported
 * exceptions to a file named after the main log.
 */
using Telerik.JustCode.Common.Logging;
using System.IO;
using System.Diagnostics;

namespace Telerik.JustCode.CodeAnalysisService.Server
{
	public class ServerSideLogService : LogService
	{
		static ServerSideLogService instance;
		private FileLogHandlerBase fileLogHandler;
		string messagePrefix;
		string mainFileLogFullPath;
		private string notReportedExceptionsDirectory;
		private string notReportedExceptionFileExtension;

		/// <summary>
		/// Created on first access; the constructor is private, so this is the only instance.
		/// </summary>
		public static ServerSideLogService Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new ServerSideLogService();
				}
				return instance;
			}
		}

		public override string MainFileLogFullPath
		{
			get
			{
				return mainFileLogFullPath;
			}
		}

		private ServerSideLogService()
		{
			// For example, process id 4120 gives the prefix "Server (4120): ".
			messagePrefix = "Server (" + Process.GetCurrentProcess().Id + "): ";
			mainFileLogFullPath = string.Empty;
		}

		public void EnsureInitialized(string fullLogFileName, string synchronizedLoggingMutexPrefix, string notReportedExceptionsDirectory, string notReportedExceptionFileExtension)
		{
			this.notReportedExceptionsDirectory = notReportedExceptionsDirectory;
			this.notReportedExceptionFileExtension = notReportedExceptionFileExtension;
			EnsureFileLogInitialized(fullLogFileName, synchronizedLoggingMutexPrefix);
			RegisterDefaultReportExceptionListener();
		}

		private void EnsureFileLogInitialized(string fullLogFileName, string synchronizedLoggingMutexPrefix)
		{
			// Only the first call creates the handler, so later calls keep the original path and
			// mutex prefix.
			if (fileLogHandler == null)
			{
				this.mainFileLogFullPath = fullLogFileName;
				fileLogHandler = new MutexSynchronizedFileLogHandler(fullLogFileName, synchronizedLoggingMutexPrefix);
				fileLogHandler.MessagePrefix = messagePrefix;
				this.RegisterLogHandler(fileLogHandler);
			}
		}

		/// <summary>
		/// For example, a main log "analysis.log" and extension ".txt" give "analysis-server.txt"
		/// in the exceptions directory. This runs on every EnsureInitialized call.
		/// </summary>
		private void RegisterDefaultReportExceptionListener()
		{
			string mainLogFileNameWithoutExtension = Path.GetFileNameWithoutExtension(this.MainFileLogFullPath);
			string exceptionLogFileName = mainLogFileNameWithoutExtension + "-server" + notReportedExceptionFileExtension;
			string notReportedExceptionFile = Path.Combine(notReportedExceptionsDirectory, exceptionLogFileName);

			this.RegisterDefaultReportExceptionListener(new FileExceptionListener(notReportedExceptionFile));
		}
	}
}
