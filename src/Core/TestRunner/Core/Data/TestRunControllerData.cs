using System;
using System.Runtime.Serialization;

namespace Telerik.JustCode.TestRunner.Core.Data
{
    /// <summary>
    /// What a tests executor tells the test service when it registers: the controller it works for
    /// and its own process.
    /// </summary>
    [Serializable]
    [DataContract]
    public class TestRunControllerData
    {
        public TestRunControllerData(TestRunControllerIdentifier identifier, int processId)
        {
            this.Identifier = identifier;
            this.ProcessId = processId;
        }

        [DataMember]
        public TestRunControllerIdentifier Identifier { get; private set; }

        [DataMember]
        public int ProcessId { get; private set; }
    }
}
