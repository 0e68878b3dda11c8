/*
 * Runs a unit test task in the AppDomain where it is created. It derives from MarshalByRefObject,
 * so it can be called from another domain. The constructor sets up logging and the assembly
 * locator, then fetches the run settings once. Execute creates the runner from its
 * assembly-qualified type name and initializes it with a SessionProvider. It then routes the
 * runner's failed, started and finished events to the service client's queued async calls, and
 * runs the task. Dispose detaches those handlers from the runner that Execute created.
 */
namespace Telerik.JustCode.UnitTesting.TestExecutor
{
    using System;
    using Telerik.JustCode.Common;
    using Telerik.JustCode.TestRunner.Core.Data;
    using Telerik.JustCode.TestRunner.Core.TestService;
    using Telerik.JustCode.TestRunner.Core.UnitTestRunners;

    internal class CurrentAppDomainHost : MarshalByRefObject, IDisposable
    {
        private readonly string runnerAssemblyQualifiedName;
        private readonly TestServiceClient server;
        private readonly TestRunSettings testRunSettings;
        /// <summary>
        /// Assigned by Execute and null before that, which is why Dispose checks it.
        /// </summary>
        private IUnitTestRunner runner;

        public CurrentAppDomainHost(
            string runnerAssemblyQualifiedName,
            TestServiceClient testServiceClient,
            string logFileName)
        {
            // Logging is set up first, so failures in the steps that follow can be logged.
            InitializeLogging(logFileName);
            
            AssemblyLocator.Init();

            server = testServiceClient;
            testRunSettings = testServiceClient.GetTestRunSettings();
            this.runnerAssemblyQualifiedName = runnerAssemblyQualifiedName;

            // Only non-default domains get this handler. In the default domain, Executor.Main has
            // already installed one that also exits the process, while this one only logs.
            if (!AppDomain.CurrentDomain.IsDefaultAppDomain())
            {
                AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            }
        }

        public void Execute(UnitTestRunTask task)
        {
            this.runner = CreateRunner(this.runnerAssemblyQualifiedName);

            // The runner is initialized before its events are wired and before RunTestTask. The
            // SessionProvider gives it the settings, session id and debug options.
            this.runner.Initialize(new SessionProvider(this.testRunSettings, this.server));

            // Each handler posts to the service client's dispatcher queue and returns at once, so
            // the runner is not blocked by calls to the service.
            this.runner.TestsExecutionFailed += OnTestExecutionFailed;
            this.runner.TestStarted += OnTestStarted;
            this.runner.TestFinished += OnTestFinished;

            this.runner.RunTestTask(task);
        }

        private void OnTestExecutionFailed(object sender, TestResultData e)
        {
            server.TestExecutionFailedAsync(e);
        }

        private void OnTestStarted(object sender, TestStartData e)
        {
            server.TestStartedAsync(e);
        }

        private void OnTestFinished(object sender, TestResultData e)
        {
            server.TestFinishedAsync(e);
        }

        static IUnitTestRunner CreateRunner(string runnerAssemblyQualifiedName)
        {
            // Type.GetType may resolve the runner's assembly through AssemblyLocator's resolve
            // handler. The `as` cast gives null if the created object is not an IUnitTestRunner.
            return Activator.CreateInstance(Type.GetType(runnerAssemblyQualifiedName)) as IUnitTestRunner;
        }

        void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // A null argument or null exception object is logged as a plain message.
                if (e == null || e.ExceptionObject == null)
                {
                    Logger.LogMessage("Unhandled Exception with null ExceptionObject");
                }
                else if (e.ExceptionObject is Exception)
                {
                    // The full exception text goes to standard error as well as the log.
                    Console.Error.WriteLine(Telerik.JustCode.Common.Logging.ExceptionInfo.GetExceptionString(e.ExceptionObject as Exception));

                    Logger.LogException(
                        e.ExceptionObject as Exception,
                        "Unhandled Exception");
                }
                else
                {
                    Logger.LogMessage("Unhandled Exception with ExceptionObject of type " + e.ExceptionObject.GetType());
                }
            }
            catch (Exception ex)
            {
                // Errors raised while logging are swallowed, so the handler itself never throws.
                Logger.LogSilently(ex);
            }
        }

        private static void InitializeLogging(string logFileName)
        {
            // Static fields are per AppDomain, so the Logger must be configured again in each
            // domain where this host is constructed.
            Logger.IsVerboseEnabled = false;
            TestExecutorLogService.Instance.EnsureInitialized(logFileName);
            Logger.LogService = TestExecutorLogService.Instance;
        }

        public void Dispose()
        {
            if (this.runner != null)
            {
                this.runner.TestsExecutionFailed -= OnTestExecutionFailed;
                this.runner.TestStarted -= OnTestStarted;
                this.runner.TestFinished -= OnTestFinished;
            }
        }
    }
}
