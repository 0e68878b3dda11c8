using System.Windows.Media;
using Telerik.JustCode.CommonLanguageModel.Data;

namespace Telerik.JustCode.ComponentModel
{
    /// <summary>
    /// A result node for a line of code, shown in the code font with its highlighting and the
    /// regions that stand out.
    /// </summary>
    public class CodeNode : SourceEntityNode
    {
        public CodeNode(LineContentSourceEntity sourceEntity, HighlightingTextData data, FontFamily codeFontFamily)
            : base(sourceEntity.Name, sourceEntity)
        {
            this.Data = data;
            this.CodeFontFamily = codeFontFamily;
        }

        public HighlightingTextData Data { get; private set; }

        public FontFamily CodeFontFamily { get; private set; }
    }
}
