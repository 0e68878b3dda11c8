/*
 * Controls the line placement of a for statement's body when that body is a single statement
 * rather than a block. GetNewLineElements yields the body only when it directly follows the
 * closing parenthesis. ShouldPlaceNodeOnNewLine applies the SimpleStatementOnNewLine setting to
 * it. IsNodeOnTheSameLine checks the current layout against the end line of the node before it.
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
    internal class ForStatementNewLinesProvider : NewLinesProvider<JavaScriptCodeStyleSettings>
    {
        #region Overrides of NewLinesProvider<JavaScriptCodeStyleSettings>

        /// <summary>
        /// Unconditionally true: same-line spacing is allowed for the body.
        /// </summary>
        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return true;
        }

        /// <summary>
        /// Every element gets the same answer, because the only element this provider yields is a
        /// non-block body.
        /// </summary>
        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.NewLines.SimpleStatementOnNewLine;
        }

        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // A null result for Node.None signals "unknown" rather than "on a different line".
            if (node != Node.None)
            {    
                int startLeftSisterLine = GetLeftSisterEndLine(node, operationContext);
                int nodeStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);

                return startLeftSisterLine == nodeStartLine;
            }

            return null;
        }

        /// <summary>
        /// For example, with children ending in ")" and "x++;" the statement is yielded; with ")"
        /// followed by a braced block, nothing is yielded, so block bodies are left to other
        /// formatting.
        /// </summary>
        public override IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None)
            {
                var childNodes = operationContext.Ast.GetChildNodes(segmentNode);
                if (childNodes.Any())
                {
                    int nodesCount = childNodes.Count();
                    // At least two children are needed, or ElementAt(nodesCount - 2) would use a
                    // negative index.
                    if (nodesCount >= 2)
                    {
                        Node nodeBeforeLast = childNodes.ElementAt(nodesCount - 2);
                        Node lastNode = childNodes.Last();
                        if (operationContext.Ast.GetSyntaxTag(nodeBeforeLast) == JavaScriptTags.CloseParenthesis &&
                            !operationContext.Ast.IsBlockNode(lastNode))
                        {
                            yield return lastNode;
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Uses the left sibling's end line, or the parent's end line when there is no left
        /// sibling. Unlike the catch/finally version, it does not try the parent's left sibling.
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
