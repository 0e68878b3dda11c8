/*
 * Decides how the elements of a C# array-argument list are split onto separate lines and joined
 * back, implementing IWrappingProvider for the formatter. For each segment, the wrap style comes
 * from the WrapArrayArgumentsClause setting. IndentToFirstElement and PreserveInitialWrapState are
 * added when the helper says the first element's original line break should be kept. Most
 * decisions go to WrappingProviderHelper. This provider supplies which children count as wrap
 * elements, which node each element follows (the opening bracket, a comma or the previous
 * element), and how far a wrapped element is shifted. No state is kept between calls: each answer
 * is recomputed from the AST and the modifications maintainer in the operation context.
 */
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using Telerik.JustCode.CodeStyleSettings.Common;
    using Telerik.JustCode.CodeStyleSettings.CSharp;
    using Telerik.JustCode.CommonLanguageModel.Core;
    using Telerik.JustCode.Formatter.Common;
    using Telerik.JustCode.Formatter.Common.Wrapping;
    using Telerik.JustCode.CodeStyleSettings.Common.OptionsLeaves;

    internal class ArrayArgumentsWrappingProvider : IWrappingProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Syntax tag values compared with Ast.GetSyntaxTag to find the bracket and comma tokens.
        /// These tokens are filtered out of the wrap elements and used as the nodes a wrap or
        /// unwrap attaches to.
        /// </summary>
        private const int OpenSquareBracketTag = 152;
        private const int CloseSquareBracketTag = 153;
        private const int CommaTag = 157;

        /// <summary>
        /// Returns true for every element, so a wrapped element spanning several lines is reported
        /// as one to indent as a whole.
        /// </summary>
        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return true;
        }

        /// <summary>
        /// Every segment is reported as needing wrapping. Whether a given element actually moves is
        /// decided per element by ShouldPreWrapElement and ShouldWrapElement.
        /// </summary>
        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            return true;
        }

        /// <summary>
        /// True, so an unwrapped element is reported as separated by one space.
        /// GetWrapElementIndentationSize also adds this one column when the first element is itself
        /// wrapped.
        /// </summary>
        public bool SingleSpaceAfterUnWrap
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// An element counts as wrapped when the maintainer reports it as the first node on its
        /// line, that is, a line break precedes it.
        /// </summary>
        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var firstNode = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
            return firstNode == wrapElement;
        }

        /// <summary>
        /// The preceding node is looked up with getNodeForRealWrapOperation false, so for later
        /// elements it is the previous element rather than the comma. If the helper says that
        /// original break must be preserved, the answer is true before the style is consulted.
        /// Otherwise the helper decides, with true as its final argument.
        /// </summary>
        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            var nodeForWrapElement = this.GetNodeForWrapElement(wrapElement, operationContext, false);
            var shouldPreserveInitialWrapState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement, nodeForWrapElement, operationContext);
            if (shouldPreserveInitialWrapState)
            {
                return true;
            }

            var wrapStyle = this.GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, true);
        }

        /// <summary>
        /// An element already starting its own line is not wrapped again. The rest go to the helper
        /// with the segment's style and false as its final argument, unlike the pre-wrap pass.
        /// </summary>
        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            if (this.IsElementWrapped(wrapElement, operationContext))
            {
                return false;
            }

            var wrapStyle = this.GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, false);
        }

        /// <summary>
        /// Unwrapping is decided entirely by the helper, using the same style that GetWrapStyle
        /// computes for wrapping.
        /// </summary>
        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            var wrapStyle = this.GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
        }

        /// <summary>
        /// Wrap elements are the direct children whose tag is none of the three tokens. For
        /// children "[", a, ",", b, "]" this yields a, then b. The LINQ query is deferred, so each
        /// enumeration walks the children again.
        /// </summary>
        public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Ast.GetChildNodes(node)
                .Where(childNode => operationContext.Ast.GetSyntaxTag(childNode) != CommaTag &&
                                    operationContext.Ast.GetSyntaxTag(childNode) != OpenSquareBracketTag &&
                                    operationContext.Ast.GetSyntaxTag(childNode) != CloseSquareBracketTag);
        }

        /// <summary>
        /// Finds the node a wrap element is placed after. In "[a, b]", a maps to "[" in both modes.
        /// With getNodeForRealWrapOperation true, b maps to the comma; with false, it maps to a.
        /// The parent segment is the fallback, and Node.None is returned when the element has no
        /// parent.
        /// </summary>
        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            var parentNode = operationContext.Ast.GetParentNode(wrapElement);
            if (parentNode == Node.None)
            {
                return Node.None;
            }

            var firstWrapElement = this.GetFirstWrapElement(parentNode, operationContext);
            if (wrapElement == firstWrapElement)
            {
                // Only applies when the segment's first child really is the opening bracket.
                // Otherwise the first element falls through to the comma or previous-element
                // lookup below.
                var openSquareBracketNode = this.GetOpenSquareBracketNode(parentNode, operationContext);
                if (openSquareBracketNode != Node.None)
                {
                    return openSquareBracketNode;
                }
            }

            if (getNodeForRealWrapOperation)
            {
                var previousCommaNode = this.GetPreviousCommaNode(wrapElement, operationContext);
                if (previousCommaNode != Node.None)
                {
                    return previousCommaNode;
                }
            }
            else
            {
                // The previous element is searched among the parent's filtered wrap elements, so
                // commas and brackets are never returned from this branch.
                var previousWrapElement = WrappingProviderHelper<CSharpCodeStyleSettings>.GetPreviousWrapElement(this.GetWrapElements(parentNode, operationContext), wrapElement, operationContext);
                if (previousWrapElement != Node.None)
                {
                    return previousWrapElement;
                }
            }

            return parentNode;
        }

        /// <summary>
        /// Count and ElementAt each re-enumerate the deferred query. Node.None is returned for
        /// lists with fewer than two elements.
        /// </summary>
        public Node GetSecondWrapElement(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var wrapElements = this.GetWrapElements(node, operationContext);

            if (wrapElements.Count() >= 2)
            {
                return wrapElements.ElementAt(1);
            }
            else
            {
                return Node.None;
            }
        }

        /// <summary>
        /// Node.None for a segment with no elements, such as "[]", whose only children are
        /// filtered-out brackets.
        /// </summary>
        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var wrapElements = this.GetWrapElements(segmentNode, operationContext);
            if (wrapElements.Any())
            {
                return wrapElements.First();
            }
            else
            {
                return Node.None;
            }
        }

        /// <summary>
        /// The first element unwraps back against its real-wrap node, normally the opening bracket.
        /// Every other element uses the helper's general rule.
        /// </summary>
        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var firstWrapElement = this.GetFirstWrapElement(segmentNode, operationContext);
            if (wrapElement == firstWrapElement)
            {
                return this.GetNodeForWrapElement(wrapElement, operationContext, true);
            }

            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetNodeForUnWrap(wrapElement, segmentNode, operationContext);
        }

        /// <summary>
        /// Returns a shift relative to the element's current inferred indentation, not an absolute
        /// column. Zero means the element stays where it is.
        /// </summary>
        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var wrapStyle = this.GetWrapStyle(segmentNode, operationContext);
            var wrapElementIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
            var nodeForWrapElement = this.GetNodeForWrapElement(wrapElement, operationContext, false);
            var shouldPreserveInitialWrapState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement, nodeForWrapElement, operationContext);
            // For WrapAlways, or a preserved break under PreserveInitialWrapState, the element
            // goes one level deeper than the line holding the segment's parent. Example: base 8,
            // indentationSize 4, element currently at 20 gives 8 + 4 - 20 = -8.
            if (wrapStyle.HasFlag(WrapStyle.WrapAlways) || (shouldPreserveInitialWrapState && wrapStyle.HasFlag(WrapStyle.PreserveInitialWrapState)))
            {
                var parentNodeIndentation = this.GetBaseIndentation(segmentNode, operationContext);
                return parentNodeIndentation + indentationSize - wrapElementIndentation;
            }
            // Aligns the element with the node chosen by GetNodeForIndentationAtColumn. Example:
            // that node is inferred at 10 and the element at 6, so the shift is 4, or 5 when the
            // first element starts its own line.
            if (wrapStyle.HasFlag(WrapStyle.IndentToFirstElement))
            {
                int firstWrapElementIndentation;
                var nodeForIndentation = this.GetNodeForIndentationAtColumn(segmentNode, operationContext, out firstWrapElementIndentation);
                if (nodeForIndentation == Node.None)
                {
                    // No alignment node was found, so the element is left unchanged.
                    return 0;
                }

                var firstWrapElementNodeIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(nodeForIndentation, operationContext);
                var indent = firstWrapElementNodeIndentation - wrapElementIndentation;
                var firstWrapElement = this.GetFirstWrapElement(segmentNode, operationContext);
                if (this.IsElementWrapped(firstWrapElement, operationContext))
                {
                    indent += this.SingleSpaceAfterUnWrap ? 1 : 0;
                }

                return indent;
            }
            return 0;
        }

        public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
        }

        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return this.GetFirstWrapElement(segmentNode, operationContext);
        }

        /// <summary>
        /// The closing bracket is the last node to unwrap, but only when it is the segment's final
        /// child. Otherwise Node.None is returned.
        /// </summary>
        public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
            {
                var lastChild = operationContext.Ast.GetLastChildNode(segmentNode);
                if (lastChild != Node.None && operationContext.Ast.GetSyntaxTag(lastChild) == CloseSquareBracketTag)
                {
                    return lastChild;
                }
            }

            return Node.None;
        }

        /// <summary>
        /// Indentation of the first node on the line containing the segment's parent, or 0 when the
        /// maintainer finds no such node.
        /// </summary>
        private int GetBaseIndentation(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var parentNode = operationContext.Ast.GetParentNode(segmentNode);
            var firstParentNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, parentNode);
            if (firstParentNodeOnLine != Node.None)
            {
                return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(firstParentNodeOnLine, operationContext);
            }

            return 0;
        }

        /// <summary>
        /// The helper's choice of alignment node wins. The opening bracket's end column is only a
        /// fallback. When neither applies, the out column is reset to 0 so callers never see a
        /// stale value.
        /// </summary>
        private Node GetNodeForIndentationAtColumn(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, out int indentationColumn)
        {
            var wrapStyle = this.GetWrapStyle(segmentNode, operationContext);
            var nodeForIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.GetNodeForIndentationAtColumn(segmentNode, wrapStyle, operationContext, out indentationColumn, this);
            if (nodeForIndentation != Node.None)
            {
                return nodeForIndentation;
            }

            // Enum.HasFlag on the combined value requires both bits. IndentToFirstElement alone
            // therefore does not reach the bracket fallback.
            if (wrapStyle.HasFlag(WrapStyle.IndentToFirstElement | WrapStyle.PreserveInitialWrapState))
            {
                var openSquareBracketNode = this.GetOpenSquareBracketNode(segmentNode, operationContext);
                if (openSquareBracketNode != Node.None)
                {
                    indentationColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, openSquareBracketNode);
                    return openSquareBracketNode;
                }
            }

            indentationColumn = 0;
            return Node.None;
        }

        /// <summary>
        /// The configured setting is OR'd onto the preserve flags, so the user's choice adds to
        /// them rather than replacing them. A missing segment gets WrapStyle.None.
        /// </summary>
        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None)
            {
                var shouldPreserveFirstElementInitialWrapState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveFirstElementInitialWrapState(segmentNode, operationContext, this);
                var wrapStyle = shouldPreserveFirstElementInitialWrapState ? WrapStyle.IndentToFirstElement | WrapStyle.PreserveInitialWrapState : WrapStyle.None;
                wrapStyle |= operationContext.Settings.WrappingSettings.WrapArrayArgumentsClause.Value;
                return wrapStyle;
            }

            return WrapStyle.None;
        }

        /// <summary>
        /// Only the immediate left sibling is checked. A wrap element not directly after a comma
        /// gets Node.None.
        /// </summary>
        private Node GetPreviousCommaNode(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var previousNode = operationContext.Ast.GetLeftSisterNode(wrapElement);
            if (previousNode != Node.None && operationContext.Ast.GetSyntaxTag(previousNode) == CommaTag)
            {
                return previousNode;
            }

            return Node.None;
        }

        /// <summary>
        /// Only the segment's first child is checked for the opening bracket tag.
        /// </summary>
        private Node GetOpenSquareBracketNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var firstChild = operationContext.Ast.GetFirstChildNode(segmentNode);
            if (firstChild != Node.None && operationContext.Ast.GetSyntaxTag(firstChild) == OpenSquareBracketTag)
            {
                return firstChild;
            }

            return Node.None;
        }

        /// <summary>
        /// Delegated unchanged to the helper, which measures the element's maximum end column.
        /// </summary>
        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }
    }
}
