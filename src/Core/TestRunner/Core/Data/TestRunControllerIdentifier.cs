using System;
using System.Runtime.Serialization;

namespace Telerik.JustCode.TestRunner.Core.Data
{
    /// <summary>
    /// Names the test run controller of the test service that a tests executor works for: its session.
    /// </summary>
    [Serializable]
    [DataContract]
    public class TestRunControllerIdentifier
    {
        public TestRunControllerIdentifier(Guid sessionId)
        {
            this.SessionId = sessionId;
        }

        [DataMember]
        public Guid SessionId { get; private set; }
    }
}
