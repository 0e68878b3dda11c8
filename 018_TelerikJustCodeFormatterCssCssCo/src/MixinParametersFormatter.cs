/*
 * Formats a mixin parameter list. NewLine applies the parameter-list line breaks, then reapplies
 * parameter spacing when this node's format-on-single-line option is set. Space always applies
 * that spacing. Both aspect formatters are created once per instance and take the current
 * operation context from the owning CSS formatter on each call.
 */
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.Spacing;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters
{
    using Telerik.JustCode.Formatter.Common;

    internal class MixinParametersFormatter : CssCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings> spacesFormatter;
        private readonly NewLineAspectFormatter<CssBasedLanguagesCodeStyleSettings> newLineFormatter;

        public MixinParametersFormatter(Model model, CssCodeFormatter formatter)
            : base(model, formatter)
        {
            spacesFormatter = new SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new MixinParametersSpacesProvider(), new CssSpacesHelper());
            newLineFormatter = new NewLineAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new MixinParametersNewLinesProvider(), this.formatter, new CssNewLinesHelper());
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var context = formatter.FormatOperationContext;

            newLineFormatter.Format(node, context);

            // Unlike the expression formatter, the single-line option is read for this node
            // itself, not for its parent.
            var formatOnSingleLine = MixinParametersNewLinesProvider.GetFormatOnSingleLineOptionValue(node, context);

            if (formatOnSingleLine)
            {
                spacesFormatter.Format(node, context);
            }
        }

        /// <summary>
        /// Spacing runs here unconditionally. In single-line mode NewLine also runs it, so the same
        /// node can receive spacing from both passes.
        /// </summary>
        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            spacesFormatter.Format(node, formatter.FormatOperationContext);
        }
    }
}
