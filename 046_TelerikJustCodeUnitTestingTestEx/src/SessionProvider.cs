/*
 * Gives a runner what it needs about the current session through ISessionProvider: the run
 * settings, the session id, whether it runs in debug mode and whether the process is elevated. The
 * session id is read from the service client on every access, while the other values are captured
 * once in the constructor. LaunchDebug passes the request straight to the service as a synchronous
 * call.
 */
namespace Telerik.JustCode.UnitTesting.TestExecutor
{
    using System;
    using Telerik.JustCode.TestRunner.Core.Data;
    using Telerik.JustCode.TestRunner.Core.TestService;
    using Telerik.JustCode.TestRunner.Core.UnitTestRunners;

    internal class SessionProvider : ISessionProvider
    {
        private readonly TestServiceClient serviceClient;

        public Guid SessionId
        {
            get { return serviceClient.SessionId; }
        }

        public TestRunSettings TestRunSettings { get; private set; }

        public bool IsProcessElevated { get; private set; }

        public bool IsInDebug { get; private set; }

        public SessionProvider(TestRunSettings testRunSettings, TestServiceClient serviceClient)
        {
            this.serviceClient = serviceClient;
            // The debug flag comes from the executor's command line, by way of the client.
            this.IsInDebug = serviceClient.GetIsInDebug();
            this.TestRunSettings = testRunSettings;
            // Elevation is checked once, when the provider is built.
            this.IsProcessElevated = Telerik.JustCode.TestRunner.Core.ProcessTokenManager.IsProcessElevated();
        }

        public void LaunchDebug(DebugLaunchOptionsData debugLaunchOptionsData)
        {
            serviceClient.LaunchDebug(debugLaunchOptionsData);
        }
    }
}
