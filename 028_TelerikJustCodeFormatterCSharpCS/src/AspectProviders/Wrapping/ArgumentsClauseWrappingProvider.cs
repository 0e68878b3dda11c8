/*
 * Decides how the argument list of a method invocation or attribute is split across lines and how
 * far each argument is indented. It does this by answering the wrapping engine's IWrappingProvider
 * queries for one segment node. Wrap elements are the segment's children that are not commas or
 * parentheses. Each one is tied to an anchor node: the open parenthesis for the first element, and
 * the preceding comma or previous element for the rest. The wrap style comes from the attribute or
 * method-invocation setting, depending on where the segment sits. Most decisions go to
 * WrappingProviderHelper with this provider passed in, so the helper calls back into the methods
 * here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping
{
    /// <summary>
    /// Holds no state besides csWrappingHelper, so one instance can serve any number of segments.
    /// </summary>
    internal class ArgumentsClauseWrappingProvider : IWrappingProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Syntax tags compared with Ast.GetSyntaxTag results; GetWrapElements uses the comma and
        /// parenthesis tags to separate arguments from punctuation.
        /// </summary>
        private const int LeftParenthesisTag = 154;
        private const int RightParenthesisTag = 155;
        private const int CommaTag = 157;
        private const int AccessOperatorTag = 158;
        private const int AttributeTag = 282;

        /// <summary>
        /// Answers the invocation-related questions (is a node a call, a chained call, its
        /// identifier, its topmost parent) used by wrap-style and indentation logic.
        /// </summary>
        private readonly CSharpWrappingHelper csWrappingHelper = new CSharpWrappingHelper();

        /// <summary>
        /// Unconditionally true, so an argument that spans several lines always gets its
        /// continuation lines indented.
        /// </summary>
        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return true;
        }

        /// <summary>
        /// Always true: every segment is offered for wrapping, and the real decision is made per
        /// element in ShouldWrapElement and ShouldPreWrapElement.
        /// </summary>
        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            return true;
        }

        /// <summary>
        /// Unwrapping starts at the same element wrapping does, the first non-comma,
        /// non-parenthesis child.
        /// </summary>
        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return GetFirstWrapElement(segmentNode, operationContext);
        }

        public bool ShouldPreWrapElement(Node wrapElement,
            Node node,
            FormatOperationContext<CSharpCodeStyleSettings> operationContext,
            ushort indentationSize,
            Func<int, int> getLineIndentation)
        {
            // The initial wrap state is judged against the anchor from GetNodeForWrapElement with
            // false, which for non-first arguments is the previous argument rather than the comma.
            bool wrapState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement,
                                                 GetNodeForWrapElement(wrapElement, operationContext, false),
                                                 operationContext);

            if (wrapState)
            {
                return true;
            }

            // When the wrap element is itself a method invocation, the helper is told not to check
            // the maximum end column, unlike in ShouldWrapElement, which always passes false.
            bool checkMaxEndColumn = !csWrappingHelper.IsNodeMethodInvocation(wrapElement, operationContext);
            WrapStyle nodeWrapStyle = GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(wrapElement,
                node,
                nodeWrapStyle,
                operationContext,
                indentationSize,
                getLineIndentation,
                this,
                checkMaxEndColumn);

        }

        public bool ShouldWrapElement(Node wrapElement,
                                      Node node,
                                      FormatOperationContext<CSharpCodeStyleSettings> operationContext,
                                      ushort indentationSize,
                                      Func<int, int> getLineIndentation,
                                      bool wrapInitiallyWrappedElementsOnly)
        {
            // An argument that already starts its line is reported as not needing a wrap, so it is
            // never broken a second time.
            if (IsElementWrapped(wrapElement, operationContext))
            {
                return false;
            }

            WrapStyle nodeWrapStyle = GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(wrapElement,
                node,
                nodeWrapStyle,
                operationContext,
                indentationSize,
                getLineIndentation,
                this,
                false);
        }

        /// <summary>
        /// Returns the closing parenthesis only when it is the segment's last child, e.g. ")" for
        /// "(a, b)". Otherwise it returns Node.None, as it does for an empty or missing segment.
        /// </summary>
        public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
            {
                Node lastChildNode = operationContext.Ast.GetLastChildNode(segmentNode);
                if (lastChildNode != Node.None &&
                    operationContext.Ast.GetSyntaxTag(lastChildNode) == RightParenthesisTag)
                {
                    return lastChildNode;
                }
            }

            return Node.None;
        }

        /// <summary>
        /// True, so the element from GetLastElementToBeUnwrapped (the closing parenthesis) is also
        /// pulled back onto the previous line.
        /// </summary>
        public bool UnWrapLastChild
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Also read by GetWrapElementIndentationSize, where it adds one column when aligning
        /// arguments at a column.
        /// </summary>
        public bool SingleSpaceAfterUnWrap
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// An element counts as wrapped when the ModificationsMaintainer reports it as the first
        /// node on its line.
        /// </summary>
        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node firstNodeOnLine =
                operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);

            return firstNodeOnLine == wrapElement;
        }

        public bool ShouldUnWrapElement(Node wrapElement, 
            Node node, 
            FormatOperationContext<CSharpCodeStyleSettings> operationContext, 
            ushort indentationSize, 
            Func<int, int> getLineIndentation)
        {
            // The decision rests entirely on the helper, fed with the style from GetWrapStyle for
            // the segment node.
            WrapStyle nodeWrapStyle = GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldUnWrapElement(wrapElement, nodeWrapStyle, node, operationContext, this);
        }

        /// <summary>
        /// Lazily filters children; for "(x, y.z, f())" the children "(", x, ",", y.z, ",", f(),
        /// ")" yield x, y.z and f(). The query is re-run on every enumeration, so callers that call
        /// Count and then ElementAt walk the children twice.
        /// </summary>
        public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Ast.GetChildNodes(node).Where(
                childNode =>
                operationContext.Ast.GetSyntaxTag(childNode) != CommaTag &&
                operationContext.Ast.GetSyntaxTag(childNode) != LeftParenthesisTag &&
                !(operationContext.Ast.GetSyntaxTag(childNode) == RightParenthesisTag));
        }

        /// <summary>
        /// Finds the node whose line break decides whether an argument is wrapped. For "(a, b)": a
        /// maps to "(" in both modes; b maps to "," when getNodeForRealWrapOperation is true and to
        /// a when false. The parent is returned when nothing else fits.
        /// </summary>
        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            Node parentNode = operationContext.Ast.GetParentNode(wrapElement);
            if (parentNode == Node.None)
            {
                return Node.None;
            }

            Node firstWrapElement = GetFirstWrapElement(parentNode, operationContext);
            if (wrapElement == firstWrapElement)
            {
                // The first argument is anchored to the open parenthesis only when that
                // parenthesis is the parent's first child.
                Node openParenthesisNode = GetOpenParenthesisNode(parentNode, operationContext);
                if (openParenthesisNode != Node.None)
                {
                    return openParenthesisNode;
                }
            }

            if (getNodeForRealWrapOperation)
            {      
                // Only an immediate left sister with the comma tag qualifies; otherwise this falls
                // through to the parent.
                Node previousCommaNode = GetPreviousCommaNode(wrapElement, operationContext);
                if (previousCommaNode != Node.None)
                {
                    return previousCommaNode;
                }    
            }
            else
            {
                // The previous wrap element is looked up among the parent's arguments, so commas
                // are skipped here.
                Node previousComaNode = WrappingProviderHelper<CSharpCodeStyleSettings>.GetPreviousWrapElement(GetWrapElements(parentNode, operationContext), wrapElement,
                                              operationContext);
                if (previousComaNode != Node.None)
                {
                    return previousComaNode;
                }
            }

            return parentNode;   
        }

        public Node GetSecondWrapElement(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // With fewer than two arguments there is no second element, and Node.None is returned.
            IEnumerable<Node> wrapElements = GetWrapElements(node, operationContext);
            if (wrapElements.Count() >= 2)
            {
                return wrapElements.ElementAt(1);
            }

            return Node.None;
        }

        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Returns Node.None for a segment with no arguments, e.g. "()".
            IEnumerable<Node> wrapElements = GetWrapElements(segmentNode, operationContext);
            if (wrapElements.Any())
            {
                return wrapElements.First();
            }

            return Node.None;
        }

        /// <summary>
        /// Unwrapping the first argument joins it to the open parenthesis, using the real-wrap
        /// anchor. Later arguments use the helper's generic rule.
        /// </summary>
        public Node GetNodeForUnWrap(Node wrapElement, 
            Node segmentNode, 
            FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node firstWrapElement = GetFirstWrapElement(segmentNode, operationContext);
            if (wrapElement == firstWrapElement)
            {
                return GetNodeForWrapElement(wrapElement, operationContext, true);
            }

            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetNodeForUnWrap(wrapElement,
                segmentNode,
                operationContext);
        }

        /// <summary>
        /// Returns a shift relative to the element's current indentation, not an absolute column; 0
        /// means leave it where it is.
        /// </summary>
        public int GetWrapElementIndentationSize(Node wrapElement, 
            Node segmentNode, 
            FormatOperationContext<CSharpCodeStyleSettings> operationContext, 
            ushort indentationSize)
        {
            WrapStyle nodeWrapStyle = GetWrapStyle(segmentNode, operationContext);
            int wrapElementIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
            bool shouldPreserveInitialWrapState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement,
                                                 GetNodeForWrapElement(wrapElement, operationContext, false),
                                                 operationContext);

            // With all arguments wrapped, or a preserved wrap under ElementsWrapped, arguments go
            // one indentation step past the base. E.g. base 8, step 4, current 20 gives 8 + 4 - 20
            // = -8, moving the element to column 12.
            if (nodeWrapStyle.HasFlag(WrapStyle.AllWrapped) ||
                (shouldPreserveInitialWrapState && nodeWrapStyle.HasFlag(WrapStyle.ElementsWrapped)))
            {
                int baseIndentation = GetBaseIndentation(wrapElement, segmentNode, operationContext, indentationSize);
                return baseIndentation + indentationSize - wrapElementIndentation;
            }

            // Column alignment places each argument under the node found by
            // GetNodeForIndentationAtColumn; if none is found, nothing moves.
            if (nodeWrapStyle.HasFlag(WrapStyle.ElementsNotWrappedIndentAtColumn))
            {
                int indentationColumn;
                Node nodeForColumnIndentation = GetNodeForIndentationAtColumn(segmentNode, operationContext, out indentationColumn);
                if (nodeForColumnIndentation == Node.None)
                {
                    return 0;
                }

                int nodeForColumnIndentationIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(nodeForColumnIndentation, operationContext);
                // E.g. the column node is indented 17 and the element 12, giving a shift of 5,
                // plus 1 below when the first argument is on its own line.
                int indentationSizeForWrapReason = nodeForColumnIndentationIndentation - wrapElementIndentation;

                // Adds one space for accurate column indentation only if the first element is wrapped
                Node firstWrapElementOfSegment = GetFirstWrapElement(segmentNode, operationContext);
                if (IsElementWrapped(firstWrapElementOfSegment, operationContext))
                {
                    indentationSizeForWrapReason += SingleSpaceAfterUnWrap ? 1 : 0;
                }
                
                return indentationSizeForWrapReason;
            }

            // Any other style leaves the indentation unchanged.
            return 0;
        }

        /// <summary>
        /// Base column for one-step indentation, measured from the segment's parent (the invocation
        /// or attribute node). It returns 0 when the segment has no parent.
        /// </summary>
        private int GetBaseIndentation(Node wrapElement,
            Node segmentNode,
            FormatOperationContext<CSharpCodeStyleSettings> operationContext,
            ushort indentationSize)
        {
            Node parentNode = operationContext.Ast.GetParentNode(segmentNode);
            if (parentNode != Node.None)
            {
                // In a chained call the base follows the chain's layout rather than the line
                // start.
                if (csWrappingHelper.IsChainedMethodInvocation(parentNode, operationContext))
                {
                    Node methodInvocationIdentifierNode = csWrappingHelper.FindMethodInvocationIdentifierNode(parentNode,
                                                                                                              operationContext);

                    if (methodInvocationIdentifierNode != Node.None)
                    {
                        Node leftSister = operationContext.Ast.GetLeftSisterNode(methodInvocationIdentifierNode);

                        // if method invocation identifier is wrapped the base indentation is that of it
                        if (leftSister != Node.None &&
                            operationContext.Ast.GetSyntaxTag(leftSister) == AccessOperatorTag &&
                            IsElementWrapped(leftSister, operationContext))
                        {
                            return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(methodInvocationIdentifierNode, operationContext);
                        }

                        Node methodInvocationTopParent = csWrappingHelper.GetTopInvocationParent(parentNode, operationContext);

                        // If the whole chain starts its line, arguments indent from the chain's
                        // start; otherwise they fall back to the identifier's indentation.
                        if (WrappingProviderHelper<CSharpCodeStyleSettings>.IsFirstRealNodeOnLine(methodInvocationTopParent, operationContext))
                        {
                            return
                                WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(
                                    methodInvocationTopParent,
                                    operationContext);
                        }

                        return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(methodInvocationIdentifierNode, operationContext);
                    }
                }

                // Non-chained case: arguments indent from whatever node begins the line holding
                // the parent.
                Node firstNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast,
                                                                                                 parentNode);
                if (firstNodeOnLine != Node.None)
                {
                    return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(firstNodeOnLine, operationContext);
                }
            }

            return 0;
        }

        /// <summary>
        /// Finds the node arguments should line up under, with its column in indentationColumn. The
        /// helper's choice wins; the open parenthesis is only a fallback when that style flag is
        /// set.
        /// </summary>
        private Node GetNodeForIndentationAtColumn(Node segmentNode,
            FormatOperationContext<CSharpCodeStyleSettings> operationContext,
            out int indentationColumn)
        {
            WrapStyle nodeWrapStyle = GetWrapStyle(segmentNode, operationContext);
            Node nodeForColumnIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.GetNodeForIndentationAtColumn(segmentNode, nodeWrapStyle, operationContext, out indentationColumn, this);
            if (nodeForColumnIndentation !=  Node.None)
            {
                return nodeForColumnIndentation;
            }

            if (nodeWrapStyle.HasFlag(WrapStyle.ElementsNotWrappedOpenParenthesisIndentAtColumn))
            {
                Node openParenthesisNode = GetOpenParenthesisNode(segmentNode, operationContext);
                if (openParenthesisNode != Node.None)
                {
                    // The column is the parenthesis's end column, so arguments line up just after
                    // "(".
                    indentationColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, openParenthesisNode);
                    return openParenthesisNode;
                }
            }

            // Node.None with column 0 makes GetWrapElementIndentationSize return 0.
            indentationColumn = 0;
            return Node.None;
        }

        public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
        }

        /// <summary>
        /// Only argument lists whose parent is a method invocation get a style. Everything else
        /// gets WrapStyle.None, which disables every branch in GetWrapElementIndentationSize.
        /// </summary>
        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None && 
                csWrappingHelper.IsParentMethodInvocation(segmentNode, operationContext))
            {
                bool shouldPreserveWrapState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveFirstElementInitialWrapState(segmentNode,
                                                                                        operationContext,
                                                                                        this);
                
                // When the first argument's original wrap state is preserved, open-parenthesis
                // column alignment is OR-ed in ahead of the configured style.
                WrapStyle wrapType = shouldPreserveWrapState ? WrapStyle.ElementsNotWrappedOpenParenthesisIndentAtColumn : WrapStyle.None;

                // The segment's parent is passed, and IsParentAttribute checks that node's own
                // parent. So the attribute tag is tested two levels above the segment.
                if (IsParentAttribute(operationContext.Ast.GetParentNode(segmentNode), operationContext))
                {
                    // Attribute argument lists take the attributes setting and skip the
                    // method-invocation setting.
                    wrapType |= operationContext.Settings.WrappingSettings.WrapAttributesArgumentsClause.Value;
                    return wrapType;
                }

                wrapType |=
                    operationContext.Settings.WrappingSettings.WrapMethodInvocationArgumentsClause1.Value;
                return wrapType;
            }

            return WrapStyle.None;
        }

        /// <summary>
        /// Tests the parent of the given node, not the node itself. It returns false if either node
        /// is missing.
        /// </summary>
        private bool IsParentAttribute(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (segmentNode == Node.None)
            {
                return false;
            }

            Node parentNode = operationContext.Ast.GetParentNode(segmentNode);

            if (parentNode == Node.None)
            {
                return false;
            }

            return operationContext.Ast.GetSyntaxTag(parentNode) == AttributeTag;
        }

        /// <summary>
        /// Looks only at the immediate left sister, so the comma must sit directly before the
        /// argument in the tree.
        /// </summary>
        private Node GetPreviousCommaNode(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node leftSisterNode = operationContext.Ast.GetLeftSisterNode(wrapElement);
            if (leftSisterNode != Node.None && operationContext.Ast.GetSyntaxTag(leftSisterNode) == CommaTag)
            {
                return leftSisterNode;
            }

            return Node.None;
        }

        /// <summary>
        /// Only the first child is checked; a segment not starting with "(" yields Node.None.
        /// </summary>
        private Node GetOpenParenthesisNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node firstChildNode = operationContext.Ast.GetFirstChildNode(segmentNode);
            if (firstChildNode != Node.None && operationContext.Ast.GetSyntaxTag(firstChildNode) == LeftParenthesisTag)
            {
                return firstChildNode;
            }

            return Node.None;
        }

        /// <summary>
        /// Gives the helper the end column limit used when ShouldWrapElement checks whether an
        /// argument overruns the line.
        /// </summary>
        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }
    }
}
