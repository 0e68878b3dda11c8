/*
 * Formats a sequence expression node only by applying line breaks from the sequence-expression
 * new-line provider. The formatter is built once and reads the current operation context from the
 * owning CSS formatter on each call. This class defines no Space override.
 */
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.NewLines;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters
{
    using Telerik.JustCode.Formatter.Common;

    internal class SequenceExpressionFormatter : CssCodeSegmentFormatter
    {
        private readonly NewLineAspectFormatter<CssBasedLanguagesCodeStyleSettings> newLineFormatter;

        public SequenceExpressionFormatter(Model model, CssCodeFormatter formatter)
            : base(model, formatter)
        {
            newLineFormatter = new NewLineAspectFormatter<CssBasedLanguagesCodeStyleSettings>(new SequenceExpressionNewLinesProvider(), this.formatter, new CssNewLinesHelper());
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            // The context is fetched on each call rather than stored, so every pass uses the
            // current formatting operation's settings.
            newLineFormatter.Format(node, formatter.FormatOperationContext);
        }
    }
}
