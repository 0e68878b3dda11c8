using System.Runtime.Serialization;

namespace Telerik.JustCode.TestRunner.Core
{
    /// <summary>
    /// A position in a test's file (1-based line and column).
    /// </summary>
    [DataContract]
    public class TestLocation
    {
        public TestLocation(int line, int column)
        {
            this.Line = line;
            this.Column = column;
        }

        [DataMember]
        public int Line { get; set; }

        [DataMember]
        public int Column { get; set; }
    }
}
