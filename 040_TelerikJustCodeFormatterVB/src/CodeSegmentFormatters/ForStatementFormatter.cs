/*
 * Indents a VB For statement in two steps and then runs the base pass. First, when NextLineIndent
 * is on and the child held as step starts below the statement's first line, the lines from the
 * second line through step's start line move one step deeper than the first line. Second, the
 * assignment indentation shared with AssignmentFormatter is applied to the same node.
 */
using System;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters
{
    internal class ForStatementFormatter : VBCodeSegmentFormatter
    {
        public ForStatementFormatter(CommonLanguageModel.Core.Model model, VBCodeFormatter formatter)
            : base(model, formatter)
        {
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            IndentForStatement(ast, maintainer, node, updateIndentation);

            AssignmentFormatter.IndentAssignment(node, this.formatter.FormatOperationContext, updateIndentation, this.formatter.IndentationSize);

            base.Indent(ast, maintainer, node, updateIndentation);
        }

        private void IndentForStatement(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            // The child third from the end is taken as step; its start line bounds the
            // continuation range.
            Node step = ast.GetChildNode(node, ast.GetChildCount(node) - 3);

            int forStatementStartLine = maintainer.GetStartLine(ast, node);
            int stepStartLine = maintainer.GetStartLine(ast, step);

            if (CurrentSettings.Indentation.NextLineIndent && forStatementStartLine != stepStartLine)
            {
                int oldP1Size = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(forStatementStartLine);
                int oldP2Size = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(forStatementStartLine + 1);

                // Example: statement line at 4, next line at 10 and a step of 4 give 4+4-10 = -2,
                // moving the continuation lines back to 8.
                updateIndentation.Invoke(forStatementStartLine + 1, stepStartLine, oldP1Size + IndentationSize - oldP2Size);
            }
        }
    }
}
