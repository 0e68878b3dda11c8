/*
 * Tells the shared wrapping engine how to wrap the header of a C# for statement. The initializer,
 * condition and incrementor children are the wrap elements, and the open and close parentheses
 * bound the unwrap range. Each decision first works out a wrap style in GetWrapStyle, then hands
 * the choice of wrap, pre-wrap or unwrap to WrappingProviderHelper, passing this provider back so
 * the helper can call its other methods. GetNodeForWrapElement picks the node a clause breaks
 * after. GetWrapElementIndentationSize returns an offset from the clause's current indentation,
 * not an absolute column. Every answer is recomputed from the AST and the modifications maintainer
 * held by the operation context.
 */
using System;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSD;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CSharp.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping
{
    using Telerik.JustCode.CommonLanguageModel.Data.Core;

    /// <summary>
    /// Holds no fields, so results depend only on the arguments and the state reachable through the
    /// operation context.
    /// </summary>
    internal class ForHeaderStatementWrappingProvider : IWrappingProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Indicates if the wrap elements should be indented in case they need to be wrapped to multiline
        /// </summary>
        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Wrapped header clauses are indented whatever the element or settings.
            return true;
        }

        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            // Every for header counts as needing wrapping; which clauses actually move is decided
            // per element in the pre-wrap, wrap and unwrap methods.
            return true;
        }

        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None)
            {
                // The open parenthesis is the first unwrap element, and GetNodeForUnWrap compares
                // against it.
                var nodes =
                    operationContext.Ast.GetChildNodes(segmentNode).Where(
                        node => operationContext.Ast.GetSyntaxTag(node) == CSSyntaxTags.ForStatement_OpenParenthesis);

                if (nodes.Any())
                {
                    // Any and First each enumerate the lazy query; the first matching child in
                    // tree order is returned, otherwise Node.None.
                    return nodes.First();
                }
            }

            return Node.None;
        }

        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            // When the helper says the clause's initial wrap state must be kept, pre-wrap is true
            // without consulting the style; the anchor passed is the fix-up one, meaning the open
            // parenthesis or the previous clause.
            if (WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement, this.GetNodeForWrapElement(wrapElement, operationContext, false), operationContext))
            {
                return true;
            }

            var wrapStyle = this.GetWrapStyle(node, operationContext);

            // Same helper call as in ShouldWrapElement except the final argument is true here and
            // false there.
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, true);
        }

        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            var isElementWrapped = this.IsElementWrapped(wrapElement, operationContext);
            // A clause already first on its line is reported as not needing a wrap, so repeated
            // passes do not break it again.
            if (isElementWrapped)
            {
                return false;
            }

            var wrapStyle = this.GetWrapStyle(node, operationContext);

            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, false);
        }

        public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Scans the children linearly for the close parenthesis; an empty or None segment, or
            // one without that child, yields Node.None.
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
            {
                var children = operationContext.Ast.GetChildNodes(segmentNode);
                foreach (var child in children)
                {
                    if (operationContext.Ast.GetSyntaxTag(child) == CSSyntaxTags.ForStatement_CloseParenthesis)
                    {
                        return child;
                    }
                }
            }

            return Node.None;
        }

        /// <summary>
        /// Read in GetWrapElementIndentationSize, where it adds one column to aligned clauses.
        /// </summary>
        public bool SingleSpaceAfterUnWrap { get { return true; } }

        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Wrapped means the element is the first node on its line, as reported by the
            // modifications maintainer.
            var firstWrapElementOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);

            return firstWrapElementOnLine == wrapElement;
        }

        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            // Unwrapping uses the same combined style as wrapping, so preserved first-clause wraps
            // also influence unwrap decisions.
            var wrapStyle = this.GetWrapStyle(node, operationContext);

            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
        }

        public System.Collections.Generic.IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Results follow the child order of the AST, not the order of the tag tests.
            return operationContext.Ast.GetChildNodes(node).Where(childNode =>
                operationContext.Ast.GetSyntaxTag(childNode) == CSSyntaxTags.ForStatement_Condition
                || operationContext.Ast.GetSyntaxTag(childNode) == CSSyntaxTags.ForStatement_Initializer
                || operationContext.Ast.GetSyntaxTag(childNode) == CSSyntaxTags.ForStatement_Incrementors);
        }

        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            // The segment is the for statement itself, the parent of the clause; a clause without
            // a parent gets Node.None.
            var segmentNode = operationContext.Ast.GetParentNode(wrapElement);
            if (segmentNode == Node.None)
            {
                return Node.None;
            }

            var firstWrapElement = this.GetFirstWrapElement(segmentNode, operationContext);

            // if the current node is a first wrap element, we need to wrap it after the open parenthesis
            if (wrapElement == firstWrapElement)
            {
                // The first clause breaks after the open parenthesis; if that parenthesis is
                // missing, the code falls through to the other anchors.
                var openParenthesisNode = this.GetOpenParenthesisNode(segmentNode, operationContext);
                if (openParenthesisNode != Node.None)
                {
                    return openParenthesisNode;
                }
            }

            // If it is a wrap initiated by the user then we return the previous semicolon as the node for wrapping
            // If it is a statement fixup then we return the previous wrapElement as the node for wrapping
            if (getNodeForRealWrapOperation)
            {
                // A real wrap breaks after the semicolon that ends the previous clause; a fix-up
                // pass anchors to the previous clause node instead.
                var semicolonNode = this.GetPreviousSemicolonNode(wrapElement, operationContext);
                if (semicolonNode != Node.None)
                {
                    return semicolonNode;
                }
            }
            else
            {
                var previousWrapElement = WrappingProviderHelper<CSharpCodeStyleSettings>.GetPreviousWrapElement(this.GetWrapElements(segmentNode, operationContext), wrapElement, operationContext);
                if (previousWrapElement != Node.None)
                {
                    return previousWrapElement;
                }
            }

            // Fallback when no parenthesis, semicolon or previous clause is found.
            return segmentNode;
        }

        public Node GetSecondWrapElement(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var wrapElements = this.GetWrapElements(node, operationContext);
            // Count walks the whole query; a header with only one matching clause gives Node.None.
            if (wrapElements.Count() >= 2)
            {
                return wrapElements.ElementAt(1);
            }

            return Node.None;
        }

        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var wrapElements = this.GetWrapElements(segmentNode, operationContext);

            if (wrapElements.Any())
            {
                return wrapElements.First();
            }

            return Node.None;
        }

        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var firstUnwrapElement = this.GetFirstUnwrapElement(segmentNode, operationContext);
            if (wrapElement == firstUnwrapElement)
            {
                // Unwrapping the open parenthesis joins it to the sibling just before it rather
                // than using the helper's default anchor.
                var leftSisterNode = operationContext.Ast.GetLeftSisterNode(firstUnwrapElement);
                if (leftSisterNode != Node.None)
                {
                    return leftSisterNode;
                }
            }

            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetNodeForUnWrap(wrapElement, segmentNode, operationContext);
        }

        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var wrapStyle = this.GetWrapStyle(segmentNode, operationContext);
            var wrapElementCurrentIndentation = this.InferWrapElementIndentation(wrapElement, operationContext);
            var shouldPreserve = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement, this.GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);

            // Wrapping by embedded indentation, or keeping a preserved wrap under WrapAlways,
            // indents one step past the for statement.
            if (wrapStyle.HasFlag(WrapStyle.WrapExceedingEmbedded) || (shouldPreserve && wrapStyle.HasFlag(WrapStyle.WrapAlways)))
            {
                var baseIndentation = this.GetBaseIndentation(wrapElement, segmentNode, operationContext, indentationSize);

                // Offset, not column: with the statement at 8, an indentation size of 4 and the
                // clause now at 20, the result is 8 + 4 - 20 = -8.
                return baseIndentation + indentationSize - wrapElementCurrentIndentation;
            }

            if (wrapStyle.HasFlag(WrapStyle.AlignExceedingEmbedded))
            {
                int indentationColumn;
                // Alignment needs a node to line up with; without one the clause is left where it
                // is.
                var nodeForIndentation = this.GetNodeForIndentationAtColumn(segmentNode, operationContext, out indentationColumn);
                if (nodeForIndentation == Node.None)
                {
                    return 0;
                }

                var wrapElementIndentationLevel = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(nodeForIndentation, operationContext);

                // Offset from the clause's current indentation to the alignment node's, e.g. 12 -
                // 10 = 2.
                int wrapElementIndentationSize = wrapElementIndentationLevel - wrapElementCurrentIndentation;

                var firstWrapElement = this.GetFirstWrapElement(segmentNode, operationContext);
                // If the first clause itself starts a line, one more column is added, so the
                // example above gives 3.
                if (this.IsElementWrapped(firstWrapElement, operationContext))
                {
                    wrapElementIndentationSize += this.SingleSpaceAfterUnWrap ? 1 : 0;
                }

                return wrapElementIndentationSize;
            }

            // Other styles leave the clause's indentation unchanged.
            return 0;
        }

        private int GetBaseIndentation(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            // The base is the for statement's own inferred indentation, not the clause's.
            return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(segmentNode, operationContext);
        }

        private Node GetNodeForIndentationAtColumn(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, out int indentationColumn)
        {
            var wrapStyle = this.GetWrapStyle(segmentNode, operationContext);
            // The helper's choice of alignment node wins; the open parenthesis is only a fallback.
            var node = WrappingProviderHelper<CSharpCodeStyleSettings>.GetNodeForIndentationAtColumn(segmentNode, wrapStyle, operationContext, out indentationColumn, this);

            if (node != Node.None)
            {
                return node;
            }

            if (wrapStyle.HasFlag(WrapStyle.AlignAlways))
            {
                var openParenthesisNode = this.GetOpenParenthesisNode(segmentNode, operationContext);

                if (openParenthesisNode != Node.None)
                {
                    // Aligning to the parenthesis uses its end column, so aligned clauses start
                    // just after it.
                    indentationColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, openParenthesisNode);

                    return openParenthesisNode;
                }
            }

            // The out value is reset so callers never read a stale column when no node is found.
            indentationColumn = 0;

            return Node.None;
        }

        public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
        }

        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Keeping the first clause's wrap after the open parenthesis forces AlignAlways on top
            // of the user setting.
            var preserveElementAfterOpenParenthesisWrap = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveFirstElementInitialWrapState(segmentNode, operationContext, this);

            var wrapStyle = preserveElementAfterOpenParenthesisWrap ? WrapStyle.AlignAlways : WrapStyle.None;
            // Flags are combined, e.g. a WrapExceedingEmbedded setting with a preserved first
            // clause yields both flags.
            wrapStyle |= operationContext.Settings.WrappingSettings.WrapForStatementHeaderClause.Value;

            return wrapStyle;
        }

        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }

        private Node GetOpenParenthesisNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var firstChildNode = operationContext.Ast.GetFirstChildNode(segmentNode);

            // Walks right from the first child; Node.None when no open parenthesis exists.
            while (firstChildNode != Node.None && operationContext.Ast.GetSyntaxTag(firstChildNode) != CSSyntaxTags.ForStatement_OpenParenthesis)
            {
                firstChildNode = operationContext.Ast.GetRightSisterNode(firstChildNode);
            }

            return firstChildNode;
        }

        private Node GetPreviousSemicolonNode(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (wrapElement != Node.None)
            {
                // The left sibling is the previous clause, whose trailing semicolon is looked for.
                var leftSisterNode = operationContext.Ast.GetLeftSisterNode(wrapElement);
                if (leftSisterNode != Node.None)
                {
                    // The semicolon is looked for as the previous clause's last child, then one
                    // level deeper as that child's own last child; deeper nesting is not searched.
                    var parentNodeOfSisterNode = operationContext.Ast.GetLastChildNode(leftSisterNode);
                    if (parentNodeOfSisterNode != Node.None)
                    {
                        if (operationContext.Ast.GetSyntaxTag(parentNodeOfSisterNode) == CSSyntaxTags.ForStatement_Semicolon)
                        {
                            return parentNodeOfSisterNode;
                        }

                        parentNodeOfSisterNode = operationContext.Ast.GetLastChildNode(parentNodeOfSisterNode);
                        if (operationContext.Ast.GetSyntaxTag(parentNodeOfSisterNode) == CSSyntaxTags.ForStatement_Semicolon)
                        {
                            return parentNodeOfSisterNode;
                        }
                    }
                }
            }

            return Node.None;
        }
    }
}
