/*
 * Receives the test service's duplex callbacks. Release signals the wait handle that Executor.Main
 * waits on after unregistering. RequestAbort cancels the token that Executor.Work polls.
 * ConcurrencyMode.Single makes WCF deliver the callbacks one at a time.
 */
namespace Telerik.JustCode.UnitTesting.TestExecutor
{
    using System;
    using System.ServiceModel;
    using System.Threading;
    using Telerik.JustCode.TestRunner.Core.TestService;
    using Telerik.JustCode.TestRunner.Core.Data;

    [CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Single)]
    public class TestServiceCallback : ITestServiceCallback
    {
        private readonly EventWaitHandle afterRunFinishedWaitHandle;

        internal CancellationTokenSource CancelTokenSource { get; private set; }

        public TestServiceCallback(EventWaitHandle afterRunFinishedWaitHandle)
        {
            this.afterRunFinishedWaitHandle = afterRunFinishedWaitHandle;
            CancelTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// With this constructor there is no wait handle, so Release does nothing and only aborting
        /// has an effect.
        /// </summary>
        public TestServiceCallback()
        {
            CancelTokenSource = new CancellationTokenSource();
        }

        public void Release()
        {
            if (afterRunFinishedWaitHandle != null)
            {
                afterRunFinishedWaitHandle.Set();
            }
        }

        public void RequestAbort()
        {
            CancelTokenSource.Cancel();
        }
    }
}
