using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel.Data.Modifications
{
    /// <summary>
    /// Selects a span of a file in its editor; an empty span puts the caret there. The span is in the
    /// text as the modifications before it left it, and the modifications after it move it along.
    /// </summary>
    [DataContract]
    public class SelectModification : IModification
    {
        public SelectModification(FilePath filePath, CodeSpan codeSpan)
        {
            this.FilePath = filePath;
            this.CodeSpan = codeSpan;
        }

        [DataMember]
        public FilePath FilePath { get; private set; }

        [DataMember]
        public CodeSpan CodeSpan { get; private set; }
    }
}
