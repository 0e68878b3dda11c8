using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.StructuralHighlighting
{
    /// <summary>
    /// A structure of the code the editor connects with a line: from its first to its last line.
    /// </summary>
    [DataContract]
    public class StructuralHighlightingCodeSpan
    {
        [DataMember]
        public CodeSpan CodeSpan { get; set; }

        [DataMember]
        public StructuralHighlightingKind HighlightingKind { get; set; }

        [DataMember]
        public StructuralHighlightingType HighlightingType { get; set; }
    }
}
