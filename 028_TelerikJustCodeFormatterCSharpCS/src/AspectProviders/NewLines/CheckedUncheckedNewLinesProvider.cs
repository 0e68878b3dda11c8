/*
 * Supplies line-break decisions for checked and unchecked constructs in the C# formatter.
 * GetNewLineElements picks the last child of such a node when that child is not a block. The other
 * overrides then decide for that element. It goes on a new line according to the simple-statement
 * setting. It counts as already on the same line when its start line equals the end line of the
 * node before it. A same-line placement is always spaced.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines
{
    internal class CheckedUncheckedNewLinesProvider :
        NewLinesProvider<CSharpCodeStyleSettings>
    {
        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return true;
        }

        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The answer comes straight from the simple-statement setting, so the element returned
            // by GetNewLineElements is placed like any simple statement.
            return operationContext.Settings.NewLines.SimpleStatementOnNewLine;
        }

        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Node.None yields null rather than false.
            if (node != Node.None)
            {
                int siblingLastEndLine = this.GetLeftSisterEndLine(node, operationContext);
                int nodeStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);

                return siblingLastEndLine == nodeStartLine;
            }

            return null;
        }

        public override IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None)
            {
                if (operationContext.Ast.GetChildCount(segmentNode) > 0 &&
                    (operationContext.Ast.GetSyntaxTag(segmentNode) == (int)CSSyntaxTag.Checked ||
                     operationContext.Ast.GetSyntaxTag(segmentNode) == (int)CSSyntaxTag.UnChecked))
                {
                    var childNodes = operationContext.Ast.GetChildNodes(segmentNode);
                    if (childNodes.Any())
                    {
                        var lastNode = childNodes.Last();
                        // A block last child yields nothing, so the sequence holds at most one
                        // node.
                        if (!operationContext.Ast.IsBlockNode(lastNode))
                        {
                            yield return lastNode;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the previous sibling's end line when there is one; a node with no previous sibling
        /// falls back to its parent's end line.
        /// </summary>
        private int GetLeftSisterEndLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var leftSisterNode = operationContext.Ast.GetLeftSisterNode(node);
            if (leftSisterNode != Node.None)
            {
                return operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, leftSisterNode);
            }

            return operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, operationContext.Ast.GetParentNode(node));
        }
    }
}
