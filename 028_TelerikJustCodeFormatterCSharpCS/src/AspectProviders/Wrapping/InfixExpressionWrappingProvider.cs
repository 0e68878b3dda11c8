/*
 * Decides where a chain of infix operators is broken across lines and how far each continuation
 * line is indented, as the wrapping provider the formatter queries for each segment. Operands of
 * nested infix expressions are flattened into one ordered list of wrap elements, taken from the
 * topmost infix expression. Most wrap, pre-wrap and unwrap decisions pass that list and a wrap
 * style to the shared WrappingProviderHelper, which calls back into this provider. When a segment
 * is itself an operand of a ?: expression, its first element is left to the ternary provider. Line
 * and column queries go through the ModificationsMaintainer, so they reflect edits already made to
 * the tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.CommonLanguageModel.Data.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.CSharp.StyleContainer;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping
{
    /// <summary>
    /// Holds no state except a CSharpWrappingHelper instance; every query recomputes its wrap
    /// elements from the tree, so there is no cache to go stale after edits.
    /// </summary>
    class InfixExpressionWrappingProvider : IWrappingProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Returns true for any element, so a wrap element that spans several lines is always
        /// indented.
        /// </summary>
        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return true;
        }

        /// <summary>
        /// Returns true for every segment, so whether an element actually wraps is decided per
        /// element by ShouldWrapElement and ShouldPreWrapElement.
        /// </summary>
        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            return true;
        }

        /// <summary>
        /// The first element to unwrap is the first element of the flattened list of the topmost
        /// infix expression.
        /// </summary>
        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return GetFirstWrapElement(segmentNode, operationContext);
        }

        /// <summary>
        /// Pre-wrap check: returns true as soon as the helper says the element's original wrap
        /// state must be kept; otherwise the helper decides with its final flag set to true.
        /// </summary>
        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            if (!ShouldWrapElementBeFormattedByInfixExpressionFormatter(wrapElement, node, operationContext))
            {
                return false;
            }

            // The anchor is computed with getNodeForRealWrapOperation false, so for a non-first
            // element it is the previous element of the flattened top-level list rather than its
            // tree sibling.
            var preserveInitialWrapState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement, GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);
            if (preserveInitialWrapState)
            {
                return true;
            }

            var wrapStyle = GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this,true);
        }

        /// <summary>
        /// Unlike ShouldPreWrapElement, an element that already starts its line is never wrapped
        /// again, and the helper is called with its final flag false.
        /// </summary>
        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            if (!ShouldWrapElementBeFormattedByInfixExpressionFormatter(wrapElement, node, operationContext))
            {
                return false;
            }

            // Returning false here keeps a second line break from being inserted before an element
            // that is already first on its line.
            if (IsElementWrapped(wrapElement, operationContext))
            {
                return false;
            }

            var wrapStyle = GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, false);
        }

        /// <summary>
        /// Uses the list of segmentNode itself, not of the topmost infix expression, and returns
        /// Node.None when no child passes the filter.
        /// </summary>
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
        /// Read by GetWrapElementIndentationSize; because it is true, the anchor node's width is
        /// added when aligning after the operator.
        /// </summary>
        public bool SingleSpaceAfterUnWrap
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// An element counts as wrapped when it is the first node on its line, i.e. both start
        /// locations are equal. In "x = a +\n    b", b is wrapped but a is not.
        /// </summary>
        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var firstNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
            return operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, firstNodeOnLine)
                  == operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, wrapElement);
        }

        /// <summary>
        /// After the ternary check, the helper alone decides unwrapping, using the same wrap style
        /// as the wrap path.
        /// </summary>
        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            if (!ShouldWrapElementBeFormattedByInfixExpressionFormatter(wrapElement, node, operationContext))
            {
                return false;
            }

            var wrapStyle = GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
        }

        /// <summary>
        /// Walks the children of node in order and skips any whose tag is in a fixed exclusion set.
        /// It recurses into child infix expressions, so for an inner expression nested as the left
        /// child, its elements come first, followed by the outer one's remaining children. The
        /// result is lazy: each enumeration walks the tree again.
        /// </summary>
        public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // A child with any of these raw tag numbers is never a wrap element; the numbers are
            // compared directly rather than through CSharpSyntaxTag.
            Func<Node, bool> childPredicate = (childNode) => operationContext.Ast.GetSyntaxTag(childNode) != 18
                && operationContext.Ast.GetSyntaxTag(childNode) != 35
                && operationContext.Ast.GetSyntaxTag(childNode) != 39
                && operationContext.Ast.GetSyntaxTag(childNode) != 42
                && operationContext.Ast.GetSyntaxTag(childNode) != 44
                && operationContext.Ast.GetSyntaxTag(childNode) != 45
                && operationContext.Ast.GetSyntaxTag(childNode) != 48
                && operationContext.Ast.GetSyntaxTag(childNode) != 49
                && operationContext.Ast.GetSyntaxTag(childNode) != 38
                && operationContext.Ast.GetSyntaxTag(childNode) != 36
                && operationContext.Ast.GetSyntaxTag(childNode) != 41
                && operationContext.Ast.GetSyntaxTag(childNode) != 46
                && operationContext.Ast.GetSyntaxTag(childNode) != 50
                && operationContext.Ast.GetSyntaxTag(childNode) != 160
                && operationContext.Ast.GetSyntaxTag(childNode) != 21
                && operationContext.Ast.GetSyntaxTag(childNode) != 27
                && operationContext.Ast.GetSyntaxTag(childNode) != 30
                && operationContext.Ast.GetSyntaxTag(childNode) != 32
                && !(operationContext.Ast.GetSyntaxTag(childNode) == 19);

            // A nested infix node is never yielded itself; only its own filtered children appear,
            // in place, at any depth.
            foreach (var childNode in operationContext.Ast.GetChildNodes(node).Where(childPredicate))
            {
                if (operationContext.Ast.GetSyntaxTag(childNode) == (int)CSharpSyntaxTag.TAG_INFIXEXPR)
                {
                    foreach (var wrapElement in GetWrapElements(childNode, operationContext))
                    {
                        yield return wrapElement;
                    }
                }
                else
                {
                    yield return childNode;
                }
            }
        }

        /// <summary>
        /// Returns the node a wrap element is positioned against. For the first element, this is
        /// the segment itself inside an assignment or ?:; otherwise it is the nearest left sibling
        /// found while climbing ancestors, or Node.None after an initial colon. For later elements,
        /// it is the previous node or element, falling back to the segment.
        /// </summary>
        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            // The segment is the element's direct parent; an element without one has no anchor.
            var segmentNode = operationContext.Ast.GetParentNode(wrapElement);
            if (segmentNode == Node.None)
            {
                return Node.None;
            }

            var firstWrapElement = GetFirstWrapElement(segmentNode, operationContext);
            if (wrapElement == firstWrapElement)
            {
                // special cases: in assignment and ?:
                if (InfixExpressionFormatter.IsAssignment(operationContext.Ast, segmentNode) 
                    || InfixExpressionFormatter.IsTernaryOperator(operationContext.Ast, segmentNode))
                {
                    return segmentNode;
                }

                // Climbs until some ancestor has a left sibling, which is the node just before the
                // whole expression.
                var parent = segmentNode;
                var leftSister = operationContext.Ast.GetLeftSisterNode(segmentNode);
                while (leftSister == Node.None)
                {
                    parent = operationContext.Ast.GetParentNode(parent);
                    leftSister = operationContext.Ast.GetLeftSisterNode(parent);
                }
                // if the initialColon is on the same line - anon methods
                if (operationContext.Ast.GetSyntaxTag(leftSister) == (int)CSharpSyntaxTag.TAG_INITIALCOLON)
                {
                    return Node.None;
                }
                return leftSister;
            }

            var previousWrapElement = Node.None;
            // A real wrap uses the immediate left neighbour in the tree. Other callers use the
            // previous element of the whole flattened expression, so operands of nested infix
            // expressions find their predecessor across nesting levels.
            if (getNodeForRealWrapOperation)
            {
                previousWrapElement = GetPreviousNode(wrapElement, operationContext);
            }
            else
            {
                var topInfixExpression = GetTopInfixExpression(segmentNode, operationContext);
                // A segment that is not inside an infix expression yields Node.None, so the
                // segment's own elements are searched instead.
                if (topInfixExpression == Node.None)
                {
                    topInfixExpression = segmentNode;
                }

                previousWrapElement = WrappingProviderHelper<CSharpCodeStyleSettings>.GetPreviousWrapElement(GetWrapElements(topInfixExpression, operationContext), wrapElement, operationContext);
            }
            
            if (previousWrapElement != Node.None)
            {
                return previousWrapElement;
            }

            // With no predecessor, the element is positioned against its segment.
            return segmentNode;
        }

        /// <summary>
        /// Count() enumerates the whole flattened list and ElementAt(1) walks it again; returns
        /// Node.None when there are fewer than two elements.
        /// </summary>
        public Node GetSecondWrapElement(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var topInfixExpression = GetTopInfixExpression(node, operationContext);
            var wrapElements = GetWrapElements(topInfixExpression, operationContext);
            if (wrapElements.Count() >= 2)
            {
                return wrapElements.ElementAt(1);
            }

            return Node.None;
        }

        /// <summary>
        /// Returns Node.None when the topmost infix expression has no element that passes the
        /// filter.
        /// </summary>
        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var topInfixExpression = GetTopInfixExpression(segmentNode, operationContext);
            var wrapElements = GetWrapElements(topInfixExpression, operationContext);
            if (wrapElements.Any())
            {
                return wrapElements.First();
            }

            return Node.None;
        }

        /// <summary>
        /// The first element is unwrapped against the anchor from the real-wrap path of
        /// GetNodeForWrapElement; later elements use the helper's generic rule.
        /// </summary>
        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var firstWrapElement = GetFirstWrapElement(segmentNode, operationContext);
            if (wrapElement == firstWrapElement)
            {
                return GetNodeForWrapElement(wrapElement, operationContext, true);
            }

            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetNodeForUnWrap(wrapElement, segmentNode, operationContext);
        }

        /// <summary>
        /// Returns an offset that is added to the element's current indentation, not an absolute
        /// column, which is why baseIndentation is subtracted. Example: if GetBaseIndentation gives
        /// 8, indentationSize is 4 and the element's inferred indentation is 2, the result is 8 + 4
        /// - 2 = 10. Returns 0 when neither indentation style applies or the element belongs to the
        /// ternary provider.
        /// </summary>
        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            if (!ShouldWrapElementBeFormattedByInfixExpressionFormatter(wrapElement, segmentNode, operationContext))
            {
                return 0;
            }

            var wrapStyle = GetWrapStyle(segmentNode, operationContext);
            var baseIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);

            var preserveInitialWrapState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement, GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);
            // The && binds tighter than the ||, so either MultilineIndentProperties alone
            // qualifies, or FirstUnwrap together with a preserved initial wrap state; both indent
            // one level past the base line.
            if (wrapStyle.HasFlag(WrapStyle.MultilineIndentProperties) || preserveInitialWrapState && wrapStyle.HasFlag(WrapStyle.FirstUnwrap))
            {
                int nodeForIndentationIndentationSize = GetBaseIndentation(segmentNode, operationContext);
                return nodeForIndentationIndentationSize + indentationSize - baseIndentation;
            }

            // In the column style, continuation lines are aligned under a chosen node instead of
            // being indented by a level.
            if (wrapStyle.HasFlag(WrapStyle.CutAtHardcodedColumn))
            {
                int indentationColumn;
                var nodeForIndentationAtColumn = GetNodeForIndentationAtColumn(segmentNode, operationContext, out indentationColumn);
                if (nodeForIndentationAtColumn == Node.None)
                {
                    return 0;
                }

                int nodeForIndentationLineIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(nodeForIndentationAtColumn, operationContext);
                // Shifts the element from its own indentation to the alignment node's indentation.
                int result = nodeForIndentationLineIndentation - baseIndentation;

                // If the first element is already wrapped and operators stay at line ends, the
                // anchor's width is added too. Example: an anchor spanning columns 10 to 12 adds
                // 2.
                if (wrapStyle.HasFlag(WrapStyle.AfterInfixOperator))
                {
                    var firstWrapElement = GetFirstWrapElement(segmentNode, operationContext);
                    if (IsElementWrapped(firstWrapElement, operationContext))
                    {
                        result += SingleSpaceAfterUnWrap ? GetNodeSize(nodeForIndentationAtColumn, operationContext) : 0;
                    }
                }

                return result;
            }

            return 0;
        }

        /// <summary>
        /// Width in columns, end minus start; for a node spanning columns 4 to 7 this gives 3.
        /// </summary>
        private int GetNodeSize(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var startCol = operationContext.ModificationsMaintainer.GetStartColumn(operationContext.Ast, node);
            var endCol = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, node);
            return endCol - startCol;
        }

        public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
        }

        /// <summary>
        /// The helper is tried first. With AfterInfixOperator it falls back to the left sibling of
        /// the top infix expression, using that sibling's end column. Otherwise it returns
        /// Node.None with column 0, so the out value is set on every path.
        /// </summary>
        private Node GetNodeForIndentationAtColumn(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, out int indentationColumn)
        {
            var wrapStyle = GetWrapStyle(segmentNode, operationContext);
            var topInfixExpr = GetTopInfixExpression(segmentNode, operationContext);
            var nodeForIndentationAtColumn = WrappingProviderHelper<CSharpCodeStyleSettings>.GetNodeForIndentationAtColumn(topInfixExpr, wrapStyle, operationContext, out indentationColumn, this);
            if (nodeForIndentationAtColumn != Node.None)
            {
                return nodeForIndentationAtColumn;
            }

            if (wrapStyle.HasFlag(WrapStyle.AfterInfixOperator))
            {
                var leftSister = operationContext.Ast.GetLeftSisterNode(topInfixExpr);
                if (leftSister != Node.None)
                {
                    indentationColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, leftSister);
                    return leftSister;
                }
            }

            indentationColumn = 0;
            return Node.None;
        }

        /// <summary>
        /// Combines the configured infix-clause flags with AfterInfixOperator, which is added when
        /// the helper says the first element's initial wrap state is preserved.
        /// </summary>
        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var usedTemplate = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveFirstElementInitialWrapState(segmentNode, operationContext, this);
            var wrapStyle = usedTemplate ? WrapStyle.AfterInfixOperator : WrapStyle.None;

            // Because of |=, the setting can add flags but cannot remove the AfterInfixOperator
            // flag added above.
            wrapStyle |= operationContext.Settings.WrappingSettings.WrapInfixExpressionClause.Value;
            return wrapStyle;
        }

        /// <summary>
        /// Returns the nearest left sibling of the node or of its closest ancestor that has one;
        /// Node.None input returns Node.None.
        /// </summary>
        private Node GetPreviousNode(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node != Node.None)
            {
                var parent = node;
                var leftSister = operationContext.Ast.GetLeftSisterNode(node);
                while (leftSister == Node.None)
                {
                    parent = operationContext.Ast.GetParentNode(parent);
                    leftSister = operationContext.Ast.GetLeftSisterNode(parent);
                }

                return leftSister;
            }

            return Node.None;
        }

        /// <summary>
        /// Chooses the node whose line indentation serves as the base for multiline indentation, in
        /// one of three cases, and returns 0 for Node.None.
        /// </summary>
        private int GetBaseIndentation(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (segmentNode == Node.None)
            {
                return 0;
            }

            var nodeForIndentation = Node.None;

            var parent = operationContext.Ast.GetParentNode(segmentNode);
            var parent2 = operationContext.Ast.GetParentNode(parent);
            // For an argument of a chained method invocation, the base is the top of the chain if
            // it starts its line, else the invoked method's identifier node.
            var isNodeArgumentsClause = parent != Node.None && IsNodeArgumentsClause(parent, operationContext);
            if (isNodeArgumentsClause && csWrappingHelper.IsChainedMethodInvocation(parent2, operationContext))
            {
                var topInvocationParent = csWrappingHelper.GetTopInvocationParent(parent2, operationContext);
                if (WrappingProviderHelper<CSharpCodeStyleSettings>.IsFirstRealNodeOnLine(topInvocationParent, operationContext))
                {
                    nodeForIndentation = topInvocationParent;
                }
                else
                {
                    var methodInvocationIdentifierNode = csWrappingHelper.FindMethodInvocationIdentifierNode(parent2, operationContext);
                    nodeForIndentation = methodInvocationIdentifierNode;
                }
            }
            else if (parent != Node.None && InfixExpressionFormatter.IsTernaryOperator(operationContext.Ast, operationContext.Ast.GetParentNode(segmentNode)))
            {
                nodeForIndentation = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, segmentNode);
            }
            else
            {
                // Otherwise, the base is the first node on the line of whatever precedes the
                // segment, so indentation follows the line the expression starts on.
                var previousNode = GetPreviousNode(segmentNode, operationContext);
                nodeForIndentation = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, previousNode);
            }

            return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(nodeForIndentation, operationContext);
        }

        /// <summary>
        /// Climbs from the segment through infix ancestors and returns the first one that
        /// InfixExpressionFormatter reports as topmost. Stops with Node.None at the first non-infix
        /// node, or at once when the segment is not an infix expression.
        /// </summary>
        private Node GetTopInfixExpression(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None && operationContext.Ast.GetSyntaxTag(segmentNode) == (int)CSharpSyntaxTag.TAG_INFIXEXPR)
            {
                for (var node = segmentNode; node != Node.None && operationContext.Ast.GetSyntaxTag(node) == (int)CSharpSyntaxTag.TAG_INFIXEXPR; node = operationContext.Ast.GetParentNode(node))
                {
                    if (InfixExpressionFormatter.IsTopInfixExpression(operationContext.Ast, node))
                    {
                        return node;
                    }
                }
            }
            return Node.None;
        }

        /// <summary>
        /// Delegates to the helper, which takes the context first and the element second.
        /// </summary>
        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }

        private bool IsFirstWrapElement(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return wrapElement == GetFirstWrapElement(segmentNode, operationContext);
        }

        /// <summary>
        /// True when the segment's parent is a ?: expression and the segment is one of the wrap
        /// elements that a new TernaryOperatorWrappingProvider reports for it.
        /// </summary>
        private bool IsSegmentNodeWrapElementOfTernaryOperator(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var parent = operationContext.Ast.GetParentNode(segmentNode);
            if (parent == Node.None)
            {
                return false;
            }

            var ternaryOperatorProvider = new TernaryOperatorWrappingProvider();
            if (InfixExpressionFormatter.IsTernaryOperator(operationContext.Ast, parent) &&
                ternaryOperatorProvider.GetWrapElements(parent, operationContext).Any(node => node == segmentNode))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the first element of a segment that is a ?: operand is excluded; the segment's
        /// later elements are still handled here.
        /// </summary>
        private bool ShouldWrapElementBeFormattedByInfixExpressionFormatter(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // when ?: is found, the infix expression wrapping provider(both) shouldn't process and wrap the nodes
            if (IsFirstWrapElement(wrapElement, node, operationContext)  && IsSegmentNodeWrapElementOfTernaryOperator(node, operationContext))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shared helper for the chained-invocation lookups in GetBaseIndentation.
        /// </summary>
        private readonly CSharpWrappingHelper csWrappingHelper = new CSharpWrappingHelper();

        /// <summary>
        /// True only for a node whose tag is TAG_ARGUMENTS.
        /// </summary>
        private bool IsNodeArgumentsClause(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            int tag = operationContext.Ast.GetSyntaxTag(node);
            return tag == (int)CSharpSyntaxTag.TAG_ARGUMENTS;
        }
    }
}
