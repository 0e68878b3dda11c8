/*
 * Answers the formatter's wrapping questions for a conditional expression whose wrapping style
 * comes from the WrapTernaryOperator setting. GetWrapElements picks the nodes that may start a new
 * line. The wrap, pre-wrap and unwrap checks combine that setting with an optional
 * preserve-initial-state flag in GetWrapStyle and hand the decision to WrappingProviderHelper.
 * GetWrapElementIndentationSize turns the chosen style into a column shift for each element. The
 * class keeps no fields, so every answer is recomputed from the context's AST and
 * ModificationsMaintainer, and GetPreviousNode supplies the node that comes before an element.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.SegmentProviders;
using Telerik.JustCode.Formatter.Common.Wrapping;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;

using NodeCategories = Telerik.JustCode.CommonLanguageModel.Core.NodeCategories;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping
{
    internal class TernaryOperatorWrappingProvider : IWrappingProvider<CSharpCodeStyleSettings>
    {
        #region IWrappingProvider Members

        /// <summary>
        /// Wrapped elements are always indented, whatever the element or context.
        /// </summary>
        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return true;
        }

        /// <summary>
        /// When elements are joined back onto one line, exactly one space is left before each.
        /// </summary>
        public bool SingleSpaceAfterUnWrap
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// An element counts as wrapped when it is the first node on its line, which is when its
        /// start location equals that of the line's first node. Text after a token on the same line
        /// makes this false.
        /// </summary>
        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var lineBeginningNode = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
            var begLocation = operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, lineBeginningNode);
            var nodeBegLocation = operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, wrapElement);
            return begLocation == nodeBegLocation;
        }

        /// <summary>
        /// An element whose original line break must be kept pre-wraps without consulting the
        /// style. The break is judged against the node before it, found by GetNodeForWrapElement.
        /// Otherwise the helper decides, and the final true marks this as the pre-wrap pass.
        /// </summary>
        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            var wrap = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement, GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);

            if (wrap)
            {
                return true;
            }

            WrapStyle wrapStyle = GetWrapStyle(node, operationContext);

            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(
                    wrapElement,
                    node,
                    wrapStyle,
                    operationContext,
                    indentationSize,
                    getLineIndentation,
                    this,
                    true);
        }

        /// <summary>
        /// An element that already starts a line is never wrapped again, so a second formatting
        /// pass does not add further breaks. The wrapInitiallyWrappedElementsOnly argument is not
        /// passed on, and the helper always gets false here.
        /// </summary>
        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            if (this.IsElementWrapped(wrapElement, operationContext))
            {
                return false;
            }

            WrapStyle wrapStyle = GetWrapStyle(node, operationContext);

            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(
                wrapElement,
                node,
                wrapStyle,
                operationContext,
                indentationSize,
                getLineIndentation,
                this,
                false);
        }

        /// <summary>
        /// Unwrapping leaves the decision to the helper, using the same combined style as wrapping
        /// so that the two passes agree.
        /// </summary>
        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            WrapStyle wrapStyle = GetWrapStyle(node, operationContext);

            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldUnWrapElement(
                wrapElement,
                wrapStyle,
                node,
                operationContext,
                this);
        }

        /// <summary>
        /// The three yields have no conditions, so the sequence always has three items. They are
        /// the first child of the segment node and children 0 and 2 of its second child. Each
        /// enumeration re-reads the AST, so callers that enumerate twice walk it twice.
        /// </summary>
        public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            yield return operationContext.Ast.GetFirstChildNode(node);

            var conditionalOperatorNode = operationContext.Ast.GetChildNode(node, 1);

            yield return operationContext.Ast.GetChildNode(conditionalOperatorNode, 0);
            yield return operationContext.Ast.GetChildNode(conditionalOperatorNode, 2);
        }

        /// <summary>
        /// The wrap decision for an element is anchored on the node to its left, ignoring
        /// getNodeForRealWrapOperation.
        /// </summary>
        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            return GetPreviousNode(wrapElement, operationContext);
        }

        /// <summary>
        /// Count and ElementAt each run the iterator again. Node.None is returned when fewer than
        /// two elements come back.
        /// </summary>
        public Node GetSecondWrapElement(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var wrapElements = GetWrapElements(node, operationContext);

            if (wrapElements.Count() >= 2)
            {
                return wrapElements.ElementAt<Node>(1);
            }

            return Node.None;
        }

        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var wrapElements = GetWrapElements(segmentNode, operationContext);

            if (wrapElements.Any())
            {
                return wrapElements.First();
            }

            return Node.None;
        }

        /// <summary>
        /// Unwrapping joins the element onto the line of the node before it, found the same way as
        /// for wrapping.
        /// </summary>
        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
           var s= GetPreviousNode(wrapElement, operationContext);
            return s;
        }

        /// <summary>
        /// Returns how many columns the element must move, relative to its current inferred
        /// indentation, so a negative result shifts it left.
        /// </summary>
        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var wrapStyle = GetWrapStyle(segmentNode, operationContext);
            var operationNodeIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);

            var wrap = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement, this.GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);

            // HasFlag with an OR-ed value is true only when all three flags are set. The
            // alternative branch applies when the original break is preserved under
            // PreserveInitialState. Example: with a base indentation of 8, indentationSize 4 and
            // the element at column 20, the result is 8 + 4 - 20 = -8, which places it at column
            // 12.
            if (wrapStyle.HasFlag(WrapStyle.WrapIndented | WrapStyle.WrapAlways | WrapStyle.WrapOneOrMore) ||
                (wrap == true && wrapStyle.HasFlag(WrapStyle.PreserveInitialState)))
            {
                int baseIndentation = GetBaseIndentation(segmentNode, operationContext);
                return (baseIndentation + indentationSize) - operationNodeIndentation;
            }
            else if (wrapStyle.HasFlag(WrapStyle.AlignVertically))
            {
                // Under vertical alignment, a later element lines up with the first wrap element.
                // When that first element is itself on its own line under PreserveInitialState, or
                // when this is the first element, alignment uses the node before the segment plus
                // that node's width.
                int additionalSize = 0;
                Node nodeToVerticalySizeWith = Node.None;
                var firstWrapElement = GetFirstWrapElement(segmentNode, operationContext);

                if (wrapElement != firstWrapElement)
                {
                    if (wrapStyle.HasFlag(WrapStyle.PreserveInitialState) == false || IsElementWrapped(firstWrapElement, operationContext) == false)
                    {
                        nodeToVerticalySizeWith = firstWrapElement;
                    }
                }

                if (nodeToVerticalySizeWith == Node.None)
                {
                    // Example: if the previous node starts at column 10 and ends at column 11, and
                    // the element sits at column 30, the result is 10 - 30 + 1 = -19, so the
                    // element lands at column 11, just after that node.
                    nodeToVerticalySizeWith = this.GetPreviousNode(segmentNode, operationContext);
                    additionalSize = GetNodeSize(nodeToVerticalySizeWith, operationContext);
                }

                // With no node to align against, the element is not moved.
                if (nodeToVerticalySizeWith == Node.None)
                {
                    return 0;
                }

                var leftNodeIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(nodeToVerticalySizeWith, operationContext);
                return leftNodeIndentation - operationNodeIndentation + additionalSize;
            }

            return 0;
        }

        /// <summary>
        /// Width in columns, measured on the current modified text. This is meaningful only for a
        /// node that starts and ends on the same line.
        /// </summary>
        private int GetNodeSize(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var start = operationContext.ModificationsMaintainer.GetStartColumn(operationContext.Ast, node);
            var end = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, node);
            return end - start;
        }

        public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
        }

        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return GetFirstWrapElement(segmentNode, operationContext);
        }

        public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var wrapElements = GetWrapElements(segmentNode, operationContext);

            if (wrapElements.Any())
            {
                return wrapElements.Last();
            }

            return Node.None;
        }

        /// <summary>
        /// The PreserveInitialState bit is added when the helper says the first element's original
        /// wrapping must be kept. It is OR-ed with the user's ternary wrapping setting, so both can
        /// apply at once.
        /// </summary>
        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            bool preserveInitialState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveFirstElementInitialWrapState(segmentNode, operationContext, this);
            var wrapStyle = preserveInitialState ? WrapStyle.PreserveInitialState : WrapStyle.None;
            wrapStyle |= operationContext.Settings.WrappingSettings.WrapTernaryOperator;

            return wrapStyle;
        }

        /// <summary>
        /// The segment needs wrapping if any element would pre-wrap or wrap. Line indentation is
        /// taken from IndentationsMaintainer.GetIndentationForLineFixed for both checks.
        /// </summary>
        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var wrapElements = GetWrapElements(segmentNode, operationContext);

            return wrapElements.Any(element => this.ShouldPreWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed)
            || this.ShouldWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed, false));
        }

        /// <summary>
        /// Returns the left sibling. For a first child, which has none, it falls back to the
        /// parent's left sibling, and Node.None is returned when neither exists.
        /// </summary>
        private Node GetPreviousNode(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node == Node.None)
            {
                return Node.None;
            }

            var result = operationContext.Ast.GetLeftSisterNode(node);

            if (result == Node.None)
            {
                var conditionalExpression = operationContext.Ast.GetParentNode(node);
                if (conditionalExpression != Node.None)
                {
                    result = operationContext.Ast.GetLeftSisterNode(conditionalExpression);
                }
            }

            return result;
        }

        /// <summary>
        /// The base is the indentation of the line holding the node before the segment, not the
        /// segment's own column. This keeps the indented branch relative to the start of the
        /// enclosing statement line.
        /// </summary>
        private int GetBaseIndentation(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (segmentNode == Node.None)
            {
                return 0;
            }

            var previousNode = GetPreviousNode(segmentNode, operationContext);
            var firstNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, previousNode);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(firstNodeOnLine, operationContext);
        }

        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // A "?" or ":" token is not measured itself. The node after it is used, so the
            // line-length check covers the operand that would follow the break.
            var content = operationContext.ModificationsMaintainer.GetContent(operationContext.Ast, wrapElement);
            if (content == "?" || content == ":")
            {
                wrapElement = operationContext.Ast.GetNextNode(wrapElement); 
            }

            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }
        #endregion
    }
}
