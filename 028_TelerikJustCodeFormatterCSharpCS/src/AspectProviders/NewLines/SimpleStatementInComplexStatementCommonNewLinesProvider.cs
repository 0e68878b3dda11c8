/*
 * Handles the last child of a segment when it comes right after a close parenthesis and is not a
 * block: a single statement governed by a parenthesised header. ShouldPlaceNodeOnNewLine follows
 * the SimpleStatementOnNewLine setting. IsNodeOnTheSameLine compares the statement's start line
 * with the end line of the node before it. Blank-line counts after the statement are left null.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.General;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines
{
    internal class SimpleStatementInComplexStatementCommonNewLinesProvider : NewLinesProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Null for both minimum and maximum: this provider sets no blank-line requirement after
        /// the statement.
        /// </summary>
        public override int? GetMinimumRequiredLinesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            return null;
        }

        public override int? GetMaximumRequiredLinesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            return null;
        }
                
        /// <summary>
        /// Unlike the other new-line providers here, a statement kept on the header's line is
        /// spaced from it.
        /// </summary>
        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return true;
        }

        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.NewLines.SimpleStatementOnNewLine;
        }

        /// <summary>
        /// Compares the node's start line with the end line of its left sister, or of its parent
        /// when it is the first child. A statement beginning on the line where ")" ends gives true.
        /// </summary>
        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node != Node.None)
            {
                int leftSisterEndLine = this.GetLeftSisterEndLine(node, operationContext);
                int nodeStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);

                return leftSisterEndLine == nodeStartLine;
            }
            return null;
        }

        public override IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The child count is checked before enumerating, so childless segments yield nothing.
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
            {
                var childNodes = operationContext.Ast.GetChildNodes(segmentNode);

                if (childNodes.Any())
                {
                    var nodesCount = childNodes.Count();
                    // At least two children are needed to look at the pair before the end. With
                    // children ending in ")" and "x++;", "x++;" is yielded. If the last child is a
                    // block, nothing is yielded and the block is left to other rules.
                    if (nodesCount >= 2)
                    {
                        var nodeBeforeLast = childNodes.ElementAt(nodesCount - 2);
                        var lastNode = childNodes.Last();

                        if (operationContext.Ast.GetSyntaxTag(nodeBeforeLast) == CSLMConstants.SyntaxTags.CloseParenthesis && !operationContext.Ast.IsBlockNode(lastNode))
                        {
                            yield return lastNode;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Falls back to the parent's end line when the node has no left sister.
        /// </summary>
        private int GetLeftSisterEndLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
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
