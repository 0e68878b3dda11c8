using System.Runtime.Serialization;

namespace Telerik.JustCode.TestRunner.Core
{
    /// <summary>
    /// A span of a test's file (1-based lines and columns, the end column exclusive).
    /// </summary>
    [DataContract]
    public class TestCodeSpan
    {
        public TestCodeSpan(int startLine, int startColumn, int endLine, int endColumn)
        {
            this.StartLine = startLine;
            this.StartColumn = startColumn;
            this.EndLine = endLine;
            this.EndColumn = endColumn;
        }

        [DataMember]
        public int StartLine { get; set; }

        [DataMember]
        public int StartColumn { get; set; }

        [DataMember]
        public int EndLine { get; set; }

        [DataMember]
        public int EndColumn { get; set; }
    }
}
