using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel.Data
{
    /// <summary>
    /// A result that stands for a line of code: its Name is the line's text, with the line's
    /// highlighting and how the line uses the entity searched for.
    /// </summary>
    [DataContract]
    public class LineContentSourceEntity : SourceEntity
    {
        public LineContentSourceEntity()
        {
        }

        public LineContentSourceEntity(string line, FilePath filePath, CodeSpan codeSpan)
        {
            this.Name = line;
            this.Filepath = filePath;
            this.IdentifierSpan = codeSpan;
        }

        [DataMember]
        public List<HighlightingCodeSpan> Highlighting { get; set; }

        [DataMember]
        public LineContentAccessType AccessType { get; set; }

        /// <summary>
        /// Whether the result starts checked where results have check boxes.
        /// </summary>
        [DataMember]
        public bool IsChecked { get; set; }
    }
}
