/*
 * Lays out the statements that follow a case or default label. GetNewLineElements collects the
 * section's statements as the label's right sisters. ShouldPlaceNodeOnNewLine decides, for each
 * one, whether it may stay on the label's line. IsNodeOnTheSameLine reports the current layout by
 * comparing the node with its left sister. When SimpleStatementInSwitchCaseOnNewLine is off, short
 * sections such as a single statement followed by break or return can sit on one line with their
 * label.
 */
using System.Collections.Generic;

using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;

using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines
{
    internal class CaseAndDefaultLabelNewLinesProvider : NewLinesProvider<CSharpCodeStyleSettings>
    {
        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return true;
        }

        /// <summary>
        /// Walks right from the label and yields each sister until the next case label, default
        /// label, closing brace or end of the list. Example: for "case 1: a(); break; case 2:" it
        /// yields a() and break.
        /// </summary>
        public override IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node rightSisterNode = operationContext.Ast.GetRightSisterNode(segmentNode);

            if (rightSisterNode != Node.None)
            {
                int rightSisterSyntaxTag = operationContext.Ast.GetSyntaxTag(rightSisterNode);

                while (rightSisterNode != Node.None &&
                       (rightSisterSyntaxTag != (int)CSharpSyntaxTag.CaseLabel &&
                        rightSisterSyntaxTag != (int)CSharpSyntaxTag.DefaultLabel &&
                        rightSisterSyntaxTag != (int)CSharpSyntaxTag.CloseBrace))
                {
                    yield return rightSisterNode;

                    rightSisterNode = operationContext.Ast.GetRightSisterNode(rightSisterNode);

                    // The tag is refreshed only for a real node; on Node.None the loop condition
                    // ends the walk before the stale tag matters.
                    if (rightSisterNode != Node.None)
                    {
                        rightSisterSyntaxTag = operationContext.Ast.GetSyntaxTag(rightSisterNode);
                    }
                }
            }
        }

        /// <summary>
        /// Compares the left sister's end line with the node's start line; returns null when the
        /// node or its left sister is missing.
        /// </summary>
        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node != Node.None)
            {
                Node leftSisterNode = operationContext.Ast.GetLeftSisterNode(node);

                if (leftSisterNode != Node.None)
                {
                    int leftSisterEndLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, leftSisterNode);
                    int nodeStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);

                    return leftSisterEndLine == nodeStartLine;
                }
            }

            return null;
        }

        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (operationContext.Ast.IsBlockNode(node))
            {
                // Block is always on new line.
                return null;
            }
            
            // With the setting on, every non-block statement falls through to true and goes on its
            // own line.
            if (!operationContext.Settings.NewLines.SimpleStatementInSwitchCaseOnNewLine)
            {
                int nodeSyntaxTab = operationContext.Ast.GetSyntaxTag(node);

                Node leftSisterNode = operationContext.Ast.GetLeftSisterNode(node);

                // A statement with no left sister has no label to share a line with.
                if (leftSisterNode == Node.None)
                {
                    return true;
                }

                int leftSisterSyntaxTag = operationContext.Ast.GetSyntaxTag(leftSisterNode);

                if (leftSisterSyntaxTag == (int)CSharpSyntaxTag.CaseLabel ||
                    leftSisterSyntaxTag == (int)CSharpSyntaxTag.DefaultLabel)
                {
                    // A break or return directly after a label stays on the label's line, as in
                    // "case 1: break;".
                    if (nodeSyntaxTab == (int)CSharpSyntaxTag.BreakStatement ||
                        nodeSyntaxTab == (int)CSharpSyntaxTag.ReturnStatement)
                    {
                        return false;
                    }

                    Node rightSisterNode = operationContext.Ast.GetRightSisterNode(node);

                    if (rightSisterNode == Node.None)
                    {
                        return true;
                    }

                    int rightSisterNodeSyntaxTag = operationContext.Ast.GetSyntaxTag(rightSisterNode);

                    // The first statement after a label stays on the label's line only if the next
                    // statement is break or return. Example: in "case 1: x = 1; break;" x = 1 gets
                    // false; in "case 1: a(); b(); break;" a() gets true.
                    return rightSisterNodeSyntaxTag != (int)CSharpSyntaxTag.BreakStatement &&
                           rightSisterNodeSyntaxTag != (int)CSharpSyntaxTag.ReturnStatement;
                }

                // A statement after a block always starts a new line.
                if (operationContext.Ast.IsBlockNode(leftSisterNode))
                {
                    return true;
                }

                Node leftSisterNodeOfLeftSister = operationContext.Ast.GetLeftSisterNode(leftSisterNode);

                if (leftSisterNodeOfLeftSister == Node.None)
                {
                    return true;
                }

                int sisterOfSisterSyntaxTag = operationContext.Ast.GetSyntaxTag(leftSisterNodeOfLeftSister);

                // The second statement in a section stays on the line only when it is break or
                // return, completing the "case 1: x = 1; break;" form. A third or later statement
                // never passes this test and falls through to true.
                if (sisterOfSisterSyntaxTag == (int)CSharpSyntaxTag.CaseLabel ||
                    sisterOfSisterSyntaxTag == (int)CSharpSyntaxTag.DefaultLabel)
                {
                    return nodeSyntaxTab != (int)CSharpSyntaxTag.BreakStatement &&
                           nodeSyntaxTab != (int)CSharpSyntaxTag.ReturnStatement;
                }
            }

            return true;
        }
    }
}
