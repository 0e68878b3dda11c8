using System;
using System.Runtime.Serialization;

namespace Telerik.JustCode.TestRunner.Core.Data
{
    /// <summary>
    /// Reports a test's outcome to the test service, or that a runner failed to execute tests.
    /// </summary>
    [Serializable]
    [DataContract]
    public class TestResultData
    {
        [DataMember]
        public string TestName { get; set; }

        [DataMember]
        public TestRunState Result { get; set; }

        [DataMember]
        public string Message { get; set; }
    }
}
