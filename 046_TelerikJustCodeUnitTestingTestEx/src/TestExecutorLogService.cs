using System.Diagnostics;
using System.IO;
using Telerik.JustCode.Common;
using Telerik.JustCode.Common.Logging;

namespace Telerik.JustCode.UnitTesting.TestExecutor {
    public class TestExecutorLogService : LogService {
        #region Fields (5)

        private static readonly object syncObject = new object();
        private static TestExecutorLogService instance;
        private FileLogHandlerBase fileLogHandler;
        private readonly string messagePrefix;
        private string mainFileLogFullPath;

        #endregion Fields

        #region Properties (2)

        /// <summary>
        /// Gets the current <see cref="TestExecutorLogService"/> instance
        /// </summary>
        /// <value>The current instance</value>
        public static TestExecutorLogService Instance {
            get {
                if(instance == null) {
                    lock(syncObject) {
                        if(instance == null) {
                            instance = new TestExecutorLogService();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Gets the main file log full path.
        /// </summary>
        /// <value>The main file log full path.</value>
        public override string MainFileLogFullPath {
            get { return this.mainFileLogFullPath; }
        }

        #endregion Properties

        #region Constructors (1)

        private TestExecutorLogService() {
            this.messagePrefix = string.Format("TestExecutor ({0}): ", Process.GetCurrentProcess().Id);
            this.mainFileLogFullPath = string.Empty;
        }

        #endregion Constructors

        #region Methods (3)

        /// <summary>
        /// Ensures the <see cref="TestExecutorLogService"/> is initialized
        /// </summary>
        public void EnsureInitialized(string fullLogFileName) {
            this.EnsureFileLogInitialized(fullLogFileName);
            this.RegisterDefaultReportExceptionListener();
        }

        /// <summary>
        /// Ensures the file log handler is properly initialized and registered.
        /// If <see cref="fileLogHandler"/> is null creates and registers it.
        /// </summary>
        private void EnsureFileLogInitialized(string fullLogFileName) {
            if(this.fileLogHandler == null) {
                this.mainFileLogFullPath = fullLogFileName;
                this.fileLogHandler = new MutexSynchronizedFileLogHandler(fullLogFileName, "JustCode.LoggingMutex.");
                this.fileLogHandler.MessagePrefix = this.messagePrefix;
                this.RegisterLogHandler(this.fileLogHandler);
            }
        }

        /// <summary>
        /// Registers the default report exception listener.
        /// </summary>
        private void RegisterDefaultReportExceptionListener() {
            var fileName = Path.GetFileNameWithoutExtension(MainFileLogFullPath);
            var fileNameAndExtension = string.Format("{0}-testExecutor{1}", fileName, JustCodeConfig.JustCodeLogFileExtension);
            var notReportedExceptionFile = Path.Combine(JustCodeConfig.JustCodeNotReportedExceptionsDirectory,
                                                        fileNameAndExtension);
			base.RegisterDefaultReportExceptionListener(new FileExceptionListener(notReportedExceptionFile));
        }

        #endregion Methods

    }
}
