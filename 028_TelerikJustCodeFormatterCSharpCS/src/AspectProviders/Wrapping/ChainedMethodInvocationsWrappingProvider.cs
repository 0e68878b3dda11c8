/*
 * Decides where a chain of member accesses is broken across lines and how far the broken lines are
 * indented, for the formatter's C# wrapping pass. The wrap elements are the CS_OP_DOT children of
 * a segment node, plus those of each enclosing parent accepted by the two predicates given to the
 * constructor. GetWrapStyle combines a default flag with the WrapMethodChainingCalls setting.
 * ShouldPreWrapElement and ShouldWrapElement read that style to force or suppress a wrap for each
 * dot, and ShouldWrapElement falls back to measuring the line against MaxLineLength.
 * GetWrapElementIndentationSize returns an indentation offset for a wrapped dot, and several
 * members pass their work to WrappingProviderHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping
{
    /// <summary>
    /// Stores only the two predicates passed to the constructor, so results depend entirely on the
    /// syntax tree and settings carried by the operation context.
    /// </summary>
    internal class ChainedMethodInvocationsWrappingProvider : IWrappingProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Tells whether a parent node continues the same chain; GetWrapElements and
        /// GetBaseIndentation use it to climb upward and GetNodeForIndentationAtColumn uses it to
        /// descend.
        /// </summary>
        private readonly Func<Node, SyntaxTree, bool> isSupportedParent;
        /// <summary>
        /// Stops GetWrapElements from gathering dots of a parent for which this returns false, even
        /// when isSupportedParent accepts that parent.
        /// </summary>
        private readonly Func<Node, bool> isNodeBetweenStartAndEndLine;

        public ChainedMethodInvocationsWrappingProvider(Func<Node, SyntaxTree, bool> isSupportedParent, Func<Node, bool> isNodeBetweenStartAndEndLine)
        {
            this.isSupportedParent = isSupportedParent;
            this.isNodeBetweenStartAndEndLine = isNodeBetweenStartAndEndLine;
        }

        /// <summary>
        /// Always true, so a wrap element that spans several lines is always indented.
        /// </summary>
        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return true;
        }

        /// <summary>
        /// Every segment is reported as needing wrapping; the real per-dot decision is made in
        /// ShouldWrapElement.
        /// </summary>
        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            return true;
        }

        /// <summary>
        /// Unwrapping starts at the same dot that wrapping treats as first, or Node.None when the
        /// chain has no dots.
        /// </summary>
        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return GetFirstWrapElement(segmentNode, operationContext);
        }

        /// <summary>
        /// Runs the same gates as ShouldWrapElement but never measures line width. The
        /// preserve-initial-state check comes first, so a preserved dot returns true even when the
        /// style has NeverUnwrap.
        /// </summary>
        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            bool shouldPreserveInitialWrapState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement, GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);
            if (shouldPreserveInitialWrapState)
            {
                return true;
            }

            // NeverUnwrap, or SmartWrap while code wrapping is switched off, suppresses any forced
            // wrap.
            var wrapStyle = GetWrapStyle(node, operationContext);
            if ((wrapStyle.HasFlag(WrapStyle.NeverUnwrap)) ||
                (wrapStyle.HasFlag(WrapStyle.SmartWrap) && !operationContext.Settings.WrappingSettings.EnableCodeWrapping.Value))
            {
                return false;
            }

            // The first dot stays on its line unless the style carries
            // WrapFirstElementIfMultipleElementsAreNotWrapped, which GetWrapStyle adds when the
            // helper says the first element's state is preserved.
            var firstWrapElement = GetFirstWrapElement(node, operationContext);
            if (wrapElement == firstWrapElement &&
                !wrapStyle.HasFlag(WrapStyle.WrapFirstElementIfMultipleElementsAreNotWrapped))
            {
                return false;
            }

            // Wrap-all-always forces every dot that passed the first-element gate onto a new line.
            if (wrapStyle.IsWrapAllAlways())
            {
                return true;
            }

            // With wrap-always, only one dot is forced. With the first-element flag that dot is
            // the first one; without it, the second. For dots .B, .C, .D, only .C is forced when
            // the flag is absent.
            if (wrapStyle.IsWrapAlways())
            {
                if (wrapStyle.HasFlag(WrapStyle.WrapFirstElementIfMultipleElementsAreNotWrapped))
                {
                    if (wrapElement == firstWrapElement)
                    {
                        return true;
                    }
                }
                else
                {
                    //// Always wrap second element.
                    var secondWrapElement = GetSecondWrapElement(node, operationContext);
                    if (secondWrapElement != Node.None && wrapElement == secondWrapElement)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            //// If element is already on a new line, do not wrap it.
            if (IsElementWrapped(wrapElement, operationContext))
            {
                return false;
            }

            // The gates match ShouldPreWrapElement except that there is no preserve-initial-state
            // check; a dot already at the start of a line was rejected above.
            var wrapStyle = GetWrapStyle(node, operationContext);
            if (wrapStyle.HasFlag(WrapStyle.NeverUnwrap) ||
                (wrapStyle.HasFlag(WrapStyle.SmartWrap) && !operationContext.Settings.WrappingSettings.EnableCodeWrapping.Value))
            {
                return false;
            }

            var firstWrapElement = GetFirstWrapElement(node, operationContext);
            if (wrapElement == firstWrapElement &&
                !wrapStyle.HasFlag(WrapStyle.WrapFirstElementIfMultipleElementsAreNotWrapped))
            {
                return false;
            }

            if (wrapStyle.IsWrapAllAlways())
            {
                return true;
            }

            if (wrapStyle.IsWrapAlways())
            {
                if (wrapStyle.HasFlag(WrapStyle.WrapFirstElementIfMultipleElementsAreNotWrapped))
                {
                    if (wrapElement == firstWrapElement)
                    {
                        return true;
                    }
                }
                else
                {
                    //// Always wrap second element.
                    var secondWrapElement = GetSecondWrapElement(node, operationContext);
                    if (secondWrapElement != Node.None && wrapElement == secondWrapElement)
                    {
                        return true;
                    }
                }
            }

            // With NoComplexWrap and SmartWrap, the dots on one line wrap as a group. The check
            // measures the rightmost dot that starts on the same line as this one, and it also
            // triggers when any dot in the chain is already wrapped.
            if (wrapStyle.HasFlag(WrapStyle.NoComplexWrap) && wrapStyle.HasFlag(WrapStyle.SmartWrap))
            {
                int wrapElementLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, wrapElement);
                var wrapElements = GetWrapElements(node, operationContext);
                // The chain sequence lists the segment's own dots before its parents' dots, so
                // Last picks the one that comes latest in that order among those starting on this
                // line.
                var lastWrapElement =
                    wrapElements.Last(w => operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, w) == wrapElementLine);

                //// If last element on initial line, exceeds max line length; wrap all elements.
                if (this.ExceedsMaxLineWidth(node, lastWrapElement, operationContext, indentationSize, getLineIndentation))
                {
                    return true;
                }

                //// If some of the elements is wrapped; wrap all.
                if (wrapElements.Any(e => this.IsElementWrapped(e, operationContext)))
                {
                    return true;
                }
            }

            // Otherwise each dot wraps on its own when the name that follows it would reach past
            // the limit.
            return this.ExceedsMaxLineWidth(node, wrapElement, operationContext, indentationSize, getLineIndentation);
        }

        /// <summary>
        /// Measures from the first node on the line to the end of the name after the dot, then adds
        /// the line's indentation. For example, with the first node at column 5, the name ending at
        /// column 80 and indentation 8, the width is 80 - 5 + 8 + 1 = 84, which exceeds a limit of
        /// 80. If any dot in the chain is already wrapped, it adds the wrapped-element indentation
        /// of the first dot on this line and tests the width again.
        /// </summary>
        private bool ExceedsMaxLineWidth(Node node, Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            Node identifierNode;
            int identifierEndColumn;
            int lineInitialIndentation;
            Node firstNodeOnLine;
            int firstNodeOnLineColumn;
            int lineWidth;
            IEnumerable<Node> wrapElements;
            bool existsWrappedElement;
            Node firstWrappedOnLineElement;
            int wrappedIndentation;

            var elementLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, wrapElement);
            // The name that belongs to the dot is the dot's right sister node.
            identifierNode = GetIdentifierNode(wrapElement, operationContext);

            identifierEndColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, identifierNode);

            lineInitialIndentation = getLineIndentation.Invoke(elementLine);
            firstNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
            firstNodeOnLineColumn = operationContext.ModificationsMaintainer.GetStartColumn(operationContext.Ast, firstNodeOnLine);
            lineWidth = identifierEndColumn - firstNodeOnLineColumn + lineInitialIndentation + 1;

            if (lineWidth > operationContext.Settings.WrappingSettings.MaxLineLength.Value)
            {
                return true;
            }

            wrapElements = GetWrapElements(node, operationContext);

            // Wrapped continuation lines receive extra indentation, so the line may overflow only
            // once that offset is counted.
            existsWrappedElement = wrapElements.Any(e => this.IsElementWrapped(e, operationContext));

            if (existsWrappedElement)
            {
                firstWrappedOnLineElement = wrapElements.First(e => operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, e) == elementLine);
                wrappedIndentation = this.GetWrapElementIndentationSize(firstWrappedOnLineElement, node, operationContext, indentationSize);

                lineWidth += wrappedIndentation;
            }

            if (lineWidth > operationContext.Settings.WrappingSettings.MaxLineLength.Value)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the sibling to the right of the dot, whose end column sets the line width
        /// measured above.
        /// </summary>
        private static Node GetIdentifierNode(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Ast.GetRightSisterNode(wrapElement);
        }

        /// <summary>
        /// The decision is made by the shared helper, using this chain's wrap style and this
        /// provider for any callbacks.
        /// </summary>
        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            var wrapStyle = GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldUnWrapElement(
                wrapElement,
                wrapStyle,
                node,
                operationContext,
                this);
        }

        /// <summary>
        /// The node a dot wraps against is the deepest rightmost leaf of the dot's left sister,
        /// which is the last token before the dot. The boolean argument does not change the result.
        /// </summary>
        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            Node leftSister = operationContext.Ast.GetLeftSisterNode(wrapElement);

            var result = FindLastNode(leftSister, operationContext.Ast);

            return result;
        }

        /// <summary>
        /// Follows last-child links downward until it reaches a childless node or a missing child.
        /// A node that is already a leaf is returned unchanged.
        /// </summary>
        private Node FindLastNode(Node node, SyntaxTree ast)
        {
            if (ast.GetChildCount(node) == 0)
            {
                return node;
            }

            Node result = node;

            for (var endNode = ast.GetLastChildNode(node); endNode != Node.None; endNode = ast.GetLastChildNode(endNode))
            {
                result = endNode;
                if (ast.GetChildCount(endNode) == 0)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns an offset relative to the dot's current indentation, not an absolute column. In
        /// the first branch, a base of 8, an indentationSize of 4 and a current inferred
        /// indentation of 4 give 8 + 4 - 4 = 8. Alignment with the previous declaration element
        /// gives the end column of the text before the first dot minus the indentation of the dot's
        /// line, and 0 when there is no such node or it starts its own line. Any other style gives
        /// 0.
        /// </summary>
        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var wrapStyle = GetWrapStyle(segmentNode, operationContext);
            int wrapElementIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);

            bool shouldPreserveInitialWrapState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement, GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);
            // Any one of these three conditions selects the one-step indentation from the base:
            // alignment with the first element, a preserved dot under NeverUnwrap, or code
            // wrapping switched off.
            if (wrapStyle.HasFlag(WrapStyle.AlignWrappedElementsWithFirstElement) || (shouldPreserveInitialWrapState && wrapStyle.HasFlag(WrapStyle.NeverUnwrap)) ||
                (!operationContext.Settings.WrappingSettings.EnableCodeWrapping.Value))
            {
                int linePendingIndentationLevel = GetBaseIndentation(segmentNode, operationContext);
                return linePendingIndentationLevel + indentationSize - wrapElementIndentation;
            }

            if (wrapStyle.HasFlag(WrapStyle.AlignWrappedElementsWithPreviousDeclarationElement))
            {
                int indentationColumn = -1;
                var declarationNode = this.GetNodeForIndentationAtColumn(segmentNode, operationContext, out indentationColumn);

                if (declarationNode == Node.None)
                {
                    return 0;
                }

                var firstNode = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, declarationNode);

                if (declarationNode == firstNode)
                {
                    return 0;
                }

                var declarationLineIndentation = operationContext.IndentationsMaintainer.GetIndentationForLineFixed(operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, wrapElement));

                return indentationColumn - declarationLineIndentation;
            }

            return 0;
        }

        /// <summary>
        /// Climbs from the segment while isSupportedParent holds and uses the topmost accepted
        /// ancestor's indentation. If the immediate parent is rejected, it uses the segment's own
        /// indentation.
        /// </summary>
        private int GetBaseIndentation(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var parent = operationContext.Ast.GetParentNode(segmentNode);
            Node topmostSupportedParent = Node.None;

            while (isSupportedParent(parent, operationContext.Ast))
            {
                topmostSupportedParent = parent;
                parent = operationContext.Ast.GetParentNode(parent);
            }

            if (topmostSupportedParent != Node.None)
            {
                return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(topmostSupportedParent, operationContext);
            }

            return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(segmentNode, operationContext);
        }

        /// <summary>
        /// Descends first-child links while nodes pass isSupportedParent, then takes the children
        /// of the deepest accepted node that come before its first dot. The end column of the last
        /// of those children becomes indentationColumn. The method returns the first child that was
        /// rejected, or Node.None when there are no such children.
        /// </summary>
        private Node GetNodeForIndentationAtColumn(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, out int indentationColumn)
        {
            var current = operationContext.Ast.GetFirstChildNode(segmentNode);
            var lastSupported = segmentNode;

            while (current != Node.None && isSupportedParent(current, operationContext.Ast))
            {
                lastSupported = current;
                current = operationContext.Ast.GetFirstChildNode(current);
            }

            // Despite the variable name, these are the children that precede the first CS_OP_DOT,
            // in tree order.
            var siblingsWithGreaterPosition = operationContext.Ast.GetChildNodes(lastSupported).TakeWhile(child => operationContext.Ast.GetSyntaxTag(child) != SyntaxTags.CS_OP_DOT);

            if (siblingsWithGreaterPosition.Any())
            {
                var lastSibling = siblingsWithGreaterPosition.Last();
                var lastLocation = operationContext.ModificationsMaintainer.GetEndLocation(operationContext.Ast, lastSibling);
                indentationColumn = lastLocation.Column;

                //// Lines number is 1-based but Lines collection is 0-based.
                indentationColumn = indentationColumn - (WrappingProviderHelper<CSharpCodeStyleSettings>.InferLineLeadingEmptySpaces(lastLocation.Line, operationContext) + 1);

                // Converts to the fixed indentation basis. An end column of 20 with 8 leading
                // spaces and a fixed indentation of 12 gives 20 - 9 + 12 = 23.
                indentationColumn = indentationColumn + operationContext.IndentationsMaintainer.GetIndentationForLineFixed(operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, lastSibling));

                return current;
            }
            else
            {
                indentationColumn = 0;
                return Node.None;
            }
        }

        /// <summary>
        /// Count runs the deferred dot query in full and Skip runs it again. Returns Node.None when
        /// the chain has fewer than two dots.
        /// </summary>
        public Node GetSecondWrapElement(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var wrapElements = GetWrapElements(node, operationContext);

            if (wrapElements.Count() > 1)
            {
                return wrapElements.Skip(1).First();
            }

            return Node.None;
        }

        /// <summary>
        /// Returns Node.None for a segment with no dots, and callers compare against that value.
        /// </summary>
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
        /// Builds a lazy query, so each enumeration walks the tree again. Union drops duplicate
        /// dots and keeps the segment's own dots ahead of its ancestors' dots. Recursion continues
        /// upward while the parent passes both constructor predicates.
        /// </summary>
        public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var currentLevelWraps =
                operationContext.Ast.GetChildNodes(node)
                .Where(n => operationContext.Ast.GetSyntaxTag(n) == SyntaxTags.CS_OP_DOT);

            var parent = operationContext.Ast.GetParentNode(node);

            if (isSupportedParent(parent, operationContext.Ast) && isNodeBetweenStartAndEndLine.Invoke(parent))
            {
                var nextLevelWraps = this.GetWrapElements(parent, operationContext);
                currentLevelWraps = currentLevelWraps.Union(nextLevelWraps);
            }

            return currentLevelWraps;
        }

        /// <summary>
        /// A dot counts as wrapped when it is the first node on its line. It also counts as wrapped
        /// when its left sister is a childless comment node that is itself first on the line.
        /// </summary>
        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var elementFirstNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);

            //// "." && "[" both should be treated as first elements if they are first nodes on line.
            if (elementFirstNodeOnLine == wrapElement)
            {
                return true;
            }

            var leftSister = operationContext.Ast.GetLeftSisterNode(wrapElement);

            if (leftSister == elementFirstNodeOnLine && operationContext.Ast.GetSyntaxTag(elementFirstNodeOnLine) == SyntaxTags.STAG_COMMENT && operationContext.Ast.GetChildCount(elementFirstNodeOnLine) == 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the last dot in chain order, or Node.None for a missing segment or a chain
        /// without dots.
        /// </summary>
        public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None)
            {
                IEnumerable<Node> wrapElements = this.GetWrapElements(segmentNode, operationContext);

                if (wrapElements.Any())
                {
                    return wrapElements.Last();
                }
            }

            return Node.None;
        }

        /// <summary>
        /// Unwrapping joins the dot back to the same last leaf before it that wrapping uses.
        /// </summary>
        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return GetNodeForWrapElement(wrapElement, operationContext, true);
        }

        /// <summary>
        /// ORs a default flag into the user's WrapMethodChainingCalls setting. The default is
        /// WrapFirstElementIfMultipleElementsAreNotWrapped when the helper preserves the first
        /// element's initial state, and UnwrapAllAPriory otherwise, so the setting can add flags
        /// but never remove the default.
        /// </summary>
        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var wrapInnerElementsIfFirstIfNotWrapAPriory = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveFirstElementInitialWrapState(
                segmentNode,
                operationContext,
                this);

            WrapStyle defaultWrapStyle = wrapInnerElementsIfFirstIfNotWrapAPriory ? WrapStyle.WrapFirstElementIfMultipleElementsAreNotWrapped : WrapStyle.UnwrapAllAPriory;

            var finalWrapStyle = defaultWrapStyle | operationContext.Settings.WrappingSettings.WrapMethodChainingCalls.Value;

            return finalWrapStyle;
        }

        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }

        /// <summary>
        /// Always true: an unwrapped dot is joined to the preceding text with a single space.
        /// </summary>
        public bool SingleSpaceAfterUnWrap
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Uses the same indentation inference that GetWrapElementIndentationSize subtracts in its
        /// first branch.
        /// </summary>
        public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
        }
    }
}
