/*
 * Decides whether each open or close parenthesis child of a segment node should start a new line,
 * and reports whether it currently sits on the same line as the text before it. GetNewLineElements
 * selects the parenthesis children that appear in the text. ShouldPlaceNodeOnNewLine and
 * IsNodeOnTheSameLine then tell open from close by syntax tag and return null for any other node.
 * A parenthesis whose direct neighbour is its partner, as in an empty "()", is never moved to a
 * new line. Line positions are read through the modifications maintainer, not taken from the tree
 * itself.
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
    internal class ParenthesisNewLinesProvider : NewLinesProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Parentheses never get a same-line space from this provider, whatever the settings.
        /// </summary>
        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return false;
        }

        /// <summary>
        /// The result is true only when both hold: the parenthesis is not directly paired with its
        /// partner, and the matching "same line" setting is off. For example, with
        /// OpeningParanthesisOnSameLineAsIdentifier false, "(" in "Foo(a)" gives true and "(" in
        /// "Foo()" gives false.
        /// </summary>
        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (this.IsOpenParenthesis(node, operationContext))
            {
                return !this.IsRightSisterCloseParenthesis(node, operationContext) && !operationContext.Settings.NewLines.OpeningParanthesisOnSameLineAsIdentifier;
            }
            else if (this.IsCloseParenthesis(node, operationContext))
            {
                return !this.IsLeftSisterOpenParenthesis(node, operationContext) && !operationContext.Settings.NewLines.ClosingParanthesisOnSameLineAsLastParameter;
            }
            // Null means this provider makes no decision for nodes that are not parentheses.
            return null;
        }
        private bool IsRightSisterCloseParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The right sister is the node that directly follows the open parenthesis, so an empty
            // argument list is detected here.
            Node rightSister = operationContext.Ast.GetRightSisterNode(node);
            return rightSister != Node.None && this.IsCloseParenthesis(rightSister, operationContext);
        }
        private bool IsLeftSisterOpenParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node leftSister = operationContext.Ast.GetLeftSisterNode(node);
            return leftSister != Node.None && this.IsOpenParenthesis(leftSister, operationContext);
        }

        public override IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Synthetic nodes are skipped, so a parenthesis without text of its own is never
            // offered for a line break.
            return operationContext.Ast.GetChildNodes(segmentNode).Where(child => !operationContext.Ast.IsSyntheticNode(child) && (operationContext.Ast.GetSyntaxTag(child) == CSLMConstants.SyntaxTags.OpenParenthesis || operationContext.Ast.GetSyntaxTag(child) == CSLMConstants.SyntaxTags.CloseParenthesis));
        }

        /// <summary>
        /// Open and close parentheses use the same test: the node's start line against the end line
        /// of whatever precedes it. When nothing precedes it, PreviousNodeEndLine gives -1 and the
        /// answer is null (unknown) rather than false.
        /// </summary>
        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (this.IsOpenParenthesis(node, operationContext))
            {
                int previousNodeEndLine = this.PreviousNodeEndLine(node, operationContext);
                int currentNodeStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);
                if (previousNodeEndLine != -1)
                {
                    return previousNodeEndLine == currentNodeStartLine;
                }
                return null;
            }
            if (this.IsCloseParenthesis(node, operationContext))
            {
                int previousNodeEndLine = this.PreviousNodeEndLine(node, operationContext);
                int currentNodeStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);
                if (previousNodeEndLine != -1)
                {
                    return previousNodeEndLine == currentNodeStartLine;
                }
                return null;
            }
            return null;
        }

        private bool IsOpenParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            bool isOpenParenthses = false;
            if (node != Node.None)
            {
                isOpenParenthses = operationContext.Ast.GetSyntaxTag(node) == CSLMConstants.SyntaxTags.OpenParenthesis;
            }

            return isOpenParenthses;
        }

        private bool IsCloseParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            bool isCloseParanthses = false;
            if (node != Node.None)
            {
                isCloseParanthses = operationContext.Ast.GetSyntaxTag(node) == CSLMConstants.SyntaxTags.CloseParenthesis;
            }

            return isCloseParanthses;
        }

        private int PreviousNodeEndLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node ls = operationContext.Ast.GetLeftSisterNode(node);
            if (ls != Node.None)
            {
                return operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, ls);
            }

            Node parent = operationContext.Ast.GetParentNode(node);
            if (parent != Node.None)
            {
                ls = operationContext.Ast.GetLeftSisterNode(parent);

                if (ls != Node.None)
                {
                    return operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, ls);
                }
            }

            return -1;
        }
    }
}
