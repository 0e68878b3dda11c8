using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping
{
    /// <summary>
    /// Wrapping provider for type parameters
    /// </summary>
    internal class TypeParametersWrappingProvider : IWrappingProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Returns true if multi-line wrapping should be indented 
        /// </summary>
        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return true;
        }

        /// <summary>
        /// Returns true if the specified segment node needs wrapping.  
        /// </summary>
        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            return true;
        }

        /// <summary>
        /// Returns the first element that should not be wrapped. 
        /// </summary>
        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return GetFirstWrapElement(segmentNode, operationContext);
        }

        /// <summary>
        /// Returns true wrap before even if the element is the first wrap element.
        /// </summary>
        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            var shouldPreserveState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(
                wrapElement,
                GetNodeForWrapElement(wrapElement, operationContext, false),
                operationContext);

            if (shouldPreserveState)
            {
                return true;
            }

            var wrapStyle = GetWrapStyle(node, operationContext);

            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, true);
        }

        /// <summary>
        /// Returns true if the element should be wrapped in the type parameters list.  
        /// </summary>
        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            if (IsElementWrapped(wrapElement, operationContext))
            {
                return false;
            }

            var wrapStyle = GetWrapStyle(node, operationContext);

            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, false);
        }

        /// <summary>
        /// Returns the last element that should be unwrapped in the type parameters list. 
        /// </summary>
        public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
            {
                var lastChild = operationContext.Ast.GetLastChildNode(segmentNode);

                if (lastChild != Node.None && operationContext.Ast.GetSyntaxTag(lastChild) == CSharpTags.CloseAngle)
                {
                    return lastChild;
                }
            }

            return Node.None;
        }

        /// <summary>
        /// Indicates whether there should be a singe space after unwrap operation
        /// </summary>
        public bool SingleSpaceAfterUnWrap
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the indentation that should apply the wrap element.
        /// </summary>
        public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
        }

        /// <summary>
        /// Returns true if the wrap element is wrapped.
        /// </summary>
        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var firstNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);

            return firstNodeOnLine == wrapElement;
        }

        /// <summary>
        /// Returns true if the element should be unwrapped.  
        /// </summary>
        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            var wrapStyle = GetWrapStyle(node, operationContext);

            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
        }

        /// <summary>
        /// Returns all wrap elements within the specified segment.  
        /// </summary>
        public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var result = operationContext.Ast.GetChildNodes(node).Where(childNode => operationContext.Ast.GetSyntaxTag(childNode) == CSharpTags.TypeParameter);

            return result;
        }

        /// <summary>
        /// Returns the node before wrap element for indentation - the opening angle bracket if it's the first element of the list, otherwise the comma or the previous element.
        /// </summary>
        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            Node typeParameters = operationContext.Ast.GetParentNode(wrapElement);
            Node firstWrapElement = GetFirstWrapElement(typeParameters, operationContext);

            if (wrapElement == firstWrapElement)
            {
                // return the opening angle bracket if the current wrap element is first in the list
                Node openParen = operationContext.Ast.GetFirstChildNode(typeParameters);

                if (openParen != Node.None && operationContext.Ast.GetSyntaxTag(openParen) == CSharpTags.OpenAngle)
                {
                    return openParen;
                }
            }

            if (getNodeForRealWrapOperation)
            {
                Node commaNode = GetPreviousCommaNode(wrapElement, operationContext);

                if (commaNode != Node.None)
                {
                    return commaNode;
                }
            }
            else
            {
                Node prevNode = WrappingProviderHelper<CSharpCodeStyleSettings>.GetPreviousWrapElement(GetWrapElements(typeParameters, operationContext), wrapElement, operationContext);

                if (prevNode != Node.None)
                {
                    return prevNode;
                }
            }

            return Node.None;
        }

        /// <summary>
        /// Returns the second wrap element.
        /// </summary>
        public Node GetSecondWrapElement(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var wrapElements = GetWrapElements(node, operationContext);

            if (wrapElements.Count() >= 2)
            {
                return wrapElements.ElementAt(1);
            }

            return Node.None;
        }

        /// <summary>
        /// Returns the first wrap element.
        /// </summary>
        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var wrapElements = GetWrapElements(segmentNode, operationContext);

            if (wrapElements.Count() >= 1)
            {
                return wrapElements.ElementAt(0);
            }

            return Node.None;
        }

        /// <summary>
        /// Returns the node for which indentation is calculated and to which unwrapped node's are compared. 
        /// </summary>
        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var firstElement = GetFirstWrapElement(segmentNode, operationContext);

            if (wrapElement == firstElement)
            {
                return GetNodeForWrapElement(wrapElement, operationContext, true);
            }
            else
            {
                return WrappingProviderHelper<CSharpCodeStyleSettings>.GetNodeForUnWrap(wrapElement, segmentNode, operationContext);
            }
        }

        /// <summary>
        /// Returns the new indentation of wrap element.  
        /// </summary>
        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var wrapStyle = GetWrapStyle(segmentNode, operationContext);

            int wrapElementIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);

            var shouldPreserveState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(
                wrapElement,
                GetNodeForWrapElement(wrapElement, operationContext, false),
                operationContext);

            if (wrapStyle.HasFlag(WrapStyle.Indent | WrapStyle.AlignBySpaces) || (shouldPreserveState && wrapStyle.HasFlag(WrapStyle.Wrap)))
            {
                var baseIndentation = this.GetBaseIndentation(wrapElement, segmentNode, operationContext, indentationSize);

                return baseIndentation + indentationSize - wrapElementIndentation;
            }

            if (wrapStyle.HasFlag(WrapStyle.AlignWithFirstArgument | WrapStyle.Indent))
            {
                int indentationColumn;
                var nodeForIndentation = GetNodeForIndentationAtColumn(segmentNode, operationContext, out indentationColumn);

                if (nodeForIndentation == Node.None)
                {
                    // GetNodeForIndentationAtColumn may not always return a valid node
                    return 0;
                }

                int elementIndentationColumn = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(nodeForIndentation, operationContext);

                int newIndentation = elementIndentationColumn - wrapElementIndentation;

                var firstWrapElement = GetFirstWrapElement(segmentNode, operationContext);

                if (IsElementWrapped(firstWrapElement, operationContext))
                {
                    newIndentation += this.SingleSpaceAfterUnWrap ? 1 : 0;
                }

                return newIndentation;
            }

            return 0;
        }

        #region Private Methods

        private int GetBaseIndentation(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var parentNode = operationContext.Ast.GetParentNode(segmentNode);

            if (parentNode != Node.None)
            {
                return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(parentNode, operationContext);
            }

            return 0;
        }

        /// <summary>
        /// Gets the wrap style for type parameter declaration or invocation 
        /// </summary>
        /// <param name="segmentNode">The type parameter node</param>
        /// <param name="operationContext">The current format operation context</param>
        /// <returns>The wrap style for the node</returns>
        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var parentNode = operationContext.Ast.GetParentNode(segmentNode);

            if (parentNode != Node.None)
            {
                bool shouldPreserveState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveFirstElementInitialWrapState(segmentNode, operationContext, this);

                WrapStyle initialBehaviorFlag = shouldPreserveState
                    ? WrapStyle.Preserve | WrapStyle.Indent
                    : WrapStyle.None;

                switch (operationContext.Ast.GetSyntaxTag(parentNode))
                {
                    case CSharpTags.ClassDeclaration:
                    case CSharpTags.InterfaceDeclaration:
                    case CSharpTags.StructDeclaration:
                    case CSharpTags.EnumDeclaration:
                        {
                            initialBehaviorFlag = initialBehaviorFlag | operationContext.Settings.WrappingSettings.WrapClassDeclarationTypeParametersClause.Value;
                            return initialBehaviorFlag;
                        }

                    case CSharpTags.MethodDeclaration:
                    case CSharpTags.GlobalMethodDeclaration:
                    case CSharpTags.DelegateDeclaration:
                    case CSharpTags.ProcedureDeclaration:
                    case CSharpTags.FunctionDeclaration:
                        {
                            initialBehaviorFlag = initialBehaviorFlag | operationContext.Settings.WrappingSettings.WrapMethodDeclarationTypeParametersClause.Value;

                            return initialBehaviorFlag;
                        }

                    default:
                        break;
                }
            }

            return WrapStyle.None;
        }

        /// <summary>
        /// Gets the comma node for current wrap element - sister node before wrap element
        /// </summary>
        /// <param name="wrapElement">The current wrap element</param>
        /// <param name="operationContext">The current operation context</param>
        /// <returns>The comma before the element, or Node.None</returns>
        private Node GetPreviousCommaNode(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var sisterNodeBeforeWrapElement = operationContext.Ast.GetLeftSisterNode(wrapElement);

            if (operationContext.Ast.GetSyntaxTag(sisterNodeBeforeWrapElement) == CSharpTags.Comma)
            {
                return sisterNodeBeforeWrapElement;
            }

            return Node.None;
        }

        /// <summary>
        /// Evaluates indentation column for the nested wrap cases 
        /// </summary>
        /// <param name="segmentNode">The current segment node</param>
        /// <param name="operationContext">The current operation context</param>
        /// <param name="indentationColumn">The evaluated indentation column</param>
        private Node GetNodeForIndentationAtColumn(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, out int indentationColumn)
        {
            var wrapStyle = GetWrapStyle(segmentNode, operationContext);

            var nodeForIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.GetNodeForIndentationAtColumn(segmentNode, wrapStyle, operationContext, out indentationColumn, this);

            if (nodeForIndentation != Node.None)
            {
                return nodeForIndentation;
            }
            else
            {
                if (wrapStyle.HasFlag(WrapStyle.Preserve | WrapStyle.Indent))
                {
                    // Try to return the first child of the type parameters list
                    var firstSiblingNode = operationContext.Ast.GetFirstChildNode(segmentNode);

                    if (firstSiblingNode != Node.None)
                    {
                        indentationColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, firstSiblingNode);

                        return firstSiblingNode;
                    }
                }

                indentationColumn = 0;
                return Node.None;
            }
        }

        /// <summary>
        /// Gets the max end column for type parameter
        /// </summary>
        /// <param name="wrapElement">The current wrap element</param>
        /// <param name="operationContext">The current operation context</param>
        /// <returns>The end column of the type parameter</returns>
        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }
        #endregion
    }
}
