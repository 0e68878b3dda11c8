/*
 * Decides line breaks for a simple, non-block statement that follows a closing parenthesis inside
 * a compound statement, for example the `x = 1;` in `if (a) x = 1;`. GetNewLineElements picks that
 * trailing statement out of a segment's children. ShouldPlaceNodeOnNewLine answers from the
 * SimpleStatementOnNewLine setting alone. IsNodeOnTheSameLine compares the node's start line with
 * the end line of what precedes it, with both lines read through the modifications maintainer.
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
    internal class SimpleStatementInComplexStatementCommonNewLinesProvider : NewLinesProvider<JavaScriptCodeStyleSettings>
    {
        /// <summary>
        /// Returns true for any node, without consulting a setting or the node itself.
        /// </summary>
        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return true;
        }
        /// <summary>
        /// The answer depends only on the setting, never on the node, and is never null even though
        /// the signature allows it.
        /// </summary>
        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            bool placeSimpleStatementsOnNewLine = operationContext.Settings.NewLines.SimpleStatementOnNewLine;
            return placeSimpleStatementsOnNewLine;
        }
        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (node != Node.None)
            {
                int leftSisterEndLine = GetLeftSisterEndLine(node, operationContext);
                // Both line numbers come from the same ModificationsMaintainer and Ast, so they
                // are measured against one source.
                int nodeStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);

                return leftSisterEndLine == nodeStartLine;
            }

            return null;
        }
        /// <summary>
        /// Yields at most one node: the last child, when the child just before it is a closing
        /// parenthesis and the last child is not a block. For children ending in `)` and `x = 1;`,
        /// the assignment is yielded. When they end in `)` and `{...}`, nothing is yielded.
        /// Node.None and segments with fewer than two children also yield nothing.
        /// </summary>
        public override IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None)
            {
                IEnumerable<Node> childNodes = operationContext.Ast.GetChildNodes(segmentNode);
                if (childNodes.Any())
                {
                    int nodesCount = childNodes.Count();
                    if (nodesCount >= 2)
                    {
                        // nodesCount - 2 is the second-to-last position, which the count check
                        // above guarantees exists.
                        Node nodeBeforeLast = childNodes.ElementAt(nodesCount - 2);
                        Node lastNode = childNodes.Last();
                        if (operationContext.Ast.GetSyntaxTag(nodeBeforeLast) == JavaScriptSyntaxTag.CloseParenthesesToken &&
                            !operationContext.Ast.IsBlockNode(lastNode))
                        {
                            yield return lastNode;
                        }
                    }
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
