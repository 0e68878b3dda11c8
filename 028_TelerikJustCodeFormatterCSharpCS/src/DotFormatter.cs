/*
 * Applies spacing rules to dot nodes. Each node, together with the current FormatOperationContext,
 * is passed to a spacing aspect built from a dot-specific provider and the C# spaces helper.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class DotFormatter : CSCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;

        public DotFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            this.spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(
                new DotSpacesProvider(), new CSharpSpacesHelper());
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            // This calls the aspect's Space method, whereas the do-while formatter calls Format on
            // its spacing aspect.
            this.spacingFormatter.Space(node, this.formatter.FormatOperationContext);
        }
    }
}
