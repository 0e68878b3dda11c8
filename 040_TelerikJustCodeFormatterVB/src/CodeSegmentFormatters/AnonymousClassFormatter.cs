/*
 * Works out how many indentation columns to shift the lines of an anonymous class body and its
 * initializers, then hands control to the base formatter. Child 1 is read as the opening brace
 * part, child 2 as the first initializer, child 3 as the second, and the last child as the closing
 * part. Each shift passed to updateIndentation is the wanted column minus the line's current
 * column. The brace step runs first, and the base value it leaves behind feeds the initializer
 * step.
 */
using System;

using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters
{
    internal class AnonymousClassFormatter : VBCodeSegmentFormatter
    {
        public AnonymousClassFormatter(Model model, VBCodeFormatter formatter)
            : base(model, formatter)
        {
        }

        /// <summary>
        /// Uses child indexes 1, 2, 3, count-2 and count-1, so it relies on the node having at
        /// least four children. Both steps are driven only by the BraceIndent and
        /// InitializersBodyIndent settings.
        /// </summary>
        public override void Indent(
            SyntaxTree ast, 
            FormatModificationsMaintainer maintainer, 
            Node node, 
            Action<int, int, int> updateIndentation)
        {
            int childrenCount = ast.GetChildCount(node);
            Node bracesNode = ast.GetChildNode(node, 1);
            Node initializerStartNode = ast.GetChildNode(node, 2);
            Node bracesClosingNode = ast.GetChildNode(node, childrenCount - 1);

            int classBodyStartLine = maintainer.GetEndLine(ast, bracesNode);
            int anonymousClassInitializerStartBodyLine = maintainer.GetStartLine(ast, initializerStartNode);
            int bodyClosingLine = maintainer.GetStartLine(ast, bracesClosingNode);
            int classStartIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(maintainer.GetStartLine(ast, node));
            int actualBodyOpeningIndentation = 0;

            if (this.CurrentSettings.Indentation.BraceIndent)
            {
                // When the first initializer starts on its own line, the shift starts there.
                // Otherwise that line is shared with the brace and is left alone, so the shift
                // starts on the next line.
                if (classBodyStartLine != anonymousClassInitializerStartBodyLine)
                {
                    actualBodyOpeningIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(anonymousClassInitializerStartBodyLine);
                    // Example: the class line sits at 4, IndentationSize is 4 and the body line is
                    // currently at 2, so every line through the closing line moves by 4 + 4 - 2 =
                    // 6.
                    updateIndentation(anonymousClassInitializerStartBodyLine, bodyClosingLine, classStartIndentation + this.IndentationSize - actualBodyOpeningIndentation);
                }
                else
                {
                     actualBodyOpeningIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(anonymousClassInitializerStartBodyLine + 1);
                     updateIndentation(anonymousClassInitializerStartBodyLine + 1, bodyClosingLine, classStartIndentation + this.IndentationSize - actualBodyOpeningIndentation);
                }

                classStartIndentation = classStartIndentation + classStartIndentation + this.IndentationSize - actualBodyOpeningIndentation;
            }

            if (this.CurrentSettings.Indentation.InitializersBodyIndent)
            {
                Node secondInitializerNode = ast.GetChildNode(node, 3);
                Node initializerEndNode = ast.GetChildNode(node, childrenCount - 2);
                int secondInitializerLine = maintainer.GetStartLine(ast, secondInitializerNode);
                int secondInitializerLastLine = maintainer.GetStartLine(ast, initializerEndNode);

                // Keeps the line that holds the first initializer out of the range, so the class
                // line is not moved a second time.
                if (secondInitializerLine == anonymousClassInitializerStartBodyLine)
                {
                    secondInitializerLine++;
                }

                actualBodyOpeningIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(secondInitializerLine);
                updateIndentation(secondInitializerLine, secondInitializerLastLine, classStartIndentation + this.IndentationSize - actualBodyOpeningIndentation);
            }

            // The base call runs last, after this node's own lines have been adjusted.
            base.Indent(ast, maintainer, node, updateIndentation);
        }
    }
}
