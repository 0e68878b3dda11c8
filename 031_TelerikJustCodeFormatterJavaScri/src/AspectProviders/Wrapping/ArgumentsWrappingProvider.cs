/*
 * Decides how the arguments inside a parenthesized JavaScript segment are wrapped onto new lines
 * or joined back, for a formatter that calls these methods through the IWrappingProvider contract.
 * The wrap elements are the segment's children minus synthetic nodes, parentheses and commas, and
 * most methods derive their answer from that list. Most wrap and unwrap decisions and node lookups
 * are handed to WrappingProviderHelper, which receives this provider back so it can call into it.
 * Line and column positions are read through the context's ModificationsMaintainer rather than the
 * raw tree. One fixed wrap style is used for every segment, and its flags choose which indentation
 * path the indentation methods take.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Wrapping
{
    internal class ArgumentsWrappingProvider : IWrappingProvider<JavaScriptCodeStyleSettings>
    {
        /// <summary>
        /// Returns false when the element is itself a block or has a block among its direct
        /// children, so such an argument is not given extra indentation when it spans several
        /// lines. Only direct children are checked, so a block nested deeper still leaves the
        /// element indented.
        /// </summary>
        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (operationContext.Ast.IsBlockNode(wrapElement))
                return false;
            if (operationContext.Ast.GetChildNodes(wrapElement).Any(child => operationContext.Ast.IsBlockNode(child)))
                return false;
            return true;
        }

        /// <summary>
        /// The segment needs wrapping as soon as one wrap element passes either the pre-wrap check
        /// or the line-width check; Any stops at the first such element. Both checks measure lines
        /// with GetIndentationForLineFixed, and the regular check gets
        /// wrapInitiallyWrappedElementsOnly as false.
        /// </summary>
        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            IEnumerable<Node> wrapElements = GetWrapElements(segmentNode, operationContext);

            return wrapElements.Any(
                element =>
                this.ShouldPreWrapElement(
                    element,
                    segmentNode,
                    operationContext,
                    indentationSize,
                    operationContext.IndentationsMaintainer.GetIndentationForLineFixed) ||
                this.ShouldWrapElement(
                    element,
                    segmentNode,
                    operationContext,
                    indentationSize,
                    operationContext.IndentationsMaintainer.GetIndentationForLineFixed,
                    false));
        }

        /// <summary>
        /// Unwrapping starts from the first argument, so a segment with no arguments yields
        /// Node.None.
        /// </summary>
        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return GetFirstWrapElement(segmentNode, operationContext);
        }

        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            WrapStyle wrapStyle = GetWrapStyle(node, operationContext);
            // The final true marks this as the pre-wrap variant of the helper's check, which is
            // driven by the segment's wrap style.
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, true);
        }

        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            // An element that already starts its line is never wrapped again, whatever the line
            // width.
            if (this.IsElementWrapped(wrapElement, operationContext))
                return false;
            // Otherwise it wraps only when the helper reports that the line exceeds the maximum
            // width; wrapInitiallyWrappedElementsOnly is not consulted here.
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ExceedsMaxLineWidth(node, wrapElement, operationContext, indentationSize, getLineIndentation, this);
        }

        public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // The unwrap run ends at the closing parenthesis, but only when it is the segment's
            // last child; a childless segment or one ending in anything else yields Node.None.
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
            {
                Node node = operationContext.Ast.GetLastChildNode(segmentNode);
                if (node != Node.None && operationContext.Ast.GetSyntaxTag(node) == SyntaxTag.CloseParenthesis)
                    return node;
            }

            return Node.None;
        }

        /// <summary>
        /// Gets a value indicating whether, after unwrap operation, a single space is needed between the first wrap element and the node before it.
        /// </summary>
        /// <value><c>true</c> if [bool single space after un wrap]; otherwise, <c>false</c>.</value>
        public bool SingleSpaceAfterUnWrap
        {
            get
            {
                // Unwrapping joins the first argument to the node before it with one space, and
                // GetWrapElementIndentationSize also counts this space as one extra column.
                return true;
            }
        }

        /// <summary>
        /// Determines whether the specified node is wrapped.
        /// </summary>
        /// <param name="wrapElement">The wrap element.</param>
        /// <param name="operationContext">The operation context.</param>
        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // An element counts as wrapped when it is the first node on its line; in "f(a,\n  b)"
            // the element b is wrapped and a is not.
            Node firstNode = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
            return firstNode == wrapElement;
        }

        /// <summary>
        /// Determines whether [should un wrap element].
        /// </summary>
        /// <param name="wrapElement">The wrap element.</param>
        /// <param name="node">The node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <param name="indentationSize">Size of the indentation.</param>
        /// <param name="getLineIndentation">The get line indentation.</param>
        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            WrapStyle wrapStyle = GetWrapStyle(node, operationContext);
            // The helper decides from the wrap style, and this provider is passed so it can query
            // IsElementWrapped and the other members.
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
        }

        /// <summary>
        /// Gets the wrap elements.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="operationContext">The operation context.</param>
        public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // For "(a, b)" the children are open parenthesis, a, comma, b and close parenthesis,
            // and only a and b remain. The result is a lazy query that walks the children again on
            // each enumeration.
            return operationContext.Ast.GetChildNodes(node).Where(childNode => !operationContext.Ast.IsSyntheticNode(childNode) &&
                                                                  operationContext.Ast.GetSyntaxTag(childNode) != SyntaxTag.OpenParenthesis &&
                                                                  operationContext.Ast.GetSyntaxTag(childNode) != SyntaxTag.CloseParenthesis &&
                                                                  !(operationContext.Ast.GetSyntaxTag(childNode) == SyntaxTag.Comma));
        }

        /// <summary>
        /// Gets a node that decides indentation for the wrap element.
        /// </summary>
        /// <param name="wrapElement">The wrap element.</param>
        /// <param name="operationContext">The operation context.</param>
        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            // The segment is the element's parent, so an element with no parent has no anchor
            // node.
            Node segment = operationContext.Ast.GetParentNode(wrapElement);
            if (segment == Node.None)
                return Node.None;

            Node firstWrapElement = this.GetFirstWrapElement(segment, operationContext);
            // The first argument is aligned after the open parenthesis when the segment starts
            // with one.
            if (wrapElement == firstWrapElement)
            {
                Node openParenthesis = this.GetOpenParenthesisNode(segment, operationContext);
                if (openParenthesis != Node.None)
                    return openParenthesis;
            }

            // For a real wrap the comma before the element is the anchor; otherwise the previous
            // argument is used. If neither is found, the segment itself is returned.
            if (getNodeForRealWrapOperation)
            {
                Node comma = this.GetPreviousCommaNode(wrapElement, operationContext);
                if (comma != Node.None)
                    return comma;
            }
            else
            {
                Node previousWrapElement = WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetPreviousWrapElement(this.GetWrapElements(segment, operationContext), wrapElement, operationContext);
                if (previousWrapElement != Node.None)
                    return previousWrapElement;
            }

            return segment;
        }

        /// <summary>
        /// Gets the second wrap element.
        /// </summary>
        /// <param name="node">The segment node.</param>
        /// <param name="operationContext">The operation context.</param>
        public Node GetSecondWrapElement(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            IEnumerable<Node> wrapElements = this.GetWrapElements(node, operationContext);
            // Count walks the whole query and ElementAt walks it again; for "(a, b, c)" this
            // returns b, and fewer than two arguments yields Node.None.
            if (wrapElements.Count() >= 2)
                return wrapElements.ElementAt(1);

            return Node.None;
        }

        /// <summary>
        /// Gets the first wrap element.
        /// </summary>
        /// <param name="segmentNode">The segment node.</param>
        /// <param name="operationContext">The operation context.</param>
        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            IEnumerable<Node> wrapElements = this.GetWrapElements(segmentNode, operationContext);
            if (wrapElements.Any())
                return wrapElements.First();

            return Node.None;
        }

        /// <summary>
        /// Gets a node that decides indentation for the un-wrapped wrap element.
        /// </summary>
        /// <param name="wrapElement">The wrap element.</param>
        /// <param name="segmentNode">The segment node.</param>
        /// <param name="operationContext">The operation context.</param>
        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // Despite the variable name, this is the segment's first argument, not the first
            // element on a line; for it the real-wrap anchor from GetNodeForWrapElement is reused.
            Node firstWrapElementOnLine = this.GetFirstWrapElement(segmentNode, operationContext);
            if (wrapElement == firstWrapElementOnLine)
            {
                return this.GetNodeForWrapElement(wrapElement, operationContext, true);
            }

            // Every other argument uses the helper's general unwrap anchor.
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetNodeForUnWrap(wrapElement, segmentNode, operationContext);
        }

        /// <summary>
        /// Gets the size of the wrap element indentation.
        /// </summary>
        /// <param name="wrapElement">The wrap element.</param>
        /// <param name="segmentNode">The segment node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <param name="indentationSize">Size of the indentation.</param>
        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            WrapStyle wrapStyle = this.GetWrapStyle(segmentNode, operationContext);
            // The returned values are deltas: the target column minus the element's current
            // inferred indentation.
            int indentationOfWrapElement = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);

            // Indented style: the element goes one indentation step past the base indentation.
            // With base 4, indentationSize 4 and the element now at 2, the result is 4 + 4 - 2 =
            // 6.
            if (wrapStyle.HasFlag(WrapStyle.NewLineIndentTaskAfterNode))
            {
                 // wrap on new indented line
                int baseIndent = this.GetBaseIndentation(wrapElement, segmentNode, operationContext, indentationSize);
                return baseIndent + indentationSize - indentationOfWrapElement;
            }

            // Aligned style: the element moves to the indentation of the anchor node. With the
            // anchor at 10 and the element at 4 the shift is 6, and it becomes 7 when the first
            // argument is itself wrapped, because of the single space counted after unwrap.
            if (wrapStyle.HasFlag(WrapStyle.NewLineAlignOnTokenAfterNode))
            {
                 // wrap and align with new line on first parameter column                
                int indentationColumn;
                Node indentationNode = this.GetNodeForIndentationAtColumn(segmentNode, operationContext, out indentationColumn);
                // With no anchor node there is nothing to align to, so no shift is applied.
                if (indentationNode == Node.None)
                    return 0;
                int indentOfFirstWrapElement = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(indentationNode, operationContext);
                int indent = indentOfFirstWrapElement - indentationOfWrapElement;
                Node firstWrapElement = this.GetFirstWrapElement(segmentNode, operationContext);
                if (this.IsElementWrapped(firstWrapElement, operationContext))
                {
                    indent += this.SingleSpaceAfterUnWrap ? 1 : 0;
                }

                return indent;
            }

            // When neither flag is set, the indentation is left unchanged.
            return 0;
        }

        private Node GetNodeForIndentationAtColumn(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, out int indentationColumn)
        {
            WrapStyle wrapStyle = this.GetWrapStyle(segmentNode, operationContext);
            // The helper is tried first, and it sets the column itself when it finds a node.
            Node node = WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetNodeForIndentationAtColumn(segmentNode, wrapStyle, operationContext, out indentationColumn, this);
            if (node != Node.None)
                return node;

            // Fallback: when the style asks for alignment after the open parenthesis, the column
            // is where that parenthesis ends. If this also fails, the column is 0 and Node.None is
            // returned.
            if (wrapStyle.HasFlag(WrapStyle.NewLineAlignOnTokenAfterOpenParenthesis))
            {
                Node openParenthesis = this.GetOpenParenthesisNode(segmentNode, operationContext);
                if (openParenthesis != Node.None)
                {
                    indentationColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, openParenthesis);
                    return openParenthesis;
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
        /// Gets the wrap style.
        /// </summary>
        /// <param name="segmentNode">The segment node.</param>
        /// <param name="operationContext">The operation context.</param>
        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // The same style, cast from a fixed number, is returned for every segment, and both
            // arguments are ignored. The flag checks in the indentation methods depend on which
            // flags that value carries.
            return (WrapStyle)38;
        }

        private Node GetPreviousCommaNode(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // Only the immediate left sibling is checked, so a comment or other node between the
            // comma and the element yields Node.None.
            Node leftNeighbor = operationContext.Ast.GetLeftSisterNode(wrapElement);
            if (leftNeighbor != Node.None &&
                operationContext.Ast.GetSyntaxTag(leftNeighbor) == SyntaxTag.Comma)
            {
                return leftNeighbor;
            }

            return Node.None;
        }

        private Node GetOpenParenthesisNode(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // The open parenthesis is found only when it is the segment's first child.
            Node firstChild = operationContext.Ast.GetFirstChildNode(segmentNode);
            if (firstChild != Node.None && operationContext.Ast.GetSyntaxTag(firstChild) == SyntaxTag.OpenParenthesis)
            {
                return firstChild;
            }

            return Node.None;
        }

        /// <summary>
        /// Gets the base indentation. 
        /// </summary>
        /// <param name="wrapElement">The wrap element.</param>
        /// <param name="segmentNode">The segment node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <param name="indentationSize">Size of the indentation.</param>
        private int GetBaseIndentation(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            // Base indentation comes from the node just before the segment. The last child of that
            // node is taken, then the first node on that child's line, and that node's inferred
            // indentation is returned. If any step finds nothing, the result is 0, so the indented
            // style falls back to indentationSize minus the element's current indentation.
            Node node = operationContext.Ast.GetLeftSisterNode(segmentNode);
            if (node != Node.None)
            {
                Node child = operationContext.Ast.GetLastChildNode(node);
                if (child != Node.None)
                {
                    Node childFirstNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, child);
                    if (childFirstNodeOnLine != Node.None)
                    {
                        return WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(childFirstNodeOnLine, operationContext);
                    }
                }
            }

            return 0;
        }

        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // Delegates to the helper; note that this helper takes the context first and the
            // element second.
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }
    }
}
