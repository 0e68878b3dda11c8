/*
 * Formats only the line breaks of a finally clause. It hands the node to a new-line aspect
 * formatter built with CatchFinallyNewLinesProvider, the same provider type that
 * CatchClauseFormatter uses. This class defines no spacing or indentation override.
 */
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.NewLines;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    internal class FinallyClauseFormatter : JavaScriptCodeSegmentFormatter
    {
        private readonly NewLineAspectFormatter<JavaScriptCodeStyleSettings> newLineFormatter;

        public FinallyClauseFormatter(Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
            this.newLineFormatter = new NewLineAspectFormatter<JavaScriptCodeStyleSettings>(new CatchFinallyNewLinesProvider(), this.formatter, new JavaScriptNewLinesHelper());
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var context = this.formatter.FormatOperationContext;
            // The ast and maintainer parameters go unused. The aspect formatter receives only the
            // node, the current context and the false flag.
            this.newLineFormatter.Format(node, context, false);
        }
    }
}
