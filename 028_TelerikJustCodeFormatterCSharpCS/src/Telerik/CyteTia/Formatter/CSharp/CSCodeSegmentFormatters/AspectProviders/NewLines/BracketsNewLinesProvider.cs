/*
 * Controls line placement of the parentheses inside a segment. GetNewLineElements chooses the
 * non-synthetic open and close parens among the segment's children. ShouldPlaceNodeOnNewLine
 * applies the two bracket settings. IsNodeOnTheSameLine reports the current layout by comparing
 * the paren's start line with the end line of the node before it. Both methods return null for any
 * node that is not a paren.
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
    internal class BracketsNewLinesProvider : NewLinesProvider<CSharpCodeStyleSettings>
    {
        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (this.IsOpenBracket(node, operationContext))
            {
                // An open paren moves to a new line only when the setting does not keep it beside
                // the identifier and it is not directly followed by a close paren, so an empty
                // pair "()" is never split.
                return !operationContext.Settings.NewLines.OpeningBracketsOnSameLineAsIdentifier
                       && !this.IsRightSisterCloseBracket(node, operationContext);
            }

            if (this.IsCloseBracket(node, operationContext))
            {
                // Symmetric rule for the close paren: it stays put when its left sister is the
                // open paren of an empty pair.
                return !operationContext.Settings.NewLines.ClosingBracketsOnSameLineAsLastArgument
                       && !this.IsLeftSisterOpenBracket(node, operationContext);
            }

            return null;
        }

        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (this.IsOpenBracket(node, operationContext) || this.IsCloseBracket(node, operationContext))
            {
                // PreviousNodeEndLine returns -1 when neither the paren nor its parent has a left
                // sister; that case yields null, meaning the current layout is unknown.
                int previousNodeEndLine = this.PreviousNodeEndLine(node, operationContext);
                int nodeStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, node);

                if (previousNodeEndLine != -1)
                {
                    return previousNodeEndLine == nodeStartLine;
                }

                return null;
            }
            
            return null;
        }

        public override IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Synthetic nodes are excluded so only parens actually present in the text are laid
            // out.
            return operationContext.Ast.GetChildNodes(segmentNode).Where(
                child => !operationContext.Ast.IsSyntheticNode(child) &&
                    (operationContext.Ast.GetSyntaxTag(child) == (int)CSharpSyntaxTag.OpenParen || operationContext.Ast.GetSyntaxTag(child) == (int)CSharpSyntaxTag.CloseParen));
        }

        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return false;
        }

        /// <summary>
        /// Node.None yields false here, which lets the sister checks pass a missing neighbour
        /// without a separate test.
        /// </summary>
        private bool IsOpenBracket(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            bool result = false;

            if (node != Node.None)
            {
                result = operationContext.Ast.GetSyntaxTag(node) == (int)CSharpSyntaxTag.OpenParen;
            }

            return result;
        }

        private bool IsCloseBracket(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            bool result = false;

            if (node != Node.None)
            {
                result = operationContext.Ast.GetSyntaxTag(node) == (int)CSharpSyntaxTag.CloseParen;
            }
            
            return result;
        }

        private bool IsRightSisterCloseBracket(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return this.IsCloseBracket(operationContext.Ast.GetRightSisterNode(node), operationContext);
        }

        private bool IsLeftSisterOpenBracket(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return this.IsOpenBracket(operationContext.Ast.GetLeftSisterNode(node), operationContext);
        }

        /// <summary>
        /// Looks for the nearest preceding node. It tries the node's own left sister first; when
        /// the node is the first child, it tries the parent's left sister. Line numbers come from
        /// ModificationsMaintainer rather than the tree directly. The -1 result is a sentinel for
        /// "nothing before".
        /// </summary>
        private int PreviousNodeEndLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node leftSisterNode = operationContext.Ast.GetLeftSisterNode(node);

            if (leftSisterNode != Node.None)
            {
                return operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, leftSisterNode);
            }

            Node parentNode = operationContext.Ast.GetParentNode(node);

            if (parentNode != Node.None)
            {
                Node leftSisterParent = operationContext.Ast.GetLeftSisterNode(parentNode);

                if (leftSisterParent != Node.None)
                {
                    return operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, leftSisterParent);
                }
            }

            return -1;
        }
    }
}
