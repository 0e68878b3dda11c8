using System.Collections.Generic;
using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.JustCode.StructuralHighlighting
{
    /// <summary>
    /// The structural lines of an open file, all of them each time.
    /// </summary>
    [DataContract]
    public class StructuralHighlightingData : IEngineData
    {
        public StructuralHighlightingData(FilePath filePath, List<StructuralHighlightingCodeSpan> colorSpans)
        {
            this.FilePath = filePath;
            this.ColorSpans = colorSpans;
        }

        [DataMember]
        public FilePath FilePath { get; private set; }

        [DataMember]
        public List<StructuralHighlightingCodeSpan> ColorSpans { get; private set; }
    }
}
