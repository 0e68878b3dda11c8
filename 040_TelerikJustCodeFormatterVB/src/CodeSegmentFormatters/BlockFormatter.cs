/*
 * Indents a block's lines one step deeper than the line where the block node starts, when the
 * BlockIndent setting is on. The range runs from just after the left sister node to just before
 * the right sister node, or to one past the block's own end when there is no right sister. A
 * childless block whose lines up to the next node are all blank is skipped entirely, including the
 * base pass.
 */
using System;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters
{
    internal class BlockFormatter : VBCodeSegmentFormatter
    {
        public BlockFormatter(CommonLanguageModel.Core.Model model, VBCodeFormatter formatter)
            : base(model, formatter)
        {
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            Node prev = ast.GetLeftSisterNode(node);
            Node next = ast.GetRightSisterNode(node);

            Node nextNode = next;
            // True when the block has at least one child node; such a block is never treated as
            // empty below.
            bool hasNodeNoStatements = ast.GetChildCount(node) != 0;
            if (nextNode == Node.None)
            {
                // With no right sister, the next node in tree order marks where the text after the
                // block begins.
                nextNode = ast.GetNextNode(node);
            }
            if (nextNode != Node.None)
            {
                int lineAfterBlock = maintainer.GetStartLine(ast, nextNode);
                int lineOfBlockEnd = maintainer.GetEndLine(ast, node);
                bool isEmptyBlock = !hasNodeNoStatements && IsEmptyBlock(lineOfBlockEnd, lineAfterBlock, maintainer);

                if (isEmptyBlock)
                {
                    return;
                }
            }

            // Without a left sister there is no line to start the range from, so only the base
            // pass runs.
            if (prev != Node.None)
            {
                int sLine = maintainer.GetEndLine(ast, prev) + 1;

                int eLine = next != Node.None ? maintainer.GetStartLine(ast, next) : (maintainer.GetEndLine(ast, node) + 1);

                int baseLine = maintainer.GetStartLine(ast, node);

                Node parentNode = ast.GetParentNode(node);

                // Blocks whose parent is a SingleLineStatementBlock keep their indentation.
                if (ast.GetSyntaxTag(parentNode) != (int)LanguageSyntaxTag.SingleLineStatementBlock)
                {
                    if(CurrentSettings.Indentation.BlockIndent)
                    {
                        int oldBasePadding = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(baseLine);
                        int oldBlockPadding = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(sLine);

                        // Example: block start line indented 4, first body line at 0 and a step of
                        // 4 give a delta of 4+4-0 = 8, placing the body at 8.
                        updateIndentation.Invoke(sLine, eLine - 1, oldBasePadding + IndentationSize - oldBlockPadding);
                    }
                }
            }

            base.Indent(ast, maintainer, node, updateIndentation);
        }

        private bool IsEmptyBlock(int blockNodeEndLine, int nextNodeStartLine, FormatModificationsMaintainer maintainer)
        {
            // Adjacent lines leave nothing between the block and the next node, so the block
            // counts as empty.
            if (blockNodeEndLine + 1 >= nextNodeStartLine)
            {
                return true;
            }

            bool isEmptyBlock = true;

            // Scans every line strictly between them; a single non-blank line makes the block
            // non-empty.
            for (int i = blockNodeEndLine + 1; i < nextNodeStartLine; i++)
            {
                if (!maintainer.IsEmptyLine(i, true))
                {
                    isEmptyBlock = false;
                }
            }

            if (isEmptyBlock)
            {
                return true;
            }

            return false;
        }
    }
}
