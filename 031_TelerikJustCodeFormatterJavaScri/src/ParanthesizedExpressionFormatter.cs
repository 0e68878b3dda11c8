/*
 * Applies spacing to parenthesized JavaScript expressions through an aspect formatter whose rules
 * come from ParanthesizedExpressionFormatterSpacesProvider; every other formatting step is
 * inherited.
 */
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    internal class ParanthesizedExpressionFormatter : JavaScriptCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings> spacingFormatter;

        public ParanthesizedExpressionFormatter(Telerik.JustCode.CommonLanguageModel.Core.Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
            // Created once in the constructor and reused for every node this formatter spaces.
            this.spacingFormatter = new SpacingAspectFormatter<CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings>(
                new ParanthesizedExpressionFormatterSpacesProvider(), new JavaScriptSpacesHelper());
        }

        /// <summary>
        /// Replaces the base Space entirely. The ast and maintainer arguments are ignored, and the
        /// shared FormatOperationContext is used instead.
        /// </summary>
        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            this.spacingFormatter.Format(node, this.formatter.FormatOperationContext);
        }
    }
}
