/*
 * Formats a catch clause with two aspect formatters that the constructor builds once: one places
 * line breaks and the other sets the spacing inside the clause. Both are called with the node and
 * the owning formatter's FormatOperationContext as it stands at call time, so they work on
 * whichever format operation is running.
 */
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    internal class CatchClauseFormatter : JavaScriptCodeSegmentFormatter
    {
        private readonly NewLineAspectFormatter<JavaScriptCodeStyleSettings> newLineFormatter;
        private readonly SpacingAspectFormatter<JavaScriptCodeStyleSettings> spacingFormatter;

        public CatchClauseFormatter(Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
            // The new-line formatter uses the same provider type (CatchFinallyNewLinesProvider) as
            // FinallyClauseFormatter's new-line formatter.
            this.newLineFormatter = new NewLineAspectFormatter<JavaScriptCodeStyleSettings>(new CatchFinallyNewLinesProvider(), this.formatter, new JavaScriptNewLinesHelper());
            this.spacingFormatter = new SpacingAspectFormatter<JavaScriptCodeStyleSettings>(new CatchClauseFormatterSpacesProvider(), new JavaScriptSpacesHelper());
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var context = this.formatter.FormatOperationContext;
            // The ast and maintainer parameters go unused here. The aspect formatter receives only
            // the node, the current context and the false flag.
            this.newLineFormatter.Format(node, context, false);
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            this.spacingFormatter.Format(node, this.formatter.FormatOperationContext);
        }
    }
}
