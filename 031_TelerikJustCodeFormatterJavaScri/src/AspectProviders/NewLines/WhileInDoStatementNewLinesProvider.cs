/*
 * Decides line breaks inside a do-while statement, for the loop body when it is not a block and
 * for the trailing while keyword. GetNewLineElements yields the child at index 1 if it is not a
 * block, then the first child tagged WhileKeyword. ShouldPlaceNodeOnNewLine has three cases. A
 * while keyword whose parent is a DoStatement follows WhileInDoStatementNewline. A while keyword
 * under any other parent is forced onto a new line. Every other node follows
 * SimpleStatementOnNewLine. IsNodeOnTheSameLine compares the node's start line with the end line
 * of its left sibling, or of its parent when it has none.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.NewLines;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.NewLines
{
    internal class WhileInDoStatementNewLinesProvider : NewLinesProvider<JavaScriptCodeStyleSettings>
    {
        /// <summary>
        /// Returns true for any node, without consulting a setting.
        /// </summary>
        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return true;
        }
        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // The while check comes first so that the while keyword never falls through to the
            // simple-statement setting below.
            if (operationContext.Ast.GetSyntaxTag(node) == JavaScriptSyntaxTag.WhileKeyword)
            {
                Node whileParentDoWhileStatement = operationContext.Ast.GetParentNode(node);
                // Only a while keyword directly under a DoStatement follows the do-while setting.
                // A while keyword under any other parent always gets true.
                if (operationContext.Ast.GetSyntaxTag(whileParentDoWhileStatement) == JavaScriptSyntaxTag.DoStatement)
                {
                    return operationContext.Settings.NewLines.WhileInDoStatementNewline;
                }
                else
                {
                    return true;
                }

            }

            // Non-while nodes, such as a non-block body, use the same setting as simple statements
            // in other compound statements.
            bool placeSimpleStatementsOnNewLine = operationContext.Settings.NewLines.SimpleStatementOnNewLine;
            return placeSimpleStatementsOnNewLine;
        }
        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (node != Node.None)
            {
                int leftSisterEndLine = GetLeftSisterEndLine(node, operationContext);
                int nodeStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);

                return leftSisterEndLine == nodeStartLine;
            }

            return null;
        }
        /// <summary>
        /// Yields up to two nodes, in order: the body when it is not a block, then the while
        /// keyword. Example: for `do x++; while (c);` both are yielded. For `do { x++; } while
        /// (c);` only the while keyword is yielded.
        /// </summary>
        public override IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
            {
                IEnumerable<Node> childNodes = operationContext.Ast.GetChildNodes(segmentNode);
                // The child at index 1 is the one tested as the body. If it is a block, it is
                // skipped and only the while keyword can be yielded.
                Node node = operationContext.Ast.GetChildNode(segmentNode, 1);
                if (!operationContext.Ast.IsBlockNode(node))
                {
                    yield return node;
                }

                // Only the first WhileKeyword child is yielded, so a segment with several such
                // children still gives one.
                IEnumerable<Node> whileNodes = childNodes.Where(child => operationContext.Ast.GetSyntaxTag(child) == JavaScriptSyntaxTag.WhileKeyword);
                if (whileNodes.Any())
                {
                    yield return whileNodes.First();
                }
            }
        }

        /// <summary>
        /// Gives the end line of the node's left sibling. A node with no left sibling is measured
        /// against its parent's end line instead.
        /// </summary>
        private int GetLeftSisterEndLine(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            Node leftSister = operationContext.Ast.GetLeftSisterNode(node);
            if (leftSister != Node.None)
            {
                return operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, leftSister);
            }

            return operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, operationContext.Ast.GetParentNode(node));
        }
    }
}
