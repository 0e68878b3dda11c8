/*
 * Decides how the elements inside a parenthesized, comma-separated JavaScript list are wrapped
 * onto their own lines and joined back together during formatting. The wrap elements are the
 * non-synthetic children of the segment node other than the parentheses and commas. Most decisions
 * go to WrappingProviderHelper, which gets this provider passed back so it can call the other
 * members here. GetWrapStyle returns one fixed combination of flags whatever the node or settings,
 * so the checks that read the style all see the same value. Indentation results are offsets from
 * an element's current indentation, not absolute columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.JavaScript.Tags;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Wrapping
{
    /// <summary>
    /// Wrapping provider for parameter-style lists, so segment nodes here are expected to begin
    /// with an open parenthesis and may end with a close parenthesis.
    /// </summary>
    internal class ParamentersWrappingProvider : IWrappingProvider<JavaScriptCodeStyleSettings>
    {
        /// <summary>
        /// Only the element itself and its direct children are tested for being blocks; a block
        /// nested deeper does not stop the extra indentation.
        /// </summary>
        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (operationContext.Ast.IsBlockNode(wrapElement))
            {
                return false;
            }

            if (operationContext.Ast.GetChildNodes(wrapElement).Any(child => operationContext.Ast.IsBlockNode(child)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Any stops at the first element that needs a pre-wrap or a width wrap, using the fixed
        /// line indentation lookup. The width check passes false as its last flag.
        /// </summary>
        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var listOfParms = GetWrapElements(segmentNode, operationContext);

            return listOfParms.Any(element => ShouldPreWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed) || ShouldWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed, false));
        }

        /// <summary>
        /// Unwrapping starts from the same element that wrapping starts from, so an empty list
        /// gives Node.None for both.
        /// </summary>
        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return this.GetFirstWrapElement(segmentNode, operationContext);
        }

        /// <summary>
        /// Passes true as the last helper argument to mark this as the pre-wrap check, as opposed
        /// to the width-driven check in ShouldWrapElement.
        /// </summary>
        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            var wrapStyle = this.GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, true);
        }

        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            // An element that already starts its line never needs another wrap, so repeated passes
            // do not break the same element again.
            if (this.IsElementWrapped(wrapElement, operationContext))
            {
                return false;
            }

            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ExceedsMaxLineWidth(node, wrapElement, operationContext, indentationSize, getLineIndentation, this);
        }

        /// <summary>
        /// The closing parenthesis is the last node pulled back onto the line. An empty segment, or
        /// one whose last child is not ")", gives Node.None.
        /// </summary>
        public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
            {
                Node node1 = operationContext.Ast.GetLastChildNode(segmentNode);
                if (node1 != Node.None && operationContext.Ast.GetSyntaxTag(node1) == JavaScriptSyntaxTags.PARENTHESISCLOSE)
                {
                    return node1;
                }
            }

            return Node.None;
        }

        /// <summary>
        /// Always true. GetWrapElementIndentationSize also reads it to add one column for the space
        /// left after an unwrap.
        /// </summary>
        public bool SingleSpaceAfterUnWrap
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// An element counts as wrapped when ModificationsMaintainer reports it as the first node
        /// on its line.
        /// </summary>
        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            Node node1 = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
            return node1 == wrapElement;
        }

        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            WrapStyle wrapStyle = this.GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
        }

        /// <summary>
        /// For children "(", a, ",", b, ")" this yields a and b. The query is lazy and re-reads the
        /// tree each time it is enumerated.
        /// </summary>
        public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return
                from childNode in operationContext.Ast.GetChildNodes(node)
                where !operationContext.Ast.IsSyntheticNode(childNode) && operationContext.Ast.GetSyntaxTag(childNode) != JavaScriptSyntaxTags.PARENTHESISOPEN && operationContext.Ast.GetSyntaxTag(childNode) != JavaScriptSyntaxTags.PARENTHESISCLOSE && operationContext.Ast.GetSyntaxTag(childNode) != JavaScriptSyntaxTags.COMMA
                select childNode;
        }

        /// <summary>
        /// Finds the node a wrap or indentation is measured from. The first element anchors to the
        /// open parenthesis. A real wrap anchors to the preceding comma, and otherwise the previous
        /// wrap element is used. The parent is the fallback. In "(a, b)" b gives "," when
        /// getNodeForRealWrapOperation is true and a when it is false.
        /// </summary>
        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            Node node1 = operationContext.Ast.GetParentNode(wrapElement);
            if (node1 == Node.None)
            {
                return Node.None;
            }

            // The first element is found among the parent's children, so this works without the
            // caller passing the segment node.
            Node node2 = GetFirstWrapElement(node1, operationContext);
            if (wrapElement == node2)
            {
                Node node3 = this.GetOpenParenthesisNode(node1, operationContext);
                if (node3 != Node.None)
                {
                    return node3;
                }
            }

            if (getNodeForRealWrapOperation)
            {
                Node previousCommaNode = this.GetPreviousCommaNode(wrapElement, operationContext);
                if (previousCommaNode != Node.None)
                {
                    return previousCommaNode;
                }
            }
            else
            {
                Node node4 = WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetPreviousWrapElement(this.GetWrapElements(node1, operationContext), wrapElement, operationContext);
                if (node4 != Node.None)
                {
                    return node4;
                }
            }

            return node1;
        }

        /// <summary>
        /// Enumerates the lazy query twice. It returns Node.None when there are fewer than two
        /// elements.
        /// </summary>
        public Node GetSecondWrapElement(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            IEnumerable<Node> nodes = this.GetWrapElements(node, operationContext);
            if (nodes.Count() >= 2)
            {
                return nodes.ElementAt(1);
            }

            return Node.None;
        }

        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            IEnumerable<Node> nodes = this.GetWrapElements(segmentNode, operationContext);
            if (nodes.Any())
            {
                return nodes.First();
            }

            return Node.None;
        }

        /// <summary>
        /// For the first element this goes through GetNodeForWrapElement with the real-wrap flag,
        /// which gives the "(" when present, or the parent otherwise. Later elements use the
        /// helper's general rule.
        /// </summary>
        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            Node node1 = this.GetFirstWrapElement(segmentNode, operationContext);
            if (wrapElement == node1)
            {
                Node nodeForWrapElement = this.GetNodeForWrapElement(wrapElement, operationContext, true);
                return nodeForWrapElement;
            }

            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetNodeForUnWrap(wrapElement, segmentNode, operationContext);
        }

        /// <summary>
        /// Returns how far to move the element: the target indentation minus its current one. The
        /// result can be negative when the element already sits further right.
        /// </summary>
        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            WrapStyle wrapStyle = this.GetWrapStyle(segmentNode, operationContext);

            int elementIndentation = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);

            if (wrapStyle.HasFlag(WrapStyle.IndentSize))
            {
                // With a base of 4, indentationSize 4 and the element currently at 2, the result
                // is 4 + 4 - 2 = 6.
                int baseIndentation = this.GetBaseIndentation(segmentNode, operationContext);
                return baseIndentation + indentationSize - elementIndentation;
            }

            if (wrapStyle.HasFlag(WrapStyle.IndentAtColumnAlignment))
            {
                int indentationColumn;
                Node indentationNode = this.GetNodeForIndentationAtColumn(segmentNode, operationContext, out indentationColumn);
                if (indentationNode == Node.None)
                {
                    return 0;
                }

                int indentation = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(indentationNode, operationContext);

                // The offset is the alignment node's indentation minus the element's. It is 0 if
                // they already match.
                int diff = indentation - elementIndentation;
                Node firstWrapElement = this.GetFirstWrapElement(segmentNode, operationContext);
                // When the first element is itself on its own line, one column is added for the
                // single space that SingleSpaceAfterUnWrap leaves.
                if (this.IsElementWrapped(firstWrapElement, operationContext))
                {
                    diff += this.SingleSpaceAfterUnWrap ? 1 : 0;
                }

                return diff;
            }
            return 0;
        }

        /// <summary>
        /// Asks the helper first. If the helper finds nothing and the style allows parenthesis
        /// alignment, it falls back to the open parenthesis and reports that parenthesis's end
        /// column. It returns Node.None with column 0 when neither applies.
        /// </summary>
        private Node GetNodeForIndentationAtColumn(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, out int indentationColumn)
        {
            WrapStyle wrapStyle = this.GetWrapStyle(segmentNode, operationContext);
            Node node1 = WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetNodeForIndentationAtColumn(segmentNode, wrapStyle, operationContext, out indentationColumn, this);
            if (node1 != Node.None)
            {
                return node1;
            }

            if (wrapStyle.HasFlag(WrapStyle.IndentAtColumnParenthesis))
            {
                Node node2 = this.GetOpenParenthesisNode(segmentNode, operationContext);
                if (node2 != Node.None)
                {
                    // The end column of "(" is the column just past it, where the first element
                    // would start.
                    indentationColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, node2);
                    return node2;
                }
            }

            indentationColumn = 0;
            return Node.None;
        }

        public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
        }

        /// <summary>
        /// The flags do not depend on segmentNode or on operationContext settings.
        /// </summary>
        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return WrapStyle.IndentAtColumnParenthesis | WrapStyle.Wrap | WrapStyle.IndentSize;
        }

        /// <summary>
        /// Only the immediate left sister is checked. An element not directly preceded by a comma,
        /// such as the first one, gives Node.None.
        /// </summary>
        private Node GetPreviousCommaNode(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            Node node1 = operationContext.Ast.GetLeftSisterNode(wrapElement);
            if (node1 != Node.None && operationContext.Ast.GetSyntaxTag(node1) == JavaScriptSyntaxTags.COMMA)
            {
                return node1;
            }

            return Node.None;
        }

        /// <summary>
        /// Only the segment's first child is checked, so a list that does not start with "(" gives
        /// Node.None.
        /// </summary>
        private Node GetOpenParenthesisNode(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            Node node1 = operationContext.Ast.GetFirstChildNode(segmentNode);
            if (node1 != Node.None && operationContext.Ast.GetSyntaxTag(node1) == JavaScriptSyntaxTags.PARENTHESISOPEN)
            {
                return node1;
            }

            return Node.None;
        }

        /// <summary>
        /// Base indentation is that of the first node on the line holding the segment's parent. It
        /// is 0 when there is no parent or no such node.
        /// </summary>
        private int GetBaseIndentation(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            Node node1 = operationContext.Ast.GetParentNode(segmentNode);
            if (node1 != Node.None)
            {
                Node node2 = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, node1);
                if (node2 != Node.None)
                {
                    return WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(node2, operationContext);
                }
            }

            return 0;
        }

        /// <summary>
        /// Delegates entirely to the helper, which the helper's width checks can reach through this
        /// provider.
        /// </summary>
        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }
    }
}
