/*
 * Re-indents the lines of an array initializer and then calls the base formatter. It runs up to
 * two steps, one for BraceIndent and one for InitializersBodyIndent. Each step passes
 * updateIndentation a line range and a column shift. The brace step updates the base indentation
 * that the element step then builds on.
 */
using System;

using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters
{
    internal class ArrayInitializerFormatter : VBCodeSegmentFormatter
    {
        public ArrayInitializerFormatter(Model model, VBCodeFormatter formatter)
            : base(model, formatter)
        {
        }

        public override void Indent(
            SyntaxTree ast, 
            FormatModificationsMaintainer maintainer, 
            Node node, 
            Action<int, int, int> updateIndentation)
        {
            int arrayInitializerStartLine = maintainer.GetStartLine(ast, node);
            int arrayInitializerEndLine = maintainer.GetEndLine(ast, node);
            Node firstNodeOnLine = maintainer.GetFirstNodeOnLine(ast, node);
            int arrayInitializerStartIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(arrayInitializerStartLine);
            int currentIndentation = 0;

            if (this.CurrentSettings.Indentation.BraceIndent)
            {
                // If the initializer opens its line, the whole range, including the first line,
                // moves by exactly one IndentationSize, and the base grows by the same amount. If
                // it follows other code on its line, only the following lines move, so that they
                // end up one level deeper than the start line.
                if (firstNodeOnLine == node)
                {
                    updateIndentation(arrayInitializerStartLine, arrayInitializerEndLine, this.IndentationSize);
                    arrayInitializerStartIndentation += this.IndentationSize;
                }
                else
                {
                    currentIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(arrayInitializerStartLine + 1);
                    // Example: the start line is at 8, IndentationSize is 4 and the next line is
                    // at 6, so the shift is 8 + 4 - 6 = 6.
                    updateIndentation(arrayInitializerStartLine + 1, arrayInitializerEndLine, arrayInitializerStartIndentation + this.IndentationSize - currentIndentation);
                    arrayInitializerStartIndentation = arrayInitializerStartIndentation + arrayInitializerStartIndentation + this.IndentationSize - currentIndentation;
                }
            }

            if (this.CurrentSettings.Indentation.InitializersBodyIndent)
            {
                // Child 1 is read as the first element and child count-2 as the last, which skips
                // the opening and closing children. This needs at least three children.
                int childrenCount = ast.GetChildCount(node);
                Node initializerStartNode = ast.GetChildNode(node, 1);
                Node initializerEndNode = ast.GetChildNode(node, childrenCount - 2);
                int secondInitializerLine = maintainer.GetStartLine(ast, initializerStartNode);
                int secondInitializerLastLine = maintainer.GetStartLine(ast, initializerEndNode);

                // A first element on the opening line is skipped so that line is not shifted
                // again.
                if (secondInitializerLine == arrayInitializerStartLine)
                {
                    secondInitializerLine++;
                }

                currentIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(secondInitializerLine);
                updateIndentation(secondInitializerLine, secondInitializerLastLine, arrayInitializerStartIndentation + this.IndentationSize - currentIndentation);
            }

            base.Indent(ast, maintainer, node, updateIndentation);
        }
    }
}
