/*
 * Supplies the wrapping rules for a JavaScript foreach-style segment node to the formatter's
 * shared wrapping machinery. Most decisions are delegated to WrappingProviderHelper, with this
 * provider passed back into it as a callback. The wrap elements are the segment's children after
 * the first two, up to the first RCBRACET child, with PART_OF children left out. Anchors for
 * wrapping and unwrapping are the ROBRACET child at index 1, a PART_OF sister, or the previous
 * wrap element. The wrap style is fixed instead of read from settings, and indentation results are
 * deltas from each element's current inferred indentation.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.SyntaxTreeTypesAsNodeTags;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Wrapping
{
    /// <summary>
    /// Holds no fields, so one instance can serve any segment node; every method recomputes its
    /// answer from the AST and the operation context.
    /// </summary>
    internal class ForeachStatementFormatterWrappingProvider : IWrappingProvider<JavaScriptCodeStyleSettings>
    {
        /// <summary>
        /// Wrapped elements are indented when they span several lines, whatever the node or
        /// context.
        /// </summary>
        public bool ShouldIndentMultilineWrapElement(Node wrapElement,
            FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return true;
        }

        /// <summary>
        /// Reports a need for wrapping when any wrap element qualifies for either pre-wrap or
        /// normal wrap, both measured with the context's fixed line indentation. With no wrap
        /// elements, Any yields false.
        /// </summary>
        public bool DoesSegmentNodeNeedWrapping(Node segmentNode,
            FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            return this.GetWrapElements(segmentNode, operationContext).Any(
                element => this.ShouldPreWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed) || this.ShouldWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed, false));
        }

        /// <summary>
        /// Unwrapping starts from the same node wrapping starts from, or Node.None when there are
        /// no wrap elements.
        /// </summary>
        public Node GetFirstUnwrapElement(Node segmentNode,
            FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return this.GetFirstWrapElement(segmentNode, operationContext);
        }

        /// <summary>
        /// Differs from ShouldWrapElement only in passing true as the helper's final flag and in
        /// not skipping elements already first on their line.
        /// </summary>
        public bool ShouldPreWrapElement(Node wrapElement, Node node,
         FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, System.Func<int, int> getLineIndentation)
        {
            WrapStyle wrapStyle = GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, true);
        }

        public bool ShouldWrapElement(Node wrapElement, Node node,
         FormatOperationContext<JavaScriptCodeStyleSettings> operationContext,
         ushort indentationSize, System.Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            // An element already at the start of its line needs no further wrap, so the helper is
            // not consulted.
            if (IsElementWrapped(wrapElement, operationContext))
            {
                return false;
            }

            WrapStyle wrapStyle = GetWrapStyle(node, operationContext);


            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, false);
        }

        /// <summary>
        /// Returns the child just before the last child, and only when it is tagged RCBRACET;
        /// children ending in RCBRACET, Z give that RCBRACET node. An empty or None segment, or any
        /// other shape, gives Node.None.
        /// </summary>
        public Node GetLastElementToBeUnwrapped(Node segmentNode,
         FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
            {
                Node lastChildNode = operationContext.Ast.GetLastChildNode(segmentNode);
                if (lastChildNode != Node.None)
                {
                    // Steps back one sibling because the closing bracket is expected second to
                    // last, not last.
                    lastChildNode = operationContext.Ast.GetLeftSisterNode(lastChildNode);

                    if (operationContext.Ast.GetSyntaxTag(lastChildNode) == Tag.RCBRACET)
                    {
                        return lastChildNode;
                    }
                }
            }
            return Node.None;
        }

        /// <summary>
        /// Besides unwrapping with one space, this also adds one column in the alignment branch of
        /// GetWrapElementIndentationSize.
        /// </summary>
        public bool SingleSpaceAfterUnWrap
        {
            get { return true; }
        }

        /// <summary>
        /// An element counts as wrapped exactly when the modifications maintainer reports it as the
        /// first node on its line.
        /// </summary>
        public bool IsElementWrapped(Node wrapElement,
         FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var firstOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
            return firstOnLine == wrapElement;
        }

        public bool ShouldUnWrapElement(Node wrapElement, Node node,
         FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize,
            System.Func<int, int> getLineIndentation)
        {
            WrapStyle wrapStyle = GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle,
                                                        node, operationContext, this);
        }

        /// <summary>
        /// The child at index 1 is where GetOpenParenthesisNode looks for ROBRACET, and it is among
        /// the two children skipped. TakeWhile stops at the first RCBRACET, so nothing after it
        /// counts. For children A, ROBRACET, X, PART_OF, Y, RCBRACET, Z the elements are X and Y.
        /// The sequence is lazy, so each enumeration walks the children again.
        /// </summary>
        public IEnumerable<Node> GetWrapElements(Node node,
         FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return operationContext.Ast.GetChildNodes(node).Skip(2).TakeWhile(
                child => operationContext.Ast.GetSyntaxTag(child) != Tag.RCBRACET).Where(
                child => operationContext.Ast.GetSyntaxTag(child) != Tag.PART_OF);
        }

        /// <summary>
        /// Picks the node an element is wrapped after. That is the ROBRACET for the first element,
        /// else a PART_OF left sister for real wrap operations or the previous wrap element for
        /// other queries. The segment node is the fallback, and Node.None comes back only when the
        /// element has no parent.
        /// </summary>
        public Node GetNodeForWrapElement(Node wrapElement,
         FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            // The segment is found as the element's parent, so wrapElement must be a direct child
            // of the segment node.
            Node foreachNode = operationContext.Ast.GetParentNode(wrapElement);

            if (foreachNode == Node.None)
            {
                return Node.None;
            }

            Node firstWrapElement = GetFirstWrapElement(foreachNode, operationContext);
            if (wrapElement == firstWrapElement)
            {
                Node leftParenthesis = GetOpenParenthesisNode(foreachNode, operationContext);
                if (leftParenthesis != Node.None)
                {
                    return leftParenthesis;
                }
            }

            // With X, PART_OF, Y, a real wrap of Y anchors on the PART_OF node, while other
            // queries anchor on X.
            if (getNodeForRealWrapOperation)
            {
                Node inNode = GetInNode(wrapElement, operationContext);
                if (inNode != Node.None)
                {
                    return inNode;
                }
            }
            else
            {
                Node prevElement = WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetPreviousWrapElement(GetWrapElements(foreachNode, operationContext), wrapElement, operationContext);
                if (prevElement != Node.None)
                {
                    return prevElement;
                }
            }
            return foreachNode;
        }

        /// <summary>
        /// Counts and then indexes the lazy sequence, so the children are walked twice; fewer than
        /// two elements give Node.None.
        /// </summary>
        public Node GetSecondWrapElement(Node node,
         FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var wrapElements = GetWrapElements(node, operationContext);
            return wrapElements.Count() >= 2 ? wrapElements.ElementAt(1) : Node.None;
        }

        public Node GetFirstWrapElement(Node segmentNode,
         FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var wrapElements = GetWrapElements(segmentNode, operationContext);
            return wrapElements.Any() ? wrapElements.First() : Node.None;
        }

        /// <summary>
        /// The first element unwraps back to the ROBRACET through the real-wrap path of
        /// GetNodeForWrapElement; other elements use the helper's generic rule.
        /// </summary>
        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode,
         FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            Node firstWrapElement = GetFirstWrapElement(segmentNode, operationContext);
            if (wrapElement == firstWrapElement)
            {
                return GetNodeForWrapElement(wrapElement, operationContext, true);
            }

            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetNodeForUnWrap(wrapElement, segmentNode,
                                                                                        operationContext);
        }

        /// <summary>
        /// Returns columns to add to the element's current indentation, not an absolute column.
        /// IndentMask is tested first, so a style matching both masks takes the indent branch.
        /// </summary>
        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode,
         FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var wrapStyle = GetWrapStyle(segmentNode, operationContext);

            int currentIndentation = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);

            if (wrapStyle.HasFlag(WrapStyle.IndentMask))
            {
                int baseIndentation = GetBaseIndentation(wrapElement, segmentNode, operationContext, indentationSize);
                // A segment line starting at column 4, indentationSize 4 and a current indentation
                // of 10 give 4 + 4 - 10 = -2, a shift left.
                return baseIndentation + indentationSize - currentIndentation;
            }
            if (wrapStyle.HasFlag(WrapStyle.AlignWithBraketMask))
            {
                int indentationColumn;
                Node node = this.GetNodeForIndentationAtColumn(segmentNode, operationContext, out indentationColumn);
                if (node == Node.None)
                {
                    // Without an alignment anchor the element keeps its current indentation.
                    return 0;
                }

                int nodeIndentationSize = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(node, operationContext);

                int result = nodeIndentationSize - currentIndentation;

                Node firstWrapNode = GetFirstWrapElement(segmentNode, operationContext);
                // When the first element itself starts a line, the one-space unwrap gap is added;
                // an anchor at 8 and a current indentation of 5 give 3, or 4 with the extra space.
                if (IsElementWrapped(firstWrapNode, operationContext))
                {
                    result += this.SingleSpaceAfterUnWrap ? 1 : 0;
                }

                return result;
            }

            return 0;
        }

        /// <summary>
        /// Prefers the helper's anchor. Failing that, a style with AlignWithFirstElementMask
        /// anchors at the ROBRACET, with the column set to its end column; otherwise Node.None is
        /// returned.
        /// </summary>
        private Node GetNodeForIndentationAtColumn(Node segmentNode,
         FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, out int indentationColumn)
        {
            WrapStyle wrapStyle = GetWrapStyle(segmentNode, operationContext);
            var nodeForIndentationAtColumn = WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetNodeForIndentationAtColumn(segmentNode, wrapStyle, operationContext, out indentationColumn, this);
            if (nodeForIndentationAtColumn != Node.None)
            {
                return nodeForIndentationAtColumn;
            }

            if (wrapStyle.HasFlag(WrapStyle.AlignWithFirstElementMask))
            {
                Node leftParenNode = GetOpenParenthesisNode(segmentNode, operationContext);

                if (leftParenNode != Node.None)
                {
                    indentationColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, leftParenNode);
                    return leftParenNode;
                }
            }

            indentationColumn = 0; // if none of the above applies we default the column

            return Node.None;

        }

        public int InferWrapElementIndentation(Node wrapElement,
         FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
        }

        /// <summary>
        /// The style is constant: neither the segment node nor the code style settings change it,
        /// so every caller sees the same flags.
        /// </summary>
        public WrapStyle GetWrapStyle(Node segmentNode,
         FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return WrapStyle.IndentFromSegmentStart | WrapStyle.AlignWithBracket;
        }

        /// <summary>
        /// Returns the left sister only when it is tagged PART_OF; for the first element after
        /// ROBRACET this gives Node.None.
        /// </summary>
        private Node GetInNode(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            Node leftSister = operationContext.Ast.GetLeftSisterNode(wrapElement);
            if (leftSister != Node.None && operationContext.Ast.GetSyntaxTag(leftSister) == Tag.PART_OF)
            {
                return leftSister;
            }
            return Node.None;
        }

        /// <summary>
        /// Looks only at the child at index 1, the position GetWrapElements skips past; any other
        /// tag there gives Node.None.
        /// </summary>
        private Node GetOpenParenthesisNode(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            Node firstChild = operationContext.Ast.GetChildNode(segmentNode, 1);
            if (firstChild != Node.None && operationContext.Ast.GetSyntaxTag(firstChild) == Tag.ROBRACET)
            {
                return firstChild;
            }
            return Node.None;
        }

        /// <summary>
        /// The base is the inferred indentation of the first node on the segment's own line, so
        /// wrapped elements indent from where that line starts; it is 0 when no first node is
        /// found.
        /// </summary>
        private int GetBaseIndentation(Node wrapElement, Node segmentNode,
         FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            Node firstOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, segmentNode);
            return firstOnLine != Node.None ? WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(firstOnLine, operationContext) : 0;
        }

        /// <summary>
        /// Delegates entirely to the helper, with the context and element in the helper's argument
        /// order.
        /// </summary>
        public int GetMaxEndColumnOfWrapElement(Node wrapElement,
            FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }
    }
}
