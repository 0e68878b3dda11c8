/*
 * Formats infix expressions in two passes. The NewLine pass places line breaks through the infix
 * new-lines provider, and the Space pass sets spaces through the infix spaces provider. When Less
 * settings ask for operations on one line, the NewLine pass also runs the spacing formatter right
 * after placing breaks. Both aspect formatters are created once per instance and take the shared
 * formatter's current operation context on every call.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.General;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters
{
    internal class InfixExpressionFormatter : CssCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings> spacesFormatter;
        private readonly NewLineAspectFormatter<CssBasedLanguagesCodeStyleSettings> newLineFormatter;

        public InfixExpressionFormatter(Model model, CssCodeFormatter formatter)
            : base(model, formatter) 
        {
            this.spacesFormatter =
                new SpacingAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new InfixExpressionSpacesProvider(),
                                                        new CssSpacesHelper());

            this.newLineFormatter = new NewLineAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new InfixExpressionNewLinesProvider(),
                                                                                    this.formatter,
                                                                                    new CssNewLinesHelper());
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var operationContext = formatter.FormatOperationContext;
            // Line breaks come first, so the optional spacing below sees the node after the
            // new-line aspect has run.
            newLineFormatter.Format(node, operationContext, false);

            // The cast to LessCodeStyleSettings is reached only after the Less check succeeds.
            // With CSS settings, this branch is skipped and spacing is left to the Space pass.
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext) &&
               ((LessCodeStyleSettings)operationContext.Settings).NewLines.FormatOperationsInOneLineOption)
            {
                spacesFormatter.Format(node, operationContext);
            }
        }


        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            // With CSS settings, this is the only place infix spacing is applied.
            spacesFormatter.Format(node, formatter.FormatOperationContext);
        }
    }
}
