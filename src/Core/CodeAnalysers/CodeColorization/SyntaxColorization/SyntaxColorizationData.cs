using System.Collections.Generic;
using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel;

namespace CodeAnalysers.CodeColorization.SyntaxColorization
{
    /// <summary>
    /// The identifier colours of an open file, all of them each time, for the IDE's editor.
    /// </summary>
    [DataContract]
    public class SyntaxColorizationData : IEngineData
    {
        public SyntaxColorizationData(FilePath filePath, IList<SyntaxColorSpan> colorSpans)
        {
            this.FilePath = filePath;
            this.ColorSpans = new List<SyntaxColorSpan>(colorSpans);
        }

        [DataMember]
        public FilePath FilePath { get; private set; }

        [DataMember]
        public List<SyntaxColorSpan> ColorSpans { get; private set; }
    }
}
