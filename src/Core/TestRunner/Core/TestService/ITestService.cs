using System.Collections.Generic;
using System.ServiceModel;
using Telerik.JustCode.TestRunner.Core.Data;
using Telerik.JustCode.TestRunner.Core.UnitTestRunners;

namespace Telerik.JustCode.TestRunner.Core.TestService
{
    /// <summary>
    /// The IDE's test service, as a tests executor that it started sees it: the executor registers,
    /// asks for the run's settings and tasks, reports each test's start and result and the end of a
    /// test assembly, and unregisters. The service calls back through <see cref="ITestServiceCallback"/>.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required, CallbackContract = typeof(ITestServiceCallback))]
    public interface ITestService
    {
        [OperationContract]
        void RegisterTestsExecutor(TestRunControllerData testRunControllerData);

        [OperationContract]
        void UnRegisterTestsExecutor(TestRunControllerIdentifier testRunControllerIdentifier);

        [OperationContract]
        TestRunSettings GetTestRunSettings();

        /// <summary>
        /// The tasks of the controller's run, by the id of the runner that runs them.
        /// </summary>
        [OperationContract]
        Dictionary<string, List<UnitTestRunTask>> GetTestRunData(TestRunControllerIdentifier testRunControllerIdentifier);

        [OperationContract]
        void TestStarted(TestStartData data);

        [OperationContract]
        void TestFinished(TestResultData data);

        [OperationContract]
        void TestExecutionFailed(TestResultData data);

        [OperationContract]
        void TestAssemblyFinished(TestAssemblyResult result);

        [OperationContract]
        void LaunchDebug(DebugLaunchOptionsData debugLaunchOptionsData);
    }
}
