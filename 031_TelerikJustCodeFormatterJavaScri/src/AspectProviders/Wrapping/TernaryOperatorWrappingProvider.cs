/*
 * Decides where a JavaScript conditional expression may be broken across lines and how far the
 * moved parts are indented, answering the shared wrapping machinery through IWrappingProvider. The
 * wrap elements come from fixed child positions of the segment node, and the wrap, pre-wrap and
 * unwrap decisions pass a fixed wrap style to WrappingProviderHelper. An element counts as wrapped
 * when it is the first node on its line, and ShouldWrapElement uses that to skip elements already
 * broken. Indentation changes are returned as deltas from an element's inferred current
 * indentation, measured against the line of the node that precedes the segment.
 */
using System;
using System.Linq;

using System.Collections.Generic;

using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.JavaScript;

using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Wrapping
{
    internal class TernaryOperatorWrappingProvider : IWrappingProvider<JavaScriptCodeStyleSettings>
    {
        /// <summary>
        /// Always true, whatever the element or context, so a wrap element spanning several lines
        /// is always indented.
        /// </summary>
        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return true;
        }

        /// <summary>
        /// Fixed at true for every conditional expression; the code style settings are not
        /// consulted.
        /// </summary>
        public bool SingleSpaceAfterUnWrap
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// An element is wrapped when its start location equals that of the first node on its line,
        /// meaning it begins the line; an element with other code before it on the same line is not
        /// wrapped.
        /// </summary>
        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            Node firstOnLineElementNode = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
            return operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, firstOnLineElementNode) == operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, wrapElement);
        }

        /// <summary>
        /// Unlike ShouldWrapElement, there is no early return for an element that already begins
        /// its line, and the helper receives true as its last argument where ShouldWrapElement
        /// passes false.
        /// </summary>
        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            WrapStyle wrapStyle = this.GetWrapStyle(node, operationContext);

            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, true);
        }

        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            // An element that already begins its line needs no further break, so the answer is
            // false before the wrap style is even looked up.
            if (this.IsElementWrapped(wrapElement, operationContext))
            {
                return false;
            }

            WrapStyle wrapStyle = this.GetWrapStyle(node, operationContext);

            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, false);
        }

        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            WrapStyle wrapStyle = this.GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
        }

        /// <summary>
        /// Yields three nodes lazily, in this order: the segment's first child, then children 0 and
        /// 2 of its second child. Each enumeration reads the tree again, and GetSecondWrapElement
        /// enumerates the sequence twice.
        /// </summary>
        public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            yield return operationContext.Ast.GetFirstChildNode(node);

            // The second child is taken as the node holding the operator parts; its child at index
            // 1 is never yielded.
            Node conditionalOperatorNode = operationContext.Ast.GetChildNode(node, 1);

            yield return operationContext.Ast.GetChildNode(conditionalOperatorNode, 0);
            yield return operationContext.Ast.GetChildNode(conditionalOperatorNode, 2);
        }

        /// <summary>
        /// The node for a wrap is the one before the element, found by GetPreviousNode: its left
        /// sibling, or an ancestor's left sibling.
        /// </summary>
        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            return this.GetPreviousNode(wrapElement, operationContext);
        }

        /// <summary>
        /// Returns child 0 of the segment's second child, the middle of the three wrap elements.
        /// </summary>
        public Node GetSecondWrapElement(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            IEnumerable<Node> ret = this.GetWrapElements(node, operationContext);

            if (ret.Count() >= 2)
            {
                return ret.ElementAt(1);
            }

            return Node.None;
        }

        /// <summary>
        /// Returns the segment's first child, the first yielded element; GetFirstUnwrapElement and
        /// the KeepFirstWrapOnNewLine branch below build on it.
        /// </summary>
        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            IEnumerable<Node> ret = this.GetWrapElements(segmentNode, operationContext);

            if (ret.Any())
            {
                return ret.First();
            }

            return Node.None;
        }

        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return this.GetPreviousNode(wrapElement, operationContext);
        }

        /// <summary>
        /// The result is a change to apply to the element's current indentation, not an absolute
        /// column.
        /// </summary>
        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            WrapStyle wrapStyle = this.GetWrapStyle(segmentNode, operationContext);

            int originalElementIndentation = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);

            if (wrapStyle.HasFlag(WrapStyle.BraceShiftIndent))
            {
                int baseIndentationSize = this.GetBaseIndentation(segmentNode, operationContext);
                // Example: a base of 4 from the preceding line, an indentationSize of 4 and an
                // element now at indentation 2 give 4 + 4 - 2 = 6, moving the element to
                // indentation 8, one level deeper than that line.
                int indentationSizeChange = baseIndentationSize + indentationSize - originalElementIndentation;

                return indentationSizeChange;
            }
            else if (wrapStyle.HasFlag(WrapStyle.KeepFirstWrapOnNewLine))
            {
                int diffSizeToPreviousElement = 0;

                Node previousElementNode = Node.None;

                Node elementToKeepPlacementOfNode = this.GetFirstWrapElement(segmentNode, operationContext);
                bool isElementToKeepPlacementOfWrapped = false;

                // The first wrap element keeps its own placement and later ones are aligned to it;
                // when KeepPreWrapWrapOnSameLineAsFirst is set and the first element already
                // begins its line, the reference falls back to the node before the segment.
                if (wrapElement != elementToKeepPlacementOfNode)
                {
                    if (!wrapStyle.HasFlag(WrapStyle.KeepPreWrapWrapOnSameLineAsFirst) || !this.IsElementWrapped(elementToKeepPlacementOfNode, operationContext))
                    {
                        previousElementNode = elementToKeepPlacementOfNode;
                    }
                }

                if (previousElementNode == Node.None)
                {
                    previousElementNode = this.GetPreviousNode(segmentNode, operationContext);
                    // On the fallback, the preceding node's column width is added, so the element
                    // lines up after that node rather than at its start: indentation 4, width 10
                    // and an element at 2 give 4 - 2 + 10 = 12.
                    diffSizeToPreviousElement = this.GetNodeSize(previousElementNode, operationContext);
                }

                // When neither the segment nor any ancestor has a left sibling, there is no
                // reference node and the indentation is left unchanged.
                if (previousElementNode == Node.None)
                {
                    return 0;
                }

                int previousElementIndentation = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(previousElementNode, operationContext);
                int indentationDiff = previousElementIndentation - originalElementIndentation + diffSizeToPreviousElement;

                return indentationDiff;
            }

            return 0;
        }

        /// <summary>
        /// Column span of a node, end column minus start column; for a node on one line that is its
        /// width, so start 8 and end 13 give 5.
        /// </summary>
        private int GetNodeSize(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            int beginColumn = operationContext.ModificationsMaintainer.GetStartColumn(operationContext.Ast, node);
            int endColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, node);

            return endColumn - beginColumn;
        }

        /// <summary>
        /// Reports the element's current indentation as WrappingProviderHelper infers it, with no
        /// adjustment.
        /// </summary>
        public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            int indentation = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
            return indentation;
        }

        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return this.GetFirstWrapElement(segmentNode, operationContext);
        }

        /// <summary>
        /// The last yielded element, child 2 of the segment's second child, ends the unwrap range.
        /// </summary>
        public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            IEnumerable<Node> ret = this.GetWrapElements(segmentNode, operationContext);

            if (ret.Any())
            {
                return ret.Last();
            }

            return Node.None;
        }

        /// <summary>
        /// Fixed for every segment and independent of the settings in the context; it always
        /// includes BraceShiftIndent and NoWrapIfAlreadyWrapped.
        /// </summary>
        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return WrapStyle.Wrap | WrapStyle.BraceShiftIndent | WrapStyle.NoWrapIfAlreadyWrapped;
        }

        /// <summary>
        /// True as soon as any wrap element passes either the pre-wrap or the regular wrap check;
        /// Any stops at the first match. Both checks read line indentation through
        /// IndentationsMaintainer.GetIndentationForLineFixed.
        /// </summary>
        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            IEnumerable<Node> wrapElements = this.GetWrapElements(segmentNode, operationContext);

            return wrapElements.Any(element => this.ShouldPreWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed) ||
                                               this.ShouldWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed, false));
        }

        /// <summary>
        /// Finds the node just before the given one: its left sibling, or else the left sibling of
        /// the closest ancestor that has one. For a first child whose parent has a left sibling,
        /// the result is that parent's left sibling; with none up to the root, Node.None.
        /// </summary>
        private Node GetPreviousNode(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (node == Node.None)
            {
                return Node.None;
            }

            Node leftSibling = operationContext.Ast.GetLeftSisterNode(node);

            if (leftSibling == Node.None)
            {
                Node parentNode = operationContext.Ast.GetParentNode(node);

                while (parentNode != Node.None && leftSibling == Node.None)
                {
                    leftSibling = operationContext.Ast.GetLeftSisterNode(parentNode);

                    if (leftSibling == Node.None)
                    {
                        parentNode = operationContext.Ast.GetParentNode(parentNode);
                    }
                }
            }

            return leftSibling;
        }

        /// <summary>
        /// Indentation of the line that holds the node preceding the segment, reached via
        /// GetPreviousNode and the first node on that line; 0 when the segment is Node.None.
        /// </summary>
        private int GetBaseIndentation(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (segmentNode == Node.None)
            {
                return 0;
            }

            Node previousNode = this.GetPreviousNode(segmentNode, operationContext);
            Node firstNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, previousNode);
            int baseIndentationSize = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(firstNodeOnLine, operationContext);

            return baseIndentationSize;
        }

        /// <summary>
        /// When the element is a lone ? or : token, the end column is taken from the node after it,
        /// so the operand following the operator is what gets measured.
        /// </summary>
        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            string contentOfNode = operationContext.ModificationsMaintainer.GetContent(operationContext.Ast, wrapElement);

            if (contentOfNode == "?" || contentOfNode == ":")
            {
                wrapElement = operationContext.Ast.GetNextNode(wrapElement);
            }

            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }
    }
}
