/*
 * Drives the test executor end to end without its own process. A RecordingTestService is hosted
 * over WCF on a free loopback port, and a TestServiceClient pointing at it is handed to the
 * executor's private RunTests through reflection. Every callback the executor sends is stored as a
 * line of text in Reports. The service maps the runner key "sample" to SampleRunner, which runs
 * the methods of SampleTests and raises start and finish events. A second test starts the executor
 * program with only two arguments and checks its refusal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using Telerik.JustCode.TestRunner.Core.Data;
using Telerik.JustCode.TestRunner.Core.TestService;
using Telerik.JustCode.TestRunner.Core.UnitTestRunners;
using Telerik.JustCode.UnitTesting.TestExecutor;
using Xunit;

namespace Tests.TestExecutor
{
    /// <summary>
    /// The executor's run path against a test service on a free loopback port. The executor's own
    /// transport is net.pipe, which Mono lacks, so the service client is handed net.tcp here.
    /// </summary>
    public class TestExecutorTests
    {
        /// <summary>
        /// One run for both tasks: Mono's dispatcher runs only one dispatcher loop in a process, and
        /// the service client starts one.
        /// </summary>
        [Fact]
        public void RunsEachTaskInTheRunnerTheServiceNamesAndReportsATaskWhoseAssemblyIsMissingAsAnError()
        {
            // A fresh random directory makes sure the assembly path does not exist.
            var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Missing.Tests.dll");

            // The missing task comes first, so reports[0] is its assembly error and every later
            // report belongs to the second task.
            var reports = Run(
                new UnitTestRunTask { AssemblyLocation = missing, RequiresAssemblyToRun = true },
                new UnitTestRunTask { AssemblyLocation = typeof(SampleTests).Assembly.Location, RequiresAssemblyToRun = true });

            // Result prints as Error and the message may go on, hence StartsWith.
            Assert.StartsWith("assembly " + missing + " Error: TestTask failed with error: Assembly not found.", reports[0]);
            Assert.Equal(new[]
            {
                "started Passes", "finished Passes Passed",
                "started Fails", "finished Fails Failed: expected 2"
            }, reports.Skip(1));
        }

        [Fact]
        public void FewerThanThreeArgumentsAreRefused()
        {
            var exe = typeof(Executor).Assembly.Location;
            // On Mono the executable is run through "mono", with its quoted path as the first
            // argument.
            bool onMono = Type.GetType("Mono.Runtime") != null;
            // Only two arguments follow: an address and a GUID.
            var start = new ProcessStartInfo(onMono ? "mono" : exe, (onMono ? "\"" + exe + "\" " : "") + "net.pipe://localhost/TestService " + Guid.NewGuid())
            {
                UseShellExecute = false,
                RedirectStandardError = true
            };

            using (var process = Process.Start(start))
            {
                // Reading stderr to the end before WaitForExit keeps the child from blocking on a
                // full pipe.
                var error = process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                Assert.NotEqual(0, process.ExitCode);
                Assert.Contains("The number of arguments is 2. It must be at least 3.", error);
            }
        }

        /// <summary>
        /// Registers, runs the tasks through the executor's run path, unregisters and closes the client
        /// (which sends what is still queued), as the program does; returns what the service was told.
        /// </summary>
        static List<string> Run(params UnitTestRunTask[] tasks)
        {
            // Port 0 lets the OS pick a free port; the listener is stopped so the service host can
            // bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // net.tcp replaces the executor's net.pipe; host and client share this binding, so
            // their security settings match.
            var address = "net.tcp://127.0.0.1:" + port + "/TestService";
            var binding = new NetTcpBinding(SecurityMode.None);

            // RunnerTypes and the run data both use the key "sample", which is how the executor
            // finds the runner for these tasks.
            var service = new RecordingTestService(new TestRunSettings
            {
                JustCodeHomeDirectory = Path.GetTempPath(),
                RunnerTypes = new Dictionary<string, string> { { "sample", typeof(SampleRunner).AssemblyQualifiedName } }
            }, new Dictionary<string, List<UnitTestRunTask>> { { "sample", tasks.ToList() } });
            // ServiceHost with an instance object requires InstanceContextMode.Single, set on the
            // class below.
            var host = new ServiceHost(service);
            host.AddServiceEndpoint(typeof(ITestService), binding, address);
            host.Open();
            var logFile = Path.Combine(Path.GetTempPath(), "executor-" + Guid.NewGuid().ToString("N") + ".log");
            try
            {
                // The session ID sent at registration is the only one GetTestRunData answers.
                var identifier = new TestRunControllerIdentifier(Guid.NewGuid());
                using (var client = new TestServiceClient(address, identifier, new TestServiceCallback(new ManualResetEvent(false)), binding, false))
                {
                    client.RegisterTestsExecutor();
                    // RunTests is private and static, so it is invoked by reflection with the
                    // client and a log path.
                    typeof(Executor).GetMethod("RunTests", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { client, logFile });
                    client.UnRegisterTestsExecutor();
                }

                // Read only after the client is disposed, so reports it still had queued have
                // reached the service.
                return service.Reports;
            }
            finally
            {
                // Closed and cleaned up even when the run throws.
                host.Close();
                File.Delete(logFile);
            }
        }

        /// <summary>
        /// ConcurrencyMode.Multiple lets callbacks arrive at the same time, which is why Add locks.
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
        class RecordingTestService : ITestService
        {
            readonly TestRunSettings settings;
            readonly Dictionary<string, List<UnitTestRunTask>> runData;
            Guid session;

            public RecordingTestService(TestRunSettings settings, Dictionary<string, List<UnitTestRunTask>> runData)
            {
                this.settings = settings;
                this.runData = runData;
            }

            public List<string> Reports { get; } = new List<string>();

            public void RegisterTestsExecutor(TestRunControllerData data) { session = data.Identifier.SessionId; }

            public void UnRegisterTestsExecutor(TestRunControllerIdentifier identifier) { }

            public TestRunSettings GetTestRunSettings() { return settings; }

            public Dictionary<string, List<UnitTestRunTask>> GetTestRunData(TestRunControllerIdentifier identifier)
            {
                // Any session other than the registered one gets null instead of tasks.
                return identifier.SessionId == session ? runData : null;
            }

            public void TestStarted(TestStartData data) { Add("started " + data.TestName); }

            /// <summary>
            /// The message is appended only when present, e.g. "finished Passes Passed" versus
            /// "finished Fails Failed: expected 2".
            /// </summary>
            public void TestFinished(TestResultData data) { Add("finished " + data.TestName + " " + data.Result + (data.Message == null ? "" : ": " + data.Message)); }

            public void TestExecutionFailed(TestResultData data) { Add("failed " + data.Message); }

            public void TestAssemblyFinished(TestAssemblyResult result) { Add("assembly " + result.AssemblyLocation + " " + result.Result + ": " + result.Message); }

            public void LaunchDebug(DebugLaunchOptionsData data) { }

            void Add(string report)
            {
                lock (Reports)
                {
                    Reports.Add(report);
                }
            }
        }
    }

    /// <summary>
    /// A test framework's runner, as the test service names one: runs the public methods of
    /// SampleTests in the task's assembly in their order; a method that throws has failed.
    /// </summary>
    public class SampleRunner : IUnitTestRunner
    {
        public event EventHandler<TestStartData> TestStarted;
        public event EventHandler<TestResultData> TestFinished;
        public event EventHandler<TestResultData> TestsExecutionFailed;

        public void Initialize(ISessionProvider sessionProvider) { }

        public void RunTestTask(UnitTestRunTask task)
        {
            // The fixture is looked up by SampleTests' full name in whatever assembly the task
            // points at.
            var fixture = Assembly.LoadFrom(task.AssemblyLocation).GetType(typeof(SampleTests).FullName);
            // DeclaredOnly leaves out the methods inherited from object, so only Passes and Fails
            // run.
            foreach (var method in fixture.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                TestStarted(this, new TestStartData { TestName = method.Name });
                var result = new TestResultData { TestName = method.Name, Result = TestRunState.Passed };
                try
                {
                    // Each method gets a new fixture instance.
                    method.Invoke(Activator.CreateInstance(fixture), null);
                }
                catch (TargetInvocationException ex)
                {
                    result.Result = TestRunState.Failed;
                    result.Message = ex.InnerException.Message;
                }

                TestFinished(this, result);
            }
        }
    }

    /// <summary>
    /// Fixture whose two methods give one passing and one failing result.
    /// </summary>
    public class SampleTests
    {
        public void Passes() { }

        public void Fails() { throw new InvalidOperationException("expected 2"); }
    }
}
