/*
 * Wraps a duplex WCF channel to the test service. Requests and registration calls go straight to
 * the proxy and block the caller. Progress notifications are posted to a background thread running
 * a Dispatcher, so callers return immediately and calls reach the service in the order they were
 * posted. The constructor starts that thread, and QueueDispatcher waits for it to be ready.
 * Dispose drains the queue, closes the channel factory and shuts down the dispatcher. The object
 * is a MarshalByRefObject with no lease expiry, so AppDomain hosts can keep calling it.
 */
namespace Telerik.JustCode.UnitTesting.TestExecutor
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Threading;
    using System.Windows.Threading;
    using Telerik.JustCode.Common.Extensions;
    using Telerik.JustCode.TestRunner.Core.Data;
    using Telerik.JustCode.TestRunner.Core.TestService;
    using Telerik.JustCode.TestRunner.Core.UnitTestRunners;

    internal class TestServiceClient : MarshalByRefObject, IDisposable
    {
        private readonly TestRunControllerData testRunControllerData;
        private readonly ITestService service;
        private readonly ChannelFactory<ITestService> factory;
        private readonly Thread queueThread;
        /// <summary>
        /// Set by the queue thread once queueDispatcher has been assigned.
        /// </summary>
        private readonly ManualResetEvent threadStartedWaitHandle = new ManualResetEvent(initialState: false);
        private Dispatcher queueDispatcher;
        private readonly bool isInDebug;

        public Guid SessionId
        {
            get { return testRunControllerData.Identifier.SessionId; }
        }

        public Dispatcher QueueDispatcher
        {
            get 
            {
                if (this.queueDispatcher == null)
                {
                    // Waits at most 33 seconds for the queue thread to start; if it has not
                    // started by then, the getter still returns null.
                    threadStartedWaitHandle.WaitOne(TimeSpan.FromSeconds(33));
                }

                return this.queueDispatcher;
            }
        }

        internal TestServiceClient(
            string serviceAddress,
            TestRunControllerIdentifier testRunControllerIdentifier,
            ITestServiceCallback serviceCallback,
            Binding binding,
            bool isInDebug)
        {
            // The registration data carries the controller identifier and this process's id.
            testRunControllerData = new TestRunControllerData(
                                        testRunControllerIdentifier,
                                        Process.GetCurrentProcess().Id);

            this.isInDebug = isInDebug;

            // The callback object is wrapped in an InstanceContext, so the service can call back
            // over the same duplex channel.
            var context = new InstanceContext(serviceCallback);

            factory = new DuplexChannelFactory<ITestService>(context, binding, new EndpointAddress(serviceAddress));
            service = factory.CreateChannel();

            queueThread = new Thread(() =>
            {
                // CurrentDispatcher creates a dispatcher bound to this thread, and Run pumps its
                // queue until InvokeShutdown is called.
                queueDispatcher = Dispatcher.CurrentDispatcher;
                threadStartedWaitHandle.Set();
                Dispatcher.Run();
            });

            // Background thread, so it never keeps the process alive on its own.
            queueThread.IsBackground = true;
            queueThread.Start();
        }

        internal void TestExecutionFailedAsync(TestResultData data)
        {
            // Each notification is queued at Normal priority and sent later on the queue thread,
            // in the order it was posted. Exceptions from the service call are not seen by the
            // caller.
            QueueDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                service.TestExecutionFailed(data);
            }));
        }

        internal void TestStartedAsync(TestStartData data)
        {
            QueueDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                service.TestStarted(data);
            }));
        }

        internal void TestFinishedAsync(TestResultData data)
        {
            QueueDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                service.TestFinished(data);
            }));
        }

        internal void TestAssemblyFinishedAsync(TestAssemblyResult result)
        {
            QueueDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                service.TestAssemblyFinished(result);
            }));
        }

        internal Dictionary<string, List<UnitTestRunTask>> GetTestRunData()
        {
            // Blocking call that returns the tasks grouped by runner id for this controller.
            return service.GetTestRunData(testRunControllerData.Identifier);
        }

        internal TestRunSettings GetTestRunSettings()
        {
            return service.GetTestRunSettings();
        }

        internal void LaunchDebug(DebugLaunchOptionsData debugLaunchOptionsData)
        {
            service.LaunchDebug(debugLaunchOptionsData);
        }

        internal void RegisterTestsExecutor()
        {
            service.RegisterTestsExecutor(testRunControllerData);
        }

        internal void UnRegisterTestsExecutor()
        {
            service.UnRegisterTestsExecutor(testRunControllerData.Identifier);
        }

        internal bool GetIsInDebug()
        {
            return this.isInDebug;
        }
            
        public override object InitializeLifetimeService()
        {
            // Returning null gives the object an unlimited lease, so cross-domain proxies to it do
            // not expire during a long run.
            return null;
        }

        /// <summary>
        /// Wait for all tasks in the queue to be executed before disposing the service.
        /// </summary>
        public void Dispose()
        {
            // The order matters: queued calls use the channel, so the queue is processed before
            // the factory is closed. The dispatcher shutdown comes last and ends the queue
            // thread's Run loop.
            QueueDispatcher.DoEvents();
            factory.Close();
            QueueDispatcher.InvokeShutdown();
        }
    }
}
