/*
 * Decides whether the catch and finally clauses of a try construct, and its last child when that
 * is not a block, should start on a new line. GetNewLineElements picks those nodes from the
 * segment's children. ShouldPlaceNodeOnNewLine turns each node's syntax tag and the CatchNewline
 * or FinallyNewline setting into a yes/no answer. IsNodeOnTheSameLine reports the current layout
 * by comparing the node's start line with the end line found by GetLeftSisterEndLine. Line numbers
 * come from ModificationsMaintainer, so they reflect edits already made during the current format
 * operation.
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
    internal class CatchFinallyNewLinesProvider : NewLinesProvider<JavaScriptCodeStyleSettings>
    { 
        #region Overrides of NewLinesProvider<JavaScriptCodeStyleSettings>

        /// <summary>
        /// Unconditionally true, so spacing on the same line is allowed for every element this
        /// provider handles.
        /// </summary>
        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return true;
        }

        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return GetNewLineOptionByElementType(node, operationContext);
        }

        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // Node.None yields null rather than false, so callers can tell "no node" apart from
            // "not on the same line".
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
        /// Returns true when the element must go on a new line. It checks the node that comes
        /// before the element's parent: unless that node is a block statement, a new line is forced
        /// regardless of settings.
        /// </summary>
        private bool GetNewLineOptionByElementType(Node newLineElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (newLineElement != Node.None)
            {
                Node leftSisterOfParent = operationContext.Ast.GetLeftSisterNode(operationContext.Ast.GetParentNode(newLineElement));

                if (operationContext.Ast.GetSyntaxTag(newLineElement) == SyntaxTags.CATCH_BLOCK)
                {
                    // For example, a catch whose parent's left sibling is a block statement
                    // follows CatchNewline; any other tag on that sibling returns true.
                    return operationContext.Ast.GetSyntaxTag(leftSisterOfParent) != SyntaxTags.BLOCK_STATEMENT || operationContext.Settings.NewLines.CatchNewline;
                }

                if (operationContext.Ast.GetSyntaxTag(newLineElement) == SyntaxTags.FINALLY_BLOCK)
                {
                    return operationContext.Ast.GetSyntaxTag(leftSisterOfParent) != SyntaxTags.BLOCK_STATEMENT || operationContext.Settings.NewLines.FinallyNewline;
                }
            }

            // Node.None and any tag other than catch or finally fall through to false, meaning no
            // new line is required.
            return false;
        }

        /// <summary>
        /// Yields at most three nodes, in this order: the first catch child, the first finally
        /// child, and the last child if it is not a block. Later catch or finally children are
        /// ignored.
        /// </summary>
        public override IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
            {
                var childNodes = operationContext.Ast.GetChildNodes(segmentNode);

                var catchNodes = childNodes.Where(child => operationContext.Ast.GetSyntaxTag(child) == SyntaxTags.CATCH_BLOCK);
                if (catchNodes.Any())
                {
                    yield return catchNodes.First();
                }

                var finallyNodes = childNodes.Where(child => operationContext.Ast.GetSyntaxTag(child) == SyntaxTags.FINALLY_BLOCK);
                if (finallyNodes.Any())
                {
                    yield return finallyNodes.First();
                }

                // The child-count check above keeps Last from being called on an empty sequence.
                Node lastNode = childNodes.Last();
                if (lastNode != Node.None && !operationContext.Ast.IsBlockNode(lastNode))
                {
                    yield return lastNode;
                }
            }
        }

        #endregion

        /// <summary>
        /// Tries three sources in turn: the node's own left sibling, then the parent's left
        /// sibling, and finally the parent itself. The first one that exists supplies the end line
        /// that IsNodeOnTheSameLine compares against.
        /// </summary>
        private int GetLeftSisterEndLine(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            Node leftSister = operationContext.Ast.GetLeftSisterNode(node);

            if (leftSister != Node.None)
            {
                return operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, leftSister);
            }

            leftSister = operationContext.Ast.GetLeftSisterNode(operationContext.Ast.GetParentNode(node));
            if (leftSister != Node.None)
            {
                return operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, leftSister);
            }

            return operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, operationContext.Ast.GetParentNode(node));
        }
    }
}
