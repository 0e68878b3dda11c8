using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Core.Analysis.Ast;
using Telerik.JustCode.CommonLanguageModel.Core.Analysis.Ast.Queries;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.CSharp.CSharpSettingsExtensions;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping
{
    internal class OperatorAssignmentWrappingProvider : IWrappingProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Should we indent multiline wrap wrap element.
        /// </summary>
        /// <param name="wrapElement">The unwrap Node.</param>
        /// <param name="operationContext">The format operation and settings.</param>
        /// <returns>True, if we must indent multiline wrap element. False otherwise.</returns>
        public bool ShouldIndentMultilineWrapElement(Node wrapElement,
                            FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return true;
        }

        /// <summary>
        /// Checks whether <paramref name="segmentNode"/> needs wrapping (for example the argument list padding will be included in the length of the <paramref name="segmentNode"/>).
        /// </summary>
        /// <param name="segmentNode"> The segment node (Position list, array element access,etc.). </param>
        /// <param name="operationContext">The operation context.</param>
        /// <param name="indentationSize"> Amount of allowed indent. </param>
        /// <returns> True, if the <paramref name="segmentNode"/> needs wrapping, false otherwise.</returns>
        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            return true;
        }

        /// <summary>
        /// Should we put single space (as unwrap operation) after <paramref name="wrapElement"/>.
        /// </summary>
        /// <param name="wrapElement">The unwrap Node.</param>
        /// <param name="operationContext">The format operation and settings.</param>
        /// <returns>A value indicating whether a single space after unwrap operation should be inserted.</returns>
        public bool SingleSpaceAfterUnWrap
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether <paramref name="wrapElement"/> is currently wrapped.
        /// </summary>
        /// <param name="wrapElement">An element that the type of it may be wrapped at any time.</param>
        /// <param name="operationContext">The format operation and settings.</param>
        /// <returns>True, if <paramref name="wrapElement"/> is wrapped, false otherwise.</returns>
        /// <remarks>
        /// Consider using <see cref="ModificationMaintainer"/> here.
        /// </remarks>
        public bool IsElementWrapped(Node wrapElement, 
                            FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node firstNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
            return operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, firstNodeOnLine)
                    == operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, wrapElement);
        }

        /// <summary>
        /// Gets a value indicating whether <paramref name="wrapElement"/> should be wrapped.
        /// </summary>
        /// <param name="wrapElement">An element for which we should check whether or not it should be wrapped.</param>
        /// <param name="node">The node based on which we should get ProviderSetting options.</param>
        /// <param name="operationContext">The format operation and settings.</param>
        /// <param name="indentationSize">The indentation size with which the element will be pre-wrapped.</param>
        /// <param name="getLineIndentation">
        /// A function which gets the indentation at a specific line.
        /// It is used to calculate the indentation with which the <paramref name="wrapElement"/> will be pre-wrapped.
        /// </param>
        /// <returns>A value indicating whether the <paramref name="wrapElement"/> should be wrapped.</returns>
        /// <remarks>
        /// Consider using <see cref="NodeInfo"/> here.
        /// Consider using <see cref="ModificationMaintainer"/> here.
        /// </remarks>
        public bool ShouldPreWrapElement(Node wrapElement,
                    Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            if (!this.ShouldWrapElementBeFormattedByAssignmentFormatter(wrapElement, operationContext))
            {
                return false;
            }

            bool shouldPreserveInitialWrapState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(
                                                                        wrapElement,
                                                                        this.GetNodeForWrapElement(wrapElement, operationContext, false),
                                                                        operationContext);

            if (shouldPreserveInitialWrapState)
            {
                return true;
            }
            
            WrapStyle wrapStyle = this.GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(
                                        wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, preWrap: true);
        }

        /// <summary>
        /// Gets a value indicating whether <paramref name="wrapElement"/> should be wrapped.
        /// </summary>
        /// <param name="wrapElement">An element for which we should check whether or not it should be wrapped.</param>
        /// <param name="node">The node based on which we should get ProviderSetting options.</param>
        /// <param name="operationContext">The format operation and settings.</param>
        /// <param name="indentationSize">The indentation size with which the element will be pre-wrapped.</param>
        /// <param name="getLineIndentation">
        /// A function which gets the indentation at a specific line.
        /// It is used to calculate the indentation with which the <paramref name="wrapElement"/> will be pre-wrapped.
        /// </param>
        /// <param name="wrapInitiallyWrappedElementsOnly">
        ///     It indicates whether the format operation would wrap only currently wrapped elements (it will not wrap any element
        ///     that is currently not wrapped). When this is true, all wrap elements that are currently not
        ///     wrapped will be ignored. This is similar to "do not wrap but preserve initial wrap state" option.
        /// </param>
        /// <returns>A value indicating whether the <paramref name="wrapElement"/> should be wrapped.</returns>
        /// <remarks>
        /// Consider using <see cref="NodeInfo"/> here.
        /// Consider using <see cref="ModificationMaintainer"/> here.
        /// </remarks>
        public bool ShouldWrapElement(Node wrapElement,
                    Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            if (!this.ShouldWrapElementBeFormattedByAssignmentFormatter(wrapElement, operationContext))
            {
                return false;
            }

            bool isElementWrapped = this.IsElementWrapped(wrapElement, operationContext);
            if (isElementWrapped)
            {
                return false;
            }

            WrapStyle wrapStyle = this.GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(
                                        wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, preWrap: false);
        }

        /// <summary>
        /// Gets a value indicating whether <paramref name="wrapElement"/> should be unwrapped.
        ///  This logic is applied only to not initially wrapped elements or for "wrap if long" style.
        /// </summary>
        /// <param name="wrapElement">An element for which we ought to know whether or not it should be unwrapped.</param>
        /// <param name="node">The node based on which we should get ProviderSetting options.</param>
        /// <param name="operationContext">The format operation and settings.</param>
        /// <param name="indentationSize">The indentation size with which the element will be pre-wrapped.</param>
        /// <param name="getLineIndentation">
        /// A function which gets the indentation at a specific line.
        /// It is used to calculate the indentation with which the <paramref name="wrapElement"/> will be pre-wrapped.
        /// </param>
        /// <returns>A value indicating whether the <paramref name="wrapElement"/> should be unwrapped.</returns>
        /// <remarks>
        /// Consider using <see cref="NodeInfo" /> and <see cref="WrappingProviderHelper{CSharpCodeStyleSettings}.ShouldUnWrapElement"/>.
        /// </remarks>
        public bool ShouldUnWrapElement(Node wrapElement, 
                    Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            if (!this.ShouldWrapElementBeFormattedByAssignmentFormatter(wrapElement, operationContext))
            {
                return false;
            }

            WrapStyle wrapStyle = this.GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
        }
        
        /// <summary>
        /// Gets the wrap elements for <paramref name="node"/>.
        /// </summary>
        /// <param name="node">The node for which we'd like to get the wrap elements.</param>
        /// <param name="operationContext">The format operation and settings.</param>
        /// <returns>All nodes that are considered as wrap elements.</returns>
        /// <remarks>
        /// Consider using <see cref="LanguageHelper"/> and <see cref="AstHelper"/> here.
        /// </remarks>
        public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var wrapElements = operationContext.Ast.GetChildNodes(node).Where(childNode => this.IsWrapElement(childNode, node, operationContext));
    
             // Ternary expressions should not behave like every array or property expression in an assignment expression is a wrap element.
            foreach (Node wrapElement in wrapElements)
            {
                if (operationContext.Ast.GetSyntaxTag(wrapElement) == (int)AssignmentExpressionChildTag.Infix)
                {
                    if (this.GetCurrentAssignmentOperatorNode(wrapElement, operationContext) == Node.None)
                    {
                        yield return wrapElement;
                        continue;
                    }

                    foreach (Node item in this.GetWrapElements(wrapElement, operationContext))
                    {
                        yield return item;
                    }
                }
                else
                {
                    yield return wrapElement;
                }
            }
        }

        /// <summary>
        /// Gets the node based on which the wraping decisions are made for <paramref name="wrapElement"/>. For example if "call statement wrap" is enabled
        /// and <paramref name="wrapElement"/> is part of call statement then the call statement is returned.
        /// </summary>
        /// <param name="wrapElement">An element for which we like to get the node based on which all wrapping decisions are made.</param>
        /// <param name="operationContext">The format operation and settings.</param>
        /// <param name="getNodeForRealWrapOperation">
        /// It's used when we want to find a segment node for the real wrappping operation, not
        /// the pre-wrap one.
        /// In most of the cases this method should return actually the same node, but there are
        /// some cases (like infix expression) when no segment node is found for the real wrap operation (in the case of infix expression).
        /// </param>
        /// <returns>A node that dictates the settings which we should use for <paramref name="wrapElement"/>.</returns>
        /// <remarks>
        /// Consider using <see cref="LanguageHelper"/> and <see cref="AstHelper"/> here.
        /// Consider using <see cref="WrappingProviderHelper{CSharpCodeStyleSettings}.GetFirstNodeOnLineMatchingPredicate"/>.
        /// </remarks>
        public Node GetNodeForWrapElement(Node wrapElement, 
                            FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            return this.GetPreviousAssignmentNode(wrapElement, operationContext);
        }

        /// <summary>
        /// Gets the second node of <paramref name="node"/> that is wrap element.
        /// </summary>
        /// <param name="node">The node for which we'd like to get the second wrap element.</param>
        /// <param name="operationContext">The format operation and settings.</param>
        /// <returns>The second wrapping element or Node.None if there is no such wrapping element in <paramref name="node"/>.</returns>
        public Node GetSecondWrapElement(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            IEnumerable<Node> wrapElements = this.GetWrapElements(node, operationContext);
            if (wrapElements.Count() >= 2)
            {
                return wrapElements.ElementAt(1);
            }
            return Node.None;
        }

        /// <summary>
        /// Gets the first node of <paramref name="segmentNode"/> that is wrap element.
        /// </summary>
        /// <param name="segmentNode">The node for which we'd like to get the first wrap element.</param>
        /// <param name="operationContext">The format operation and settings.</param>
        /// <returns>The first wrapping element or Node.None if there is no wrapping element in <paramref name="segmentNode"/>.</returns>
        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            IEnumerable<Node> wrapElements = this.GetWrapElements(segmentNode, operationContext);
            if (wrapElements.Any())
            {
                return wrapElements.First();
            }
            return Node.None;
        }

        /// <summary>
        /// Gets the node which as we unwrap <paramref name="wrapElement"/> we want to go
        /// to see if it is on one line or not with wrapElement.
        /// </summary>
        /// <param name="wrapElement">The element ought to be unwrapped.</param>
        /// <param name="segmentNode">The node based on which all wrapping decissions are made.</param>
        /// <param name="operationContext">The format operation and settings.</param>
        /// <returns>The node with which we want to check when unwrapping the <paramref name="wrapElement"/>.</returns>
        /// <remarks>
        /// Consider using <see cref="LanguageHelper"/> and <see cref="AstHelper"/> here.
        /// Consider using <see cref="WrappingProviderHelper{CSharpCodeStyleSettings}.GetFirstNodeOnLineMatchingPredicate"/>.
        /// </remarks>
        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return this.GetPreviousNode(wrapElement, operationContext);
        }

        /// <summary>
        /// Gets the indentation (amount of extra spaces) for <paramref name="wrapElement"/>.
        /// </summary>
        /// <param name="wrapElement">The wrap element for which we'd like to know the indentation size.</param>
        /// <param name="segmentNode">The node (for example argument list, etc.) that has the <paramref name="wrapElement"/> as a child.</param>
        /// <param name="operationContext">The format operation and settings.</param>
        /// <param name="indentationSize">The indentation size with which the element will be pre-wrapped.</param>
        /// <returns>The amount of extra spaces (indentation) with which the <paramref name="wrapElement"/> should be wrapped.</returns>
        /// <remarks>
        /// Consider using <see cref="LanguageHelper"/> and <see cref="AstHelper"/> here.
        /// Consider using <see cref="WrappingProviderHelper{CSharpCodeStyleSettings}.GetNodeLocation"/> and <see cref="WrappingProviderHelper{CSharpCodeStyleSettings}.GetNodeSize"/>.
        /// </remarks>
        public int GetWrapElementIndentationSize(Node wrapElement,
                                    Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            if (!this.ShouldWrapElementBeFormattedByAssignmentFormatter(wrapElement, operationContext))
            {
                return 0;
            }

            WrapStyle wrapStyle = this.GetWrapStyle(segmentNode, operationContext);
            int newElementIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);

            bool preserveInitialWrapState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(
                                                                                                            wrapElement,
                                                                                                            this.GetNodeForWrapElement(wrapElement, operationContext, false),
                                                                                                            operationContext);
            if (wrapStyle.HasFlag(WrapStyle.AlwaysWrap) || (preserveInitialWrapState && wrapStyle.HasFlag(WrapStyle.WrapIfLong)))
            {
                // In the case of "always wrap segment" we want to always have at least one indent 
                // in the indent formatter. Here we could always put indentation > 0, and when all wrap elements for
                // that segment are unwrapped (by unwrapping first and last element) we would assume
                // that all elements are unwrapped, so we wont get into the spirit of the current
                // wrapping provider. Because of that we put the base indentation, and try to fit the args
                // on one line, and if the args could not fit in such case we get the correct settings
                // from the argument list wrapping provider (the most specific one).
                int nodeIndentation = this.GetBaseIndentation(segmentNode, operationContext);
                return nodeIndentation + indentationSize - newElementIndentation;
            }

            if (wrapStyle.HasFlag(WrapStyle.WrapAfterOpening))
            {
                // In the case of "wrap segment after opening" we want to wrap only the first wrap element
                // where all other wrap elements should be wrapped based on "Double Indent" style in the
                // arg list formatter.
                int indentationDifference = 0;
                Node specialIndentNode = Node.None;
                Node firstWrapElement = this.GetFirstWrapElement(segmentNode, operationContext);
                if (wrapElement != firstWrapElement)
                {
                    bool skipFolding = wrapStyle.HasFlag(WrapStyle.SkipWrapOnFold) && this.IsElementWrapped(firstWrapElement, operationContext);

                    if (!skipFolding)
                    {
                        // When we are wrapping non-first wrap element (let's call them argument nodes) we
                        // want them to be aligned to the (infix expr) anonymous method body, so we put
                        // manually the special indent node on the indentationformatter to which the argument
                        // nodes will be aligned. This is somewhat not correct beacause from the point of
                        // view of indent formatter in this case (assignment expr) no indent nodes exist,
                        // because of that the wrapping of the other elements will be done using
                        // double indentation than the first wrap element.
                        specialIndentNode = firstWrapElement;
                    }
                }

                if (specialIndentNode == Node.None)
                {
                    specialIndentNode = this.GetCurrentAssignmentOperatorNode(segmentNode, operationContext);
                    indentationDifference = this.GetNodeSize(specialIndentNode, operationContext);
                }

                if (specialIndentNode == Node.None)
                {
                    return 0;
                }

                int location = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(specialIndentNode, operationContext);
                return location - newElementIndentation + indentationDifference;
            }

            return 0;
        }

        /// <summary>
        /// Gets the indentation (amount of extra spaces) for <paramref name="wrapElement"/>.
        /// </summary>
        /// <param name="wrapElement">The wrap element for which we'd like to know the indentation size.</param>
        /// <param name="operationContext">The format operation and settings.</param>
        /// <returns>The amount of extra spaces (indentation) with which the <paramref name="wrapElement"/> should be wrapped.</returns>
        public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
        }

        /// <summary>
        /// Gets the first wrap element in <paramref name="segmentNode"/> to be unwrapped.
        /// </summary>
        /// <param name="segmentNode">The segment node (Position list, array element access,etc.). </param>
        /// <param name="operationContext">The format operation and settings.</param>
        /// <returns>A wrap element to be unwrapped first.</returns>
        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return this.GetCurrentAssignmentOperatorNode(segmentNode, operationContext);
        }

   /// <summary>
        /// Gets the last wrap element in <paramref name="segmentNode"/> to be unwrapped.
        /// </summary>
        /// <param name="segmentNode">The segment node (Position list, array element access,etc.). </param>
        /// <param name="operationContext">The format operation and settings.</param>
        /// <returns>A wrap element to be unwrapped last.</returns>
        public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            IEnumerable<Node> wrapElements = this.GetWrapElements(segmentNode, operationContext);
            if (wrapElements.Any())
            {
                return wrapElements.Last();
            }
            return Node.None;
        }

        /// <summary>
        /// Gets the wraping style that should be used by the wrapping provider.
        /// </summary>
        /// <param name="segmentNode">The segment node (Position list, array element access,etc.). </param>
        /// <param name="operationContext">The format operation and settings.</param>
        /// <returns>The wrap style.</returns>
        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            bool preserveFirstElementOnInitialLine = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveFirstElementInitialWrapState(segmentNode, operationContext, this); 
            var wrapStyle = preserveFirstElementOnInitialLine ? WrapStyle.SkipWrapOnFold : WrapStyle.None;
            
            wrapStyle |= operationContext.Settings.WrappingSettings.WrapAssignmentClause;

            return wrapStyle;
        }

        private Node GetPreviousAssignmentNode(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node previousNode = this.GetPreviousNode(wrapElement, operationContext);

            if (AssignmentFormatter.IsAssignmentNode(previousNode, operationContext.Ast))
            {
                return previousNode;
            }

            return Node.None;
        }

        private Node GetPreviousNode(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node == Node.None)
            {
                return Node.None;
            }

            Node previousNode = operationContext.Ast.GetLeftSisterNode(node);
            if (previousNode == Node.None)
            {
                Node parentNode = operationContext.Ast.GetParentNode(node);
                if (parentNode != Node.None)
                {
                    previousNode = operationContext.Ast.GetLeftSisterNode(parentNode);
                }
            }

            return previousNode;
        }
        
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It needs all those conditions.")]
        private bool IsWrapElement(Node node, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (operationContext.Ast.IsSyntheticNode(node) || AssignmentFormatter.IsAssignmentNode(node, operationContext.Ast))
            {
                return false;
            }

            switch (operationContext.Ast.GetSyntaxTag(node))
            {
                case (int)AssignmentExpressionChildTag.OpenSquare:
                case (int)AssignmentExpressionChildTag.CloseSquare:
                    return false;
            }

            // The assignment node and the assignment operator should not be treated like wrap elements.
            bool wrapOperators = AssignmentFormatter.IsAssignmentNode(operationContext.Ast.GetLeftSisterNode(node), operationContext.Ast) || !this.IsTopAssignment(segmentNode, operationContext);

            return wrapOperators;
        }

        private int GetBaseIndentation(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None)
            {
                Node nodeOnFirsLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, segmentNode);

                if (nodeOnFirsLine != Node.None)
                {
                    return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(nodeOnFirsLine, operationContext);
                }
            }

            return 0;
        }

        /// <summary>
        /// Gets a value indicating whether the segment section belongs to the top (root) assignment node in the assignment expression.
        /// </summary>
        /// <param name="segmentNode">The assignment section.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns>True when the <paramref name="segmentNode"/> belongs to the top (root) assignment node. False - otherwise.</returns>
        public bool IsTopAssignment(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node currentAssignmentOperatorNode = this.GetCurrentAssignmentOperatorNode(segmentNode, operationContext);

            return 
                currentAssignmentOperatorNode != Node.None
                && this.GetCurrentAssignmentOperatorNode(operationContext.Ast.GetParentNode(segmentNode), operationContext) == Node.None;
        }
        
        private Node GetCurrentAssignmentOperatorNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            IEnumerable<Node> assignmentNodes = operationContext.Ast.GetChildNodes(segmentNode).Where(child => AssignmentFormatter.IsAssignmentNode(child, operationContext.Ast));

            if (assignmentNodes.Any())
            {
                return assignmentNodes.First();
            }

            return Node.None;
        }

        private int GetNodeSize(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            int nodeColumn = operationContext.ModificationsMaintainer.GetStartColumn(operationContext.Ast, node);
            int nodeEndColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, node);
            return nodeEndColumn - nodeColumn;
        }

        /// <summary>
        /// Gets the max end column of all elements behind <paramref name="wrapElement"/>.
        /// </summary>
        /// <param name="wrapElement">An element for which we'll determine which end column will it be had, if the element was on one line.</param>
        /// <param name="operationContext">The operation context.</param>
        /// <returns>The max end column of <paramref name="wrapElement"/> if it was on one line.</returns>
        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }

        private bool ShouldWrapElementBeFormattedByAssignmentFormatter(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // In the tenary operator we do not want to mess things up with the assignment formatter.
            if (operationContext.Ast.GetSyntaxTag(wrapElement) == (int)AssignmentExpressionChildTag.Infix)
            {
                bool isInfixTernaryExpression = InfixExpressionFormatter.IsTernaryOperator(operationContext.Ast, wrapElement);
                if (isInfixTernaryExpression)
                {
                    return false;
                }

                bool isTopInfixExpression = InfixExpressionFormatter.IsTopInfixExpression(operationContext.Ast, wrapElement);
                if (isTopInfixExpression)
                {
                    return false;
                }
            }
            
            return true;
        }
    }
}
