using System.Runtime.Serialization;

namespace Telerik.JustCode.CommonLanguageModel.Data.Modifications
{
    /// <summary>
    /// Replaces the text of a span of a file (an empty span inserts). IsFormatting marks a change
    /// made by the formatter, which is not formatted again.
    /// </summary>
    [DataContract]
    public class ReplaceTextRegionModification : IModification
    {
        public ReplaceTextRegionModification(FilePath filePath, CodeSpan codeSpan, string text, bool isFormatting)
        {
            this.FilePath = filePath;
            this.CodeSpan = codeSpan;
            this.Text = text;
            this.IsFormatting = isFormatting;
        }

        [DataMember]
        public FilePath FilePath { get; private set; }

        [DataMember]
        public CodeSpan CodeSpan { get; private set; }

        [DataMember]
        public string Text { get; private set; }

        [DataMember]
        public bool IsFormatting { get; private set; }
    }
}
