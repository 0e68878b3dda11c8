using System;
using System.Runtime.Serialization;

namespace Telerik.JustCode.TestRunner.Core.Data
{
    /// <summary>
    /// Reports the end of a test assembly's run to the test service.
    /// </summary>
    [Serializable]
    [DataContract]
    public class TestAssemblyResult
    {
        [DataMember]
        public string AssemblyLocation { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public TestRunState Result { get; set; }
    }
}
