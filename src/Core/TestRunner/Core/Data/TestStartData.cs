using System;
using System.Runtime.Serialization;

namespace Telerik.JustCode.TestRunner.Core.Data
{
    /// <summary>
    /// Reports to the test service that a runner starts a test.
    /// </summary>
    [Serializable]
    [DataContract]
    public class TestStartData
    {
        [DataMember]
        public string TestName { get; set; }
    }
}
