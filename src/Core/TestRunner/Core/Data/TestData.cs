using System;
using System.Runtime.Serialization;

namespace Telerik.JustCode.TestRunner.Core.Data
{
    /// <summary>
    /// A test the analyzers found; each one has its own identifier.
    /// </summary>
    [DataContract]
    public class TestData
    {
        public TestData()
        {
            this.Id = Guid.NewGuid();
        }

        [DataMember]
        public Guid Id { get; set; }

        /// <summary>
        /// The framework analyzer (and so the runner) the test belongs to.
        /// </summary>
        [DataMember]
        public string UniqueRunnerIdentifier { get; set; }
    }
}
