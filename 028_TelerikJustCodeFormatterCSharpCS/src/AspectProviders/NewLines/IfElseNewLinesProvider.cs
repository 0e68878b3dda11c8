/*
 * Decides which parts of an if/else statement go on their own line. GetNewLineElements offers the
 * node after the if head when it is not a block, the else head when ElseNewline is on, and the
 * last child when it is not a block. ShouldPlaceNodeOnNewLine maps each offered node to a setting.
 * A nested if is kept where it is, so else if stays on one line. IsNodeOnTheSameLine reports the
 * current layout from ModificationsMaintainer line numbers.
 */
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines
{
    using System.Collections.Generic;
    using System.Linq;

    using Telerik.JustCode.CodeStyleSettings.CSharp;
    using Telerik.JustCode.CommonLanguageModel.Core;
    using Telerik.JustCode.Formatter.Common;
    using Telerik.JustCode.Formatter.Common.NewLines;

    internal class IfElseNewLinesProvider : NewLinesProvider<CSharpCodeStyleSettings>
    {
        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return true;
        }

        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return this.GetNewLineOptionByElementType(node, operationContext);
        }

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

        private bool GetNewLineOptionByElementType(Node newLineElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (newLineElement != Node.None)
            {
                // The else head is tested first and follows ElseNewline; Node.None gives false, so
                // the result is never null.
                if (operationContext.Ast.GetSyntaxTag(newLineElement) == Tag.ElseBlockStatement)
                {
                    return operationContext.Settings.NewLines.ElseNewline;
                }

                // A nested IfStatement or IfElseStatement always gets false. In an else-if chain
                // the nested if is the last child and is yielded below; this branch keeps it on
                // the same line as else.
                if (operationContext.Ast.GetSyntaxTag(newLineElement) == Tag.IfStatement || operationContext.Ast.GetSyntaxTag(newLineElement) == Tag.IfElseStatement)
                {
                    return false;
                }

                // Every other node, such as a non-block if body or else body, follows
                // SimpleStatementOnNewLine.
                return operationContext.Settings.NewLines.SimpleStatementOnNewLine;
            }

            return false;
        }

        public override IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Only an IfElseStatement with children yields anything; any other node gives an empty
            // sequence.
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0 && operationContext.Ast.GetSyntaxTag(segmentNode) == Tag.IfElseStatement)
            {
                var childNodes = operationContext.Ast.GetChildNodes(segmentNode);
                if (!childNodes.Any())
                {
                    yield break;
                }

                var ifStatement = childNodes.FirstOrDefault(child => operationContext.Ast.GetSyntaxTag(child) == Tag.IfHeadStatement);
                if (ifStatement != Node.None)
                {
                    // The if body is located as the right sister of the if head rather than by a
                    // fixed child index.
                    var ifBody = operationContext.Ast.GetRightSisterNode(ifStatement);
                    if (ifBody != Node.None && !operationContext.Ast.IsBlockNode(ifBody))
                    {
                        yield return ifBody;
                    }
                }

                // The else head is offered only when ElseNewline is on; otherwise its position is
                // left alone.
                if (operationContext.Settings.NewLines.ElseNewline)
                {
                    var elseStatement = childNodes.FirstOrDefault(child => operationContext.Ast.GetSyntaxTag(child) == Tag.ElseBlockStatement);
                    if (elseStatement != Node.None)
                    {
                        yield return elseStatement;
                    }
                }

                // The last child is yielded when it is not a block, covering a bare else body or a
                // nested if from else if.
                Node lastChildNode = childNodes.LastOrDefault();
                if (lastChildNode != Node.None && !operationContext.Ast.IsBlockNode(lastChildNode))
                {
                    yield return lastChildNode;
                }
            }
        }

        private int GetLeftSisterEndLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var leftSister = operationContext.Ast.GetLeftSisterNode(node);
            if (leftSister != Node.None)
            {
                return operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, leftSister);
            }

            return operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, operationContext.Ast.GetParentNode(node));
        }
    }
}
