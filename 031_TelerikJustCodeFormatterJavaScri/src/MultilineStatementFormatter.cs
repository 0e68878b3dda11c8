/*
 * Formats JavaScript statements that span several lines by treating every line after the first as
 * a continuation. LearnIndentaions reads existing code and reports, for each continuation line,
 * whether it sits deeper than the first node on the statement's start line. Indent shifts those
 * lines only when the NextLineIndent option is on, and then always hands over to the base Indent.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    internal class MultilineStatementFormatter : JavaScriptCodeSegmentFormatter
    {
        public MultilineStatementFormatter(Telerik.JustCode.CommonLanguageModel.Core.Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
        }

        /// <summary>
        /// Uses raw tree positions. Lines absent from lineIndentations are skipped, and a statement
        /// on a single line reports nothing.
        /// </summary>
        protected internal override void LearnIndentaions(
            SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
            int startLine = ast.GetStartLine(node);
            int endLine = ast.GetEndLine(node);
            if (startLine != endLine)
            {
                Node firstNodeInLine = maintainer.GetFirstNodeOnLine(ast, node);
                int ownerColumn = ast.GetStartColumn(firstNodeInLine);
                for (int i = startLine + 1; i <= endLine; i++)
                {
                    if (lineIndentations.ContainsKey(i))
                    {
                        learnAction.Invoke(this.CurrentSettings.Indentation.NextLineIndent, lineIndentations[i] > ownerColumn);
                    }
                }
            }
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentaion)
        {
            int startLine = maintainer.GetStartLine(ast, node);
            int endLine = maintainer.GetEndLine(ast, node);

            // The shift passed to updateIndentaion is the target minus the next line's current
            // indentation. The target is the start line's indentation plus this node's offset from
            // the first node on that line. Example: start line at 4, first node at column 4, this
            // node at column 10, next line at 2: the target is 10 and the shift is 8.
            if (startLine != endLine && this.CurrentSettings.Indentation.NextLineIndent.Value)
            {
                Node firstNodeOnSameLine = maintainer.GetFirstNodeOnLine(ast, node);
                int startColumn = maintainer.GetStartColumn(ast, node);
                int firstColumnWithOnSameLine = maintainer.GetStartColumn(ast, firstNodeOnSameLine);
                int firstNodeOnStartLineIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine);
                int firstNodeNextLineIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine + 1);
                updateIndentaion(startLine + 1, endLine, firstNodeOnStartLineIndentation + startColumn - firstColumnWithOnSameLine - firstNodeNextLineIndentation);
            }

            base.Indent(ast, maintainer, node, updateIndentaion);
        }
    }
}
