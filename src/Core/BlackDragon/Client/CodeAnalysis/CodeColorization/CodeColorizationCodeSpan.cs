using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel;

namespace Telerik.BlackDragon.Client.CodeAnalysis.CodeColorization
{
    /// <summary>
    /// A token of a style sheet and the name of its colour kind ("CssKeyword", "LessVariable"...).
    /// </summary>
    [DataContract]
    public class CodeColorizationCodeSpan
    {
        public CodeColorizationCodeSpan(CodeSpan codeSpan, string colorizationTypeName)
        {
            this.CodeSpan = codeSpan;
            this.ColorizationTypeName = colorizationTypeName;
        }

        [DataMember]
        public CodeSpan CodeSpan { get; private set; }

        [DataMember]
        public string ColorizationTypeName { get; private set; }
    }
}
