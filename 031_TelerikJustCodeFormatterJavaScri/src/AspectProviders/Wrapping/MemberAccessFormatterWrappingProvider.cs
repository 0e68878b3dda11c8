using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Wrapping
{
    /// <summary>
    /// Formatter wrapping provider for JavaScript member access
    /// </summary>
    internal class MemberAccessFormatterWrappingProvider : IWrappingProvider<JavaScriptCodeStyleSettings>
    {
        /// <summary>
        /// Determines whether a multiline wrap element should be indented.
        /// </summary>
        /// <param name="wrapElement">The wrap element.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns>Always true</returns>
        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return true;
        }

        /// <summary>
        /// Determines whether the code segment node needs wrapping
        /// </summary>
        /// <param name="segmentNode">The code segment node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <param name="indentationSize">Size of the indentation.</param>
        /// <returns>True if node needs wrapping; otherwise false</returns>
        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            IEnumerable<Node> wrapElements = this.GetWrapElements(segmentNode, operationContext);

            return wrapElements.Any(element => this.ShouldPreWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed) || this.ShouldWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed, false));
        }

        /// <summary>
        /// Gets the first node that will be unwrapped if the code segment can be unwrapped.
        /// </summary>
        /// <param name="segmentNode">The code segment node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns>The first node on first line to be unwrapped</returns>
        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return this.GetFirstWrapElement(segmentNode, operationContext);
        }

        /// <summary>
        /// Gets a value indicating whether single space should be inserted between wrap element and previous token if the initial are unwrapped.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if single space should be inserted; otherwise, <c>false</c>.
        /// </value>
        public bool SingleSpaceAfterUnWrap
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Should element be pre wrapped
        /// </summary>
        /// <param name="wrapElement">The wrap element.</param>
        /// <param name="node">The node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <param name="indentationSize">Size of the indentation.</param>
        /// <param name="getLineIndentation">The get line indentation.</param>
        /// <returns>True, if element should be pre wrapped; otherwise false</returns>
        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            return false;
        }

        /// <summary>
        /// Determines whether an element should be wrapped.
        /// </summary>
        /// <param name="wrapElement">The wrap element.</param>
        /// <param name="node">The code segment node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <param name="indentationSize">Size of the indentation.</param>
        /// <param name="getLineIndentation">The get line indentation.</param>
        /// <param name="wrapInitiallyWrappedElementsOnly">if set to <c>true</c> [wrap initially wrapped elements only].</param>
        /// <returns>
        /// True, if element should be wrapped; otherwise false
        /// </returns>
        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            if (this.IsElementWrapped(wrapElement, operationContext) || GetFirstWrapElement(node, operationContext) == wrapElement)
            {
                return false;
            }

            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ExceedsMaxLineWidth(node, wrapElement, operationContext, indentationSize, getLineIndentation, this);
        }

        /// <summary>
        /// Gets the last node that will be unwrapped if the code segment can be unwrapped.
        /// </summary>
        /// <param name="segmentNode">The code segment node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns>The last child node of the segment node</returns>
        public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
            {
                return operationContext.Ast.GetLastChildNode(segmentNode);
            }

            return Node.None;
        }

        /// <summary>
        /// Determines whether element is wrapped, i.e. is first on line
        /// </summary>
        /// <param name="wrapElement">The wrap element.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns>
        /// <c>true</c> if element is wrapped; otherwise, <c>false</c>.
        /// </returns>
        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            Node firstOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);

            return (firstOnLine == wrapElement);
        }

        /// <summary>
        /// Determines whether an already on a separate line element should be unwrapped
        /// </summary>
        /// <param name="wrapElement">The wrap element.</param>
        /// <param name="node">The code segment node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <param name="indentationSize">Size of the indentation.</param>
        /// <param name="getLineIndentation">The get line indentation.</param>
        /// <returns>
        /// True, if the element should be un-wrapped; otherwise false
        /// </returns>
        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            WrapStyle wrapStyle = this.GetWrapStyle(node, operationContext);

            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
        }

        /// <summary>
        /// Gets the wrap elements in the given code segment node
        /// </summary>
        /// <param name="node">The code segment node</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns>Enumeration of all possible wrap element</returns>
        public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (!this.IsTopMemberAccess(node, operationContext))
            {
                return Enumerable.Empty<Node>();
            }

            IEnumerable<Node> children = this.GetChildDotNode(node, operationContext);

            return children;
        }

        /// <summary>
        /// Gets the child dot node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns>The dot nodes of the member access chain</returns>
        private IEnumerable<Node> GetChildDotNode(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (node != Node.None)
            {
                int fullCallerTag = operationContext.Ast.GetSyntaxTag(node);

                foreach (Node childNode in operationContext.Ast.GetChildNodes(node))
                {
                    if (fullCallerTag == (int)EG.MemberAccess && operationContext.Ast.GetSyntaxTag(childNode) == (int)MmbExpr.DOT)
                    {
                        yield return childNode;
                    }
                    else
                    {
                        foreach (var element in this.GetChildDotNode(childNode, operationContext))
                        {
                            yield return element;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the node represents the top member accessor
        /// </summary>
        /// <param name="node">The code segment node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns>True if node represents top member accessor; otherwise false</returns>
        private bool IsTopMemberAccess(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var parentNode = operationContext.Ast.GetParentNode(node);

            if (parentNode != Node.None)
            {
                var parentTag = operationContext.Ast.GetSyntaxTag(parentNode);

                if (parentTag == (int)EG.MemberAccess)
                {
                    return false;
                }

                var parentParentNode = operationContext.Ast.GetParentNode(parentNode);

                if (parentParentNode != Node.None)
                {
                    var parentParentTag = operationContext.Ast.GetSyntaxTag(parentParentNode);

                    return parentParentTag != (int)EG.MemberAccess;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the node that represents the wrap element in the syntax tree
        /// </summary>
        /// <param name="wrapElement">The wrap element.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <param name="getNodeForRealWrapOperation">if set to <c>true</c> return node whose previous sister is switched with new line node.
        /// If set to <c>false</c> returns node whose previous sister is wrap node</param>
        /// <returns>
        /// Node that represents wrap element
        /// </returns>
        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            return operationContext.Ast.GetLeftSisterNode(wrapElement);
        }

        /// <summary>
        /// Gets the second code segment wrap element, if such exists
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns>
        /// Second code segment wrap element or none if such does not exist
        /// </returns>
        public Node GetSecondWrapElement(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var wrapElements = this.GetWrapElements(node, operationContext);

            if (wrapElements.Count() > 1)
            {
                return wrapElements.ElementAt(1);
            }

            return Node.None;
        }

        /// <summary>
        /// Gets the first code segment wrap element, if such exists
        /// </summary>
        /// <param name="segmentNode">The segment node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns>
        /// First code segment wrap element or none if such does not exist
        /// </returns>
        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var wrapElements = this.GetWrapElements(segmentNode, operationContext);

            if (wrapElements.Any())
            {
                return wrapElements.First();
            }

            return Node.None;
        }

        /// <summary>
        /// Gets the node used to infer if the element should be unwrapped
        /// </summary>
        /// <param name="wrapElement">The wrap element.</param>
        /// <param name="segmentNode">The segment node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns>
        /// The node to be used
        /// </returns>
        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var firstWrapElement = this.GetFirstWrapElement(segmentNode, operationContext);

            if (wrapElement == firstWrapElement)
            {
                return this.GetNodeForWrapElement(wrapElement, operationContext, true);
            }

            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetNodeForUnWrap(wrapElement, segmentNode, operationContext);
        }

        /// <summary>
        /// Gets the indentation size of the wrap element
        /// </summary>
        /// <param name="wrapElement">The wrap element.</param>
        /// <param name="segmentNode">The code segment node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <param name="indentationSize">Size of the indentation.</param>
        /// <returns>
        /// Indentation of wrap element
        /// </returns>
        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            WrapStyle wrapStyle = this.GetWrapStyle(segmentNode, operationContext);

            int actualIndentation = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);

            if (wrapStyle.HasFlag(WrapStyle.WrapAndIndent))
            {
                int baseIndentation = GetBaseIndentation(segmentNode, operationContext);

                return baseIndentation + indentationSize - actualIndentation;
            }
            else if (wrapStyle.HasFlag(WrapStyle.WrapAndAlign))
            {
                int indentationColumn;

                var nodeAtIndentationColumn = this.GetNodeForIndentationAtColumn(segmentNode, operationContext, out indentationColumn);

                if (nodeAtIndentationColumn == Node.None)
                {
                    return 0;
                }
                else
                {
                    int indentationOfColumn = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(nodeAtIndentationColumn, operationContext);
                    int change = indentationOfColumn - actualIndentation;

                    var firstWrapElement = this.GetFirstWrapElement(segmentNode, operationContext);
                    bool singleSpaceAfterUnWrap = this.IsElementWrapped(firstWrapElement, operationContext) && this.SingleSpaceAfterUnWrap;
                    if (singleSpaceAfterUnWrap)
                    {
                        change++;
                    }

                    return change;
                }
            }

            return 0;
        }

        private Node GetNodeForIndentationAtColumn(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, out int indentationColumn)
        {
            WrapStyle wrapStyle = this.GetWrapStyle(segmentNode, operationContext);
            Node nodeAtColumn = WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetNodeForIndentationAtColumn(segmentNode, wrapStyle, operationContext, out indentationColumn, this);

            if (nodeAtColumn != Node.None)
            {
                return nodeAtColumn;
            }

            indentationColumn = 0;

            return Node.None;
        }

        /// <summary>
        /// Infers the wrap element indentation.
        /// </summary>
        /// <param name="wrapElement">The wrap element.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns>
        /// The indentation
        /// </returns>
        public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
        }

        /// <summary>
        /// Gets the wrap style.
        /// </summary>
        /// <param name="segmentNode">The segment node.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns>
        /// Wrap style for formattable node
        /// </returns>
        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if ((bool)operationContext.Settings.Indentation.ChainedMethodsIndent)
            {
                return WrapStyle.WrapAndAlign | WrapStyle.NewLine;
            }

            return WrapStyle.WrapAndIndent | WrapStyle.NewLine;
        }

        private int GetBaseIndentation(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var parent = operationContext.Ast.GetParentNode(segmentNode);
            var parentFirstOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, parent);
            if (parentFirstOnLine != Node.None)
            {
                return WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(parentFirstOnLine, operationContext);
            }

            return 0;
        }

        /// <summary>
        /// Gets the maximum end column of the wrap element
        /// </summary>
        /// <param name="wrapElement">The wrap element.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns>Column</returns>
        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }
    }
}
