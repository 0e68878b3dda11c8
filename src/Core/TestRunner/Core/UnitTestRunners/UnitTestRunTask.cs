using System;
using System.Runtime.Serialization;

namespace Telerik.JustCode.TestRunner.Core.UnitTestRunners
{
    /// <summary>
    /// One task of a test run that a runner executes, usually the tests of one assembly.
    /// </summary>
    [Serializable]
    [DataContract]
    public class UnitTestRunTask
    {
        [DataMember]
        public string AssemblyLocation { get; set; }

        /// <summary>
        /// Whether the task runs the tests of the assembly at <see cref="AssemblyLocation"/>, which
        /// must then exist.
        /// </summary>
        [DataMember]
        public bool RequiresAssemblyToRun { get; set; }
    }
}
