using System;
using Telerik.JustCode.TestRunner.Core.Data;

namespace Telerik.JustCode.TestRunner.Core.UnitTestRunners
{
    /// <summary>
    /// A test framework's runner. The test service names its type; the tests executor creates it in
    /// the test assembly's domain, initializes it with the session, runs each task through it and
    /// passes its reports on to the service.
    /// </summary>
    public interface IUnitTestRunner
    {
        event EventHandler<TestStartData> TestStarted;

        event EventHandler<TestResultData> TestFinished;

        event EventHandler<TestResultData> TestsExecutionFailed;

        void Initialize(ISessionProvider sessionProvider);

        void RunTestTask(UnitTestRunTask task);
    }
}
