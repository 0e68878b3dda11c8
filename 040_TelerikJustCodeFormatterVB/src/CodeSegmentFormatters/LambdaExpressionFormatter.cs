/*
 * Indents the lines after a lambda's first line relative to where the lambda starts, but only when
 * another node begins that line before it. The target is the first line's indentation plus the
 * lambda's column offset from that line's first node. The shift covers every line through the end
 * of the lambda's last child.
 */
using System;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters
{
    internal class LambdaExpressionFormatter : VBCodeSegmentFormatter
    {
        public LambdaExpressionFormatter(CommonLanguageModel.Core.Model model, VBCodeFormatter formatter)
            : base(model, formatter)
        {
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            Node firstNodeOnLineMaybeNone = maintainer.GetFirstNodeOnLine(ast, node);

            // A lambda that begins its own line, or a line with no first node, is left to the base
            // pass.
            if (firstNodeOnLineMaybeNone != Node.None && firstNodeOnLineMaybeNone != node)
            {
                int startLine = maintainer.GetStartLine(ast, node);
                int endLine = maintainer.GetEndLine(ast, ast.GetLastChildNode(node));

                int oldP1Size = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine);
                oldP1Size += maintainer.GetStartColumn(ast, node) - maintainer.GetStartColumn(ast, firstNodeOnLineMaybeNone);
                int oldP2Size = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine + 1);

                // Example: first line indented 4, lambda at column 18, first node at column 10 and
                // next line at 4 give (4+8)-4 = 8, putting the following lines at 12.
                updateIndentation.Invoke(startLine + 1, endLine, oldP1Size - oldP2Size);
            }

            base.Indent(ast, maintainer, node, updateIndentation);
        }
    }
}
