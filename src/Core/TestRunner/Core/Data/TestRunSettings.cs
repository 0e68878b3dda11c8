using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Telerik.JustCode.TestRunner.Core.Data
{
    /// <summary>
    /// The settings of a test run that the test service hands the tests executor.
    /// </summary>
    [Serializable]
    [DataContract]
    public class TestRunSettings
    {
        /// <summary>
        /// The program's home folder; the runners are under its Extensions folder.
        /// </summary>
        [DataMember]
        public string JustCodeHomeDirectory { get; set; }

        /// <summary>
        /// The assembly-qualified name of each runner's type, by runner id.
        /// </summary>
        [DataMember]
        public Dictionary<string, string> RunnerTypes { get; set; }

        /// <summary>
        /// Whether each test assembly's folder is copied before its tests run.
        /// </summary>
        [DataMember]
        public bool UseShadowCopy { get; set; }
    }
}
