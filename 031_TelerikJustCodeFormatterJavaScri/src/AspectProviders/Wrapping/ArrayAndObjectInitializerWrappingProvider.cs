/*
 * Tells the shared JavaScript wrapping helpers how to wrap and unwrap the items inside a
 * bracketed, comma-separated node, such as an array or object initializer. The items are the
 * children that directly follow an opening parenthesis, an opening brace or a comma. The style is
 * fixed, so every wrap, prewrap and unwrap decision goes through WrappingProviderHelper, which
 * calls back into this provider for elements, anchor nodes and indentation. Indentation results
 * are deltas from an element's current inferred indentation, not absolute columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Wrapping
{
    internal class ArrayAndObjectInitializerWrappingProvider : IWrappingProvider<JavaScriptCodeStyleSettings>
    {
        #region IWrappingProvider<T> Members

        /// <summary>
        /// Always true, so a wrap element that spans several lines gets its continuation lines
        /// indented.
        /// </summary>
        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return true;
        }

        /// <summary>
        /// The segment needs wrapping if any element passes the prewrap or wrap test. Both tests
        /// measure lines with GetIndentationForLineFixed, and the wrap test passes false for
        /// wrapInitiallyWrappedElementsOnly.
        /// </summary>
        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var elements = this.GetWrapElements(segmentNode, operationContext);
            return elements.Any(element => this.ShouldPreWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed) ||
                                           this.ShouldWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed, false));
        }

        /// <summary>
        /// Unwrapping starts at the same element as wrapping, which is the one right after the
        /// opening token.
        /// </summary>
        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return this.GetFirstWrapElement(segmentNode, operationContext);
        }

        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            var wrapStyle = this.GetWrapStyle(node, operationContext);

            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, true);
        }

        /// <summary>
        /// An element that already starts its own line is never wrapped again, so the helper is not
        /// consulted for it.
        /// </summary>
        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            if (this.IsElementWrapped(wrapElement, operationContext))
            {
                return false;
            }

            var wrapStyle = this.GetWrapStyle(node, operationContext);

            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, false);
        }

        /// <summary>
        /// Returns the closing parenthesis or brace when it is the segment's last child, and
        /// Node.None for an empty segment or any other last child.
        /// </summary>
        public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
            {
                var lastNode = operationContext.Ast.GetLastChildNode(segmentNode);
                if (lastNode != Node.None)
                {
                    if (operationContext.Ast.GetSyntaxTag(lastNode) == JavaScriptSyntaxTags.Parenthesis_Close ||
                        operationContext.Ast.GetSyntaxTag(lastNode) == JavaScriptSyntaxTags.BraceSet_Close)
                    {
                        return lastNode;
                    }
                }
            }

            return Node.None;
        }

        /// <summary>
        /// True, so unwrapping leaves one space before the element, and the chop-down indentation
        /// below adds one column for it.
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
            var firstNode = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
            return firstNode == wrapElement;
        }

        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            var wrapStyle = this.GetWrapStyle(node, operationContext);

            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
        }

        /// <summary>
        /// Synthetic separator tokens are skipped, and each element is the right sister of a kept
        /// token. For children `{`, `a`, `,`, `b`, `}` the elements are `a` and `b`. The result is
        /// a lazy LINQ query, so each enumeration walks the children again.
        /// </summary>
        public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return operationContext.Ast
                .GetChildNodes(node)
                .Where(childNode => !operationContext.Ast.IsSyntheticNode(childNode) &&
                                    (operationContext.Ast.GetSyntaxTag(childNode) == JavaScriptSyntaxTags.Parenthesis_Open ||
                                    operationContext.Ast.GetSyntaxTag(childNode) == JavaScriptSyntaxTags.BraceSet_Open ||
                                    operationContext.Ast.GetSyntaxTag(childNode) == JavaScriptSyntaxTags.Comma))
                .Select(childNode => operationContext.Ast.GetRightSisterNode(childNode));
        }

        /// <summary>
        /// Picks the node a wrap or comparison is anchored to. For `{a, b}`, element `a` maps to
        /// `{`. For `b`, a real wrap returns the `,` before it, and otherwise the previous wrap
        /// element, `a`. The parent node is the fallback when none of these exist.
        /// </summary>
        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            var parentNode = operationContext.Ast.GetParentNode(wrapElement);
            if (parentNode == Node.None)
            {
                return Node.None;
            }

            // The first element is anchored to the opening token whatever
            // getNodeForRealWrapOperation says.
            var firstWrapElement = this.GetFirstWrapElement(parentNode, operationContext);
            if (wrapElement == firstWrapElement)
            {
                var openBraceNode = this.GetOpenBraceNode(parentNode, operationContext);
                if (openBraceNode != Node.None)
                {
                    return openBraceNode;
                }
            }

            if (getNodeForRealWrapOperation)
            {
                var commaNode = this.GetPreviousCommaNode(wrapElement, operationContext);
                if (commaNode != Node.None)
                {
                    return commaNode;
                }
            }
            else
            {
                var previousElement = WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetPreviousWrapElement(this.GetWrapElements(parentNode, operationContext), wrapElement, operationContext);
                if (previousElement != Node.None)
                {
                    return previousElement;
                }
            }

            return parentNode;
        }

        /// <summary>
        /// Returns Node.None when there are fewer than two elements. Count and ElementAt each
        /// enumerate the lazy query.
        /// </summary>
        public Node GetSecondWrapElement(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var elements = this.GetWrapElements(node, operationContext);
            if (elements.Count() >= 2)
            {
                return elements.ElementAt(1);
            }

            return Node.None;
        }

        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var elements = this.GetWrapElements(segmentNode, operationContext);
            if (elements.Any())
            {
                return elements.First();
            }

            return Node.None;
        }

        /// <summary>
        /// For any element other than the first, the shared helper picks the unwrap node.
        /// </summary>
        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var firstWrapElement = this.GetFirstWrapElement(segmentNode, operationContext);
            if (wrapElement == firstWrapElement)
            {
                //this is a special unwrap case - if we want to unwrap !only! the first element i.e. do not want to unwrap the whole segment
                //the provider must return the same value as if it was a wrapping operation
                return this.GetNodeForWrapElement(wrapElement, operationContext, true);
            }

            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetNodeForUnWrap(wrapElement, segmentNode, operationContext);
        }

        /// <summary>
        /// Returns how far to move the element from its inferred indentation, not an absolute
        /// column.
        /// </summary>
        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var wrapStyle = this.GetWrapStyle(segmentNode, operationContext);

            var elementIndentation = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);

            // Narrow branch: base indentation plus one indentation step, less the element's
            // current indentation. With a base of 4, a step of 4 and the element at 2, the result
            // is 6.
            if (wrapStyle.HasFlag(WrapStyle.ChopDownIfLongElseNarrow) || wrapStyle.HasFlag(WrapStyle.ChopDownIfLongElseNarrow))
            {
                var baseIndentation = this.GetBaseIndentation(wrapElement, segmentNode, operationContext, indentationSize);
                return baseIndentation + indentationSize - elementIndentation;
            }
            else if (wrapStyle.HasFlag(WrapStyle.ChopDownIfLongElseChop))
            {
                int indentationColumn;
                var indentationNode = this.GetNodeForIndentationAtColumn(segmentNode, operationContext, out indentationColumn);

                if (indentationNode == Node.None)
                {
                    return 0;
                }

                var nodeIndentation = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(indentationNode, operationContext);
                var difference = nodeIndentation - elementIndentation;

                var firstElement = this.GetFirstWrapElement(segmentNode, operationContext);

                // When the first element starts its own line, one column is added for the space
                // kept after unwrap. With the node at 10 and the element at 4, the result is 6, or
                // 7 when this applies.
                if (this.IsElementWrapped(firstElement, operationContext))
                {
                    difference += this.SingleSpaceAfterUnWrap ? 1 : 0;
                }

                return difference;
            }

            return 0;
        }

        /// <summary>
        /// The helper's alignment node comes first. Only with IndentAlways does the opening token
        /// become the fallback, with the column taken from its end. Otherwise the column is 0 and
        /// the result is Node.None.
        /// </summary>
        private Node GetNodeForIndentationAtColumn(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, out int indentationColumn)
        {
            var wrapStyle = this.GetWrapStyle(segmentNode, operationContext);

            var nextWrapElementNode = WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetNodeForIndentationAtColumn(segmentNode, wrapStyle, operationContext, out indentationColumn, this);
            if (nextWrapElementNode != Node.None)
            {
                return nextWrapElementNode;
            }
            else if (wrapStyle.HasFlag(WrapStyle.IndentAlways))
            {
                var openBraceNode = this.GetOpenBraceNode(segmentNode, operationContext);
                if (openBraceNode != Node.None)
                {
                    indentationColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, openBraceNode);
                    return openBraceNode;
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
        /// The settings are ignored, so every segment gets the same combination of WrapIfLong and
        /// ChopDownIfLongElseChop.
        /// </summary>
        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var wrapStyle = WrapStyle.WrapIfLong | WrapStyle.ChopDownIfLongElseChop;

            return wrapStyle;
        }

        #endregion

        /// <summary>
        /// Returns the comma directly left of the element, or Node.None when the left sister is
        /// missing or is not a comma. The first element therefore gets no comma.
        /// </summary>
        private Node GetPreviousCommaNode(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var leftSister = operationContext.Ast.GetLeftSisterNode(wrapElement);
            if (leftSister != Node.None && operationContext.Ast.GetSyntaxTag(leftSister) == JavaScriptSyntaxTags.Comma)
            {
                return leftSister;
            }

            return Node.None;
        }

        /// <summary>
        /// The opening token must be the segment's very first child. Any other first child yields
        /// Node.None.
        /// </summary>
        private Node GetOpenBraceNode(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var firstChild = operationContext.Ast.GetFirstChildNode(segmentNode);

            if (firstChild != Node.None)
            {
                if (operationContext.Ast.GetSyntaxTag(firstChild) == JavaScriptSyntaxTags.Parenthesis_Open ||
                    operationContext.Ast.GetSyntaxTag(firstChild) == JavaScriptSyntaxTags.BraceSet_Open)
                {
                    return firstChild;
                }
            }

            return Node.None;
        }

        /// <summary>
        /// The indentation base is the line holding the segment's parent: the inferred indentation
        /// of the first node on that line, or 0 when there is no parent or no such node.
        /// </summary>
        private int GetBaseIndentation(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var initializer = operationContext.Ast.GetParentNode(segmentNode);
            if (initializer != Node.None)
            {
                var firstNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, initializer);
                if (firstNodeOnLine != Node.None)
                {
                    return WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(firstNodeOnLine, operationContext);
                }
            }

            return 0;
        }

        /// <summary>
        /// An element's extent runs through its right sisters up to the next comma or closing
        /// token. If the sisters after the element are `:` and `1` and then a comma, the end column
        /// of `1` is returned. With no right sister, the element's own end column is returned.
        /// </summary>
        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var endColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, wrapElement);
            var nextNode = operationContext.Ast.GetRightSisterNode(wrapElement);
            if (nextNode != Node.None)
            {
                var tag = operationContext.Ast.GetSyntaxTag(nextNode);

                // The loop stops before the separator, so the comma or closing token is not part
                // of the extent.
                while (nextNode != Node.None
                    && tag != JavaScriptSyntaxTags.Comma
                    && tag != JavaScriptSyntaxTags.BraceSet_Close
                    && tag != JavaScriptSyntaxTags.Parenthesis_Close)
                {
                    endColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, nextNode);

                    nextNode = operationContext.Ast.GetRightSisterNode(nextNode);
                    tag = operationContext.Ast.GetSyntaxTag(nextNode);
                }
            }

            return endColumn;
        }
    }
}
