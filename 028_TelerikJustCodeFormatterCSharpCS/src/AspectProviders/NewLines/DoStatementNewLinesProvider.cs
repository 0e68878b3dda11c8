/*
 * Decides which parts of a do statement go on their own line. GetNewLineElements offers the body
 * when it is not a block, and the while head only when the WhileNewLine setting is on.
 * ShouldPlaceNodeOnNewLine maps each offered node to the setting that governs it.
 * IsNodeOnTheSameLine reports the current layout by comparing line numbers from
 * ModificationsMaintainer against the preceding sibling or, failing that, the parent.
 */
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines
{
    using System.Collections.Generic;
    using System.Linq;

    using Telerik.JustCode.CodeStyleSettings.CSharp;
    using Telerik.JustCode.CommonLanguageModel.Core;
    using Telerik.JustCode.Formatter.Common;
    using Telerik.JustCode.Formatter.Common.NewLines;

    internal class DoStatementNewLinesProvider : NewLinesProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Returns true for every node, whatever its kind.
        /// </summary>
        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return true;
        }

        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return this.GetSettingValueAccordingElementType(node, operationContext);
        }

        /// <summary>
        /// Returns null only for Node.None; otherwise it returns whether the node starts on the
        /// line where its left sister (or its parent, when it has no left sister) ends.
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

        /// <summary>
        /// The while head is answered by WhileNewLine, and any other node, such as a non-block
        /// body, by SimpleStatementOnNewLine. Node.None gives false, so ShouldPlaceNodeOnNewLine
        /// never returns null.
        /// </summary>
        private bool GetSettingValueAccordingElementType(Node newLineElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (newLineElement != Node.None)
            {
                if (operationContext.Ast.GetSyntaxTag(newLineElement) == Tag.WhileHeadStatement)
                {
                    return operationContext.Settings.NewLines.WhileNewLine;
                }

                return operationContext.Settings.NewLines.SimpleStatementOnNewLine;
            }

            return false;
        }

        public override IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Only a DoStatement with at least one child yields anything; any other node gives an
            // empty sequence.
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0 && operationContext.Ast.GetSyntaxTag(segmentNode) == Tag.DoStatement)
            {
                var childNodes = operationContext.Ast.GetChildNodes(segmentNode);

                // The body is read as the second child, and a block body is not yielded. With
                // fewer than two children this step is skipped, but the while head search below
                // still runs.
                if (childNodes.Count() >= 2)
                {
                    var doBody = childNodes.ElementAt(1);
                    if (!operationContext.Ast.IsBlockNode(doBody))
                    {
                        yield return doBody;
                    }
                }

                // With WhileNewLine off the while head is never offered, even though
                // ShouldPlaceNodeOnNewLine would answer false for it anyway.
                if (operationContext.Settings.NewLines.WhileNewLine)
                {
                    var whileExpression = childNodes.FirstOrDefault(child => operationContext.Ast.GetSyntaxTag(child) == Tag.WhileHeadStatement);
                    if (whileExpression != Node.None)
                    {
                        yield return whileExpression;
                    }
                }
            }
        } 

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
