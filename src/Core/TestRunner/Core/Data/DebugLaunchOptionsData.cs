using System;
using System.Runtime.Serialization;

namespace Telerik.JustCode.TestRunner.Core.Data
{
    /// <summary>
    /// A runner's request that the IDE attach its debugger; the runner fills it and the test service
    /// reads it. The tests executor only passes it on.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DebugLaunchOptionsData
    {
    }
}
