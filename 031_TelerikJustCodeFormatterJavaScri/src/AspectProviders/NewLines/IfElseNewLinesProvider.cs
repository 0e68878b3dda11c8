/*
 * Controls new lines inside if statements: the then-branch when it is a single statement, the else
 * clause, and a last child that is not a block. GetNewLineElements collects these only for
 * IF_STATEMENT segments. ShouldPlaceNodeOnNewLine decides per syntax tag: the else clause uses
 * ElseNewline, if and while statements are never pushed down, and other statements use
 * SimpleStatementOnNewLine. IsNodeOnTheSameLine compares the node's start line with the end line
 * of its left sibling or parent.
 */
using System.Collections.Generic;
using System.Linq;

using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.NewLines
{
    internal class IfElseNewLinesProvider : NewLinesProvider<JavaScriptCodeStyleSettings>
    {
        #region Overrides of NewLinesProvider<JavaScriptCodeStyleSettings>

        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // Unconditionally true, so same-line spacing is always permitted here.
            return true;
        }

        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return GetNewLineOptionByElementType(node, operationContext);
        }

        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // Node.None gives null, which tells callers nothing can be said about the layout.
            if (node != Node.None)
            {
                int startLeftSisterLine = GetLeftSisterEndLine(node, operationContext);
                int nodeStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);

                return startLeftSisterLine == nodeStartLine;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true when a new line is required. Unlike the catch/finally provider, the else
        /// check looks at the else element's own left sibling, not its parent's.
        /// </summary>
        private bool GetNewLineOptionByElementType(Node newLineElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (newLineElement != Node.None)
            {
                if (operationContext.Ast.GetSyntaxTag(newLineElement) == SyntaxTags.ELSE_BLOCK)
                {
                    Node leftSister = operationContext.Ast.GetLeftSisterNode(newLineElement);
                    // For example, if the else follows a braced block, the ElseNewline setting
                    // decides; if it follows a single statement, a new line is forced.
                    return operationContext.Ast.GetSyntaxTag(leftSister) != SyntaxTags.BLOCK_STATEMENT || operationContext.Settings.NewLines.ElseNewline;
                }

                if (operationContext.Ast.GetSyntaxTag(newLineElement) == SyntaxTags.WHILE_STATEMENT ||
                    operationContext.Ast.GetSyntaxTag(newLineElement) == SyntaxTags.IF_STATEMENT)
                {
                    // Elements that are themselves if or while statements are never forced onto a
                    // new line by this provider.
                    return false;
                }

                // Any remaining non-block statement follows SimpleStatementOnNewLine; Node.None
                // falls to the false below.
                return operationContext.Settings.NewLines.SimpleStatementOnNewLine;
            }

            return false;
        }

        /// <summary>
        /// Yields up to three nodes in order: the node right after the first close parenthesis if
        /// it is not a block, the first else clause, and the last child if it is not a block.
        /// </summary>
        public override IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0 &&
                operationContext.Ast.GetSyntaxTag(segmentNode) == SyntaxTags.IF_STATEMENT)
            {
                var childNodes = operationContext.Ast.GetChildNodes(segmentNode);

                // The first close parenthesis is taken to end the condition, so its right sibling
                // is the then-branch.
                var ifNodes = childNodes.Where(child => operationContext.Ast.GetSyntaxTag(child) == JavaScriptTags.CloseParenthesis);
                if (ifNodes.Any())
                {
                    Node rightSister = operationContext.Ast.GetRightSisterNode(ifNodes.First());
                    if (rightSister != Node.None && !operationContext.Ast.IsBlockNode(rightSister))
                    {
                        yield return rightSister;
                    }
                }

                var elseNodes = childNodes.Where(child => operationContext.Ast.GetSyntaxTag(child) == SyntaxTags.ELSE_BLOCK);
                if (elseNodes.Any())
                {
                    yield return elseNodes.First();
                }

                // The child-count check above ensures LastOrDefault finds a real node here.
                Node lastNode = childNodes.LastOrDefault();
                if (lastNode != Node.None && !operationContext.Ast.IsBlockNode(lastNode))
                {
                    yield return lastNode;
                }
            }
        }

        #endregion

        /// <summary>
        /// Falls back to the parent's end line when the node has no left sibling.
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
