/*
 * Applies spacing rules to a cast expression node by passing it, with the current format operation
 * context, to a spacing aspect formatter built from a cast-expression spaces provider and a C#
 * spacing helper; it overrides only the spacing step.
 */
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    class CastExpressionFormatter : CSCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;
        public CastExpressionFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            this.spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new CastExpressionSpacesProvider(),
                                                                             new CSharpSpacesHelper());
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            spacingFormatter.Format(node, this.formatter.FormatOperationContext);
        }
    }
}
