using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// A place in the text that the IDE lists with the content of its line: the span found and the
    /// highlighting of the parts of that content.
    /// </summary>
    [DataContract]
    public class LineContentSourceEntity : SourceEntity
    {
        public LineContentSourceEntity(string line, FilePath filePath, CodeSpan codeSpan)
        {
            this.LineContent = line;
            this.Filepath = filePath;
            this.IdentifierSpan = codeSpan;
        }

        [DataMember]
        public string LineContent { get; set; }

        /// <summary>
        /// Spans of the line content (line 1 is the content) with their highlighting kinds.
        /// </summary>
        [DataMember]
        public List<HighlightingCodeSpan> Highlighting { get; set; }
    }
}
