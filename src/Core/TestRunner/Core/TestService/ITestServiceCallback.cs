using System.ServiceModel;

namespace Telerik.JustCode.TestRunner.Core.TestService
{
    /// <summary>
    /// What the test service asks of a tests executor: to stop running tests, and to exit once it has
    /// unregistered.
    /// </summary>
    public interface ITestServiceCallback
    {
        [OperationContract]
        void Release();

        [OperationContract]
        void RequestAbort();
    }
}
