using System.Runtime.Serialization;
using Telerik.JustCode.CommonLanguageModel;

namespace CodeAnalysers.CodeColorization.SyntaxColorization
{
    /// <summary>
    /// The span of an identifier and the colour it gets.
    /// </summary>
    [DataContract]
    public class SyntaxColorSpan
    {
        public SyntaxColorSpan(CodeSpan codeSpan, SyntaxColorKind kind)
        {
            this.CodeSpan = codeSpan;
            this.Kind = kind;
        }

        [DataMember]
        public CodeSpan CodeSpan { get; private set; }

        [DataMember]
        public SyntaxColorKind Kind { get; private set; }
    }
}
