/*
 * Applies new-line rules after a JavaScript break statement, but only when real code follows it.
 * The constructor builds one new-line formatter from the break-specific provider and the owning
 * formatter, and NewLine decides whether to call it.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Formatter.Common.NewLines;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    class BreakStatementFormatter : JavaScriptCodeSegmentFormatter
    {
        private readonly NewLineAspectFormatter<JavaScriptCodeStyleSettings> newLinesFormatter;

        public BreakStatementFormatter(Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
            this.newLinesFormatter = new NewLineAspectFormatter<JavaScriptCodeStyleSettings>(
                new AspectProviders.NewLines.BreakStatementNewLinesProvider(), this.formatter,
                new AspectProviders.NewLines.JavaScriptNewLinesHelper());
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            // Checks the node right after the break and does nothing when there is none, when it
            // is synthetic, or when it is a semicolon. So 'break;' is skipped, and only a
            // following real node triggers the formatter.
            var statementListNode = ast.GetRightSisterNode(node);
            if (statementListNode != Node.None &&
                !ast.IsSyntheticNode(statementListNode) &&
                ast.GetSyntaxTag(statementListNode) != (int)JavaScriptNodeType.Semicolon)
            {
                this.newLinesFormatter.Format(node, this.formatter.FormatOperationContext, false);
            }
        }
    }
}
