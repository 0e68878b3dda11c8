/*
 * Indents and spaces do-while statements. Indent shifts a non-block body that starts on a later
 * line than do to one level past the do line, then lets the base indentation run. NewLine and
 * Space go through aspect formatters that the constructor builds with the while-in-do new-line
 * provider and the do-while spacing provider. Both read the formatter's current context at call
 * time.
 */
using System;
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
    internal class DoWhileStatementFormatter : JavaScriptCodeSegmentFormatter
    {
        private readonly NewLineAspectFormatter<JavaScriptCodeStyleSettings> newLineFormatter;
        private readonly SpacingAspectFormatter<JavaScriptCodeStyleSettings> spacingFormatter;

        public DoWhileStatementFormatter(Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
            this.newLineFormatter = new NewLineAspectFormatter<JavaScriptCodeStyleSettings>(new WhileInDoStatementNewLinesProvider(), this.formatter, new JavaScriptNewLinesHelper());
            this.spacingFormatter = new SpacingAspectFormatter<JavaScriptCodeStyleSettings>(new DoWhileStatementFormatterSpacesProvider(), new JavaScriptSpacesHelper());
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            // The line of the node's start is the reference level for the body.
            var doWhileLine = maintainer.GetStartLine(ast, node);

            // Child 1 is the statement after do, per the layout sketched below. Its start and end
            // lines bound the range that may be shifted.
            var expression = ast.GetChildNode(node, 1);
            // (do WSP+ {statements}WSP* while WSP* ( <exp> ) WSP* ;
            int statementLine = maintainer.GetStartLine(ast, expression);
            int statementEndLine = maintainer.GetEndLine(ast, expression);

            // Block bodies, and bodies that begin on the do line, are left unshifted by this
            // method. Example: do is at 4, the body is on the next line at 0, and IndentationSize
            // is 4. Every body line then moves by 4 + 4 - 0 = 8.
            if (!ast.IsBlockNode(expression) && statementLine != doWhileLine)
            {
                var doWhileIndent = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(doWhileLine);
                var statementIndent = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(statementLine);

                updateIndentation(statementLine, statementEndLine, doWhileIndent + this.IndentationSize - statementIndent);
            }

            // The base indentation always runs, whether or not the body was shifted.
            base.Indent(ast, maintainer, node, updateIndentation);
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var context = this.formatter.FormatOperationContext;
            this.newLineFormatter.Format(node, context, false);
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            this.spacingFormatter.Format(node, this.formatter.FormatOperationContext);
        }
    }
}
