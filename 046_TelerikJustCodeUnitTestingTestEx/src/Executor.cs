/*
 * Entry point of the test executor process. Main reads its arguments: the service address, the
 * controller identifier, the log file and an optional debug flag. It connects to the test service
 * over a duplex named-pipe channel and registers. It then starts a large-stack worker thread
 * running RunTests and polls that thread until it ends or the service asks to abort. RunTests
 * fetches settings and task data, makes extension assemblies loadable, and checks each task's
 * assembly. It optionally shadow-copies the assembly folder and runs each task in its own
 * IsolatedAppDomainHost. Main then unregisters, waits for the service's Release callback, and
 * exits with code 0; unhandled exceptions exit with -1.
 */
namespace Telerik.JustCode.UnitTesting.TestExecutor
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading;
    using Telerik.JustCode.Common;
    using Telerik.JustCode.Common.Logging;
    using Telerik.JustCode.TestRunner.Core.Common;
    using Telerik.JustCode.TestRunner.Core.Data;
    using Telerik.JustCode.TestRunner.Core.UnitTestRunners;
    using TRC=Telerik.JustCode.TestRunner.Core;

    public class Executor
    {
        static void Main(string[] args)
        {
            // Registered before anything else, so even argument errors are logged and end the
            // process with -1.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomainUnhandledException);

            TRC.Argument.MustNotBeNullOrEmptyCollection(args, "args");

            // Positions are args[0] the service address, args[1] the controller identifier,
            // args[2] the log file and args[3] the optional debug flag.
            if (args.Length < 3)
            {
                throw new ArgumentException(string.Format("The number of arguments is {0}. It must be at least 3.", args.Length));
            }

            string serviceAddress = args[0];
            TestRunControllerIdentifier testRunControllerIdentifier = GetTestRunControllerIdentifierFromArgs(args);
            // The identifier is rejected if parsing args[1] yields null.
            if (testRunControllerIdentifier == null)
            {
                throw new ArgumentException("A valid TestRunControllerIdentifier is required.");
            }

            string logFileName = GetLogFileNameFromArgs(args);
            bool isInDebug = GetIsInDebugFromArgs(args);
            InitializeLogging(logFileName);

            // Set by TestServiceCallback.Release; the finally block below waits on it after
            // unregistering.
            var afterRunFinishedWaitHandle = new ManualResetEvent(initialState: false);
            var telerikTestServiceCallback = new TestServiceCallback(afterRunFinishedWaitHandle);

            using (var serviceClient = new TestServiceClient(
                                            serviceAddress,
                                            testRunControllerIdentifier,
                                            telerikTestServiceCallback,
                                            CreateBinding(),
                                            isInDebug))
            {
                try
                {
                    // Registration comes before the worker starts, since the worker asks the
                    // service for settings and task data under this controller identifier.
                    serviceClient.RegisterTestsExecutor();

                    Thread testsExecutorThread = CreateTestsExecutorThread(serviceClient, logFileName);
                    SafeThreadStart(testsExecutorThread);

                    // Blocks the main thread until the worker finishes or an abort arrives. On an
                    // abort, the worker may still be running when the finally block exits the
                    // process.
                    Work(testsExecutorThread, telerikTestServiceCallback.CancelTokenSource.Token);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
                finally
                {
                    // Runs after success, an exception or an abort.
                    serviceClient.UnRegisterTestsExecutor();
                    // Waits at most 10 minutes (600000 ms) for the service's Release signal, then
                    // carries on regardless.
                    afterRunFinishedWaitHandle.WaitOne((int)TimeSpan.FromMinutes(10).TotalMilliseconds);
                    // Ends the process with code 0, which also stops a worker thread that is still
                    // running after an abort.
                    Environment.Exit(0);
                }
            }
        }

        static void Work(Thread testsExecutorThread, CancellationToken cancelToken)
        {
            // Polls every 2 seconds, so an abort request is noticed within about 2 seconds. If the
            // thread never started, IsAlive is false and the method returns immediately.
            while (testsExecutorThread.IsAlive)
            {
                if (cancelToken.IsCancellationRequested)
                {
                    return;
                }

                Thread.Sleep(TimeSpan.FromSeconds(2));
            }
        }

        static Thread CreateTestsExecutorThread(TestServiceClient testServiceClient, string logFileName)
        {
            // The worker gets a 16 MB stack (16 * 1024 * 1024 = 16777216 bytes), larger than the
            // default.
            var testsExecutorThread = new Thread(
                () =>
                {
                    RunTests(testServiceClient, logFileName);
                },
                16 * 1024 * 1024);

            // Requests a single-threaded apartment before Start. The return value is ignored, so
            // the thread runs either way.
            testsExecutorThread.TrySetApartmentState(ApartmentState.STA);
            return testsExecutorThread;
        }

        static void SafeThreadStart(Thread thread)
        {
            if (thread != null)
            {
                try
                {
                    thread.Start();
                }
                catch (ThreadStateException)
                {
                    // in case the thread cannot be started, do not fail
                }
            }
        }

        static void RunTests(TestServiceClient testServiceClient, string logFileName)
        {
            // Called on the worker thread as well; Init returns early if it has already run.
            AssemblyLocator.Init();

            TestRunSettings testRunSettings = testServiceClient.GetTestRunSettings();

            string extensionFolder = Path.Combine(testRunSettings.JustCodeHomeDirectory, "Extensions");

            using (var assemblyLoader = new AssemblyLoader())
            {
                // Every assembly under the Extensions folder, searched recursively, becomes
                // available to the loader until it is disposed after all tasks.
                assemblyLoader.RegisterPath(extensionFolder, SearchOption.AllDirectories);
                Dictionary<string, List<UnitTestRunTask>> testRunData = testServiceClient.GetTestRunData();

                using (var shadowCopiesManager = new ShadowCopiesManager())
                {
                    foreach (string runnerId in testRunData.Keys)
                    {
                        // An unknown runner id throws here. Nothing on the worker thread catches
                        // it, so it reaches CurrentDomainUnhandledException and the process exits
                        // with -1.
                        string runnerAssemblyQualifiedName = GetRunnerAssemblyQualifiedName(runnerId, testRunSettings.RunnerTypes);

                        foreach (UnitTestRunTask task in testRunData[runnerId])
                        {
                            // Only tasks that need an assembly are checked and shadow-copied; the
                            // rest go straight to a host.
                            if (task.RequiresAssemblyToRun)
                            {
                                // A missing file is reported as an Error result through the queued
                                // async call, and the task is skipped.
                                if (!File.Exists(task.AssemblyLocation))
                                {
                                    var message = string.Format(@"TestTask failed with error: Assembly not found. Check if the assembly is marked for build in the current build configuration. Assembly: {0}", task.AssemblyLocation);
                                    Logger.LogError(message);

                                    testServiceClient.TestAssemblyFinishedAsync(
                                        new TestAssemblyResult
                                        {
                                            AssemblyLocation = task.AssemblyLocation,
                                            Message = message,
                                            Result = TestRunState.Error
                                        });

                                    continue;
                                }

                                // Reads the architecture from the file's assembly name without
                                // loading the assembly into this domain.
                                var assemblyProcessorArch = AssemblyName.GetAssemblyName(task.AssemblyLocation).ProcessorArchitecture;

                                // IntPtr.Size is 4, when running a 32-bit process
                                if (IntPtr.Size == 4)
                                {
                                    // In a 32-bit process, Amd64 and IA64 assemblies are reported
                                    // as errors and skipped, while MSIL and X86 pass. A 64-bit
                                    // process skips this check entirely.
                                    if (assemblyProcessorArch == ProcessorArchitecture.IA64 ||
                                        assemblyProcessorArch == ProcessorArchitecture.Amd64)
                                    {
                                        var message = string.Format(
                                                @"TestTask failed with error: The test assembly is x64 and can't run on 32bit test runner. Check if the assembly is not marked as x64 in the current build configuration. Assembly: {0}.", task.AssemblyLocation);
                                        Logger.LogError(message);

                                        testServiceClient.TestAssemblyFinishedAsync(
                                            new TestAssemblyResult
                                            {
                                                AssemblyLocation = task.AssemblyLocation,
                                                Message = message,
                                                Result = TestRunState.Error
                                            });

                                        continue;
                                    }
                                }

                                var directory = Path.GetDirectoryName(task.AssemblyLocation);

                                if (testRunSettings.UseShadowCopy)
                                {
                                    var fileName = Path.GetFileName(task.AssemblyLocation);

                                    // Shadow copy the folder holding the assembly.
                                    directory = shadowCopiesManager.CreateShadowCopy(directory);

                                    task.AssemblyLocation = Path.Combine(directory, Path.GetFileName(fileName));
                                }
                            }

                            // Each task gets a new host, which is disposed right after
                            // ExecuteTask. The next task then starts in a fresh host.
                            using (var appDomainHost =
                                    new IsolatedAppDomainHost(task, testRunSettings.JustCodeHomeDirectory, runnerAssemblyQualifiedName, testServiceClient, logFileName))
                            {
                                appDomainHost.ExecuteTask();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles an unhandled exception from any thread in the default domain, including the
        /// worker thread: it logs the error and ends the process.
        /// </summary>
        static void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                if (e == null || e.ExceptionObject == null)
                {
                    Logger.LogMessage("Unhandled Exception with null ExceptionObject");
                }
                else if (e.ExceptionObject is Exception)
                {
                    Console.Error.WriteLine(ExceptionInfo.GetExceptionString(e.ExceptionObject as Exception));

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
                Logger.LogSilently(ex);
            }

            // The process exits with -1 even if logging itself failed.
            System.Environment.Exit(-1);
        }

        private static TestRunControllerIdentifier GetTestRunControllerIdentifierFromArgs(string[] args)
        {
            if (args.Length < 2)
            {
                return null;
            }

            // Parsing of the identifier string is left to the factory.
            return Telerik.JustCode.TestRunner.Core.TestRunControllerIdentifierFactory.FromString(args[1]);
        }

        private static string GetLogFileNameFromArgs(string[] args)
        {
            // Without a third argument, the name is built from the current local time in the
            // invariant-culture format yyyy-MM-dd HH-mm-ss-ff plus JustCode's log extension,
            // inside JustCode's log directory.
            if (args.Length > 2)
            {
                return args[2];
            }

            var logFileName = string.Format(
                                    "{0}{1}",
                                    DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss-ff", CultureInfo.InvariantCulture),
                                    JustCodeConfig.JustCodeLogFileExtension);
            var logFileFullName = Path.Combine(JustCodeConfig.JustCodeLogDirectory, logFileName);
            return logFileFullName;
        }

        private static bool GetIsInDebugFromArgs(string[] args)
        {
            bool isInDebug = false;
            if (args.Length > 3)
            {
                // TryParse accepts "true" or "false" in any letter case. Any other text leaves
                // isInDebug false, because TryParse sets its out value to false on failure.
                bool.TryParse(args[3], out isInDebug);
            }

            return isInDebug;
        }

        private static void InitializeLogging(string logFileName)
        {
            Logger.IsVerboseEnabled = false;
            TestExecutorLogService.Instance.EnsureInitialized(logFileName);
            Logger.LogService = TestExecutorLogService.Instance;
        }

        static string GetRunnerAssemblyQualifiedName(string runnerId, Dictionary<string, string> runnerTypesById)
        {
            string runnerAssemblyQualifiedName;
            if (!runnerTypesById.TryGetValue(runnerId, out runnerAssemblyQualifiedName))
            {
                // Aborts RunTests for an id that has no runner type in the settings.
                throw new InvalidOperationException("RunnerId not found.");
            }

            return runnerAssemblyQualifiedName;
        }

        public static Binding CreateBinding()
        {
            // Allows messages and arrays up to 134217728 bytes (128 MB) and strings up to 67108864
            // (64 MB). Receives never time out, so a long idle run does not fault the channel,
            // while sends give up after 30 minutes. Pipe security is turned off.
            return new NetNamedPipeBinding
            {
                MaxReceivedMessageSize = 134217728L,
                ReceiveTimeout = TimeSpan.MaxValue,
                SendTimeout = TimeSpan.FromMinutes(30),
                ReaderQuotas =
                {
                    MaxArrayLength = 134217728,
                    MaxStringContentLength = 67108864,
                    MaxDepth = 134217728
                },
                Security =
                {
                    Mode = NetNamedPipeSecurityMode.None
                }
            };
        }
    }
}
