using System;
using Telerik.JustCode.TestRunner.Core.Data;

namespace Telerik.JustCode.TestRunner.Core.UnitTestRunners
{
    /// <summary>
    /// The test session that a runner works in, as the tests executor hands it over.
    /// </summary>
    public interface ISessionProvider
    {
        Guid SessionId { get; }

        TestRunSettings TestRunSettings { get; }

        bool IsProcessElevated { get; }

        bool IsInDebug { get; }

        void LaunchDebug(DebugLaunchOptionsData debugLaunchOptionsData);
    }
}
