using System.Collections.Generic;
using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.BlackDragon.Client.CodeAnalysis.CodeColorization
{
    /// <summary>
    /// The colours of the tokens of an open style sheet (CSS or LESS), all of them each time.
    /// </summary>
    [DataContract]
    public class CodeColorizationData : IEngineData
    {
        public CodeColorizationData(FilePath filePath, List<CodeColorizationCodeSpan> colorSpans)
        {
            this.FilePath = filePath;
            this.ColorSpans = colorSpans;
        }

        [DataMember]
        public FilePath FilePath { get; private set; }

        [DataMember]
        public List<CodeColorizationCodeSpan> ColorSpans { get; private set; }
    }
}
