/*
 * Decides where a JavaScript assignment may be broken across lines and how far the moved part is
 * indented. The only wrap element is the node right after the segment's first child tagged
 * Tokens.EQUAL, so a break falls between the '=' and the right-hand side.
 * DoesSegmentNodeNeedWrapping asks ShouldWrapElement about that element; it skips an element that
 * already starts its line and otherwise asks WrappingProviderHelper whether the line is too wide.
 * GetWrapStyle returns the same flags for every segment, and those flags steer the indentation and
 * unwrap calculations, which are mostly delegated to WrappingProviderHelper with this provider
 * passed back in.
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
using Telerik.JustCode.Formatter.JavaScript;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Wrapping
{
    /// <summary>
    /// Stateless: every answer is computed from the node arguments and the operation context, so
    /// one instance can serve any number of assignment segments.
    /// </summary>
    internal class AssignmentFormatterWrappingProvider : IWrappingProvider<JavaScriptCodeStyleSettings>
    {
        #region IWrappingProvider<JavaScriptCodeStyleSettings> Members

        /// <summary>
        /// Every wrap element is reported as needing indentation for its continuation lines,
        /// whatever the node or settings.
        /// </summary>
        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return true;
        }

        /// <summary>
        /// ShouldPreWrapElement always returns false, so the result rests on ShouldWrapElement,
        /// measured with the fixed per-line indentation from the indentations maintainer.
        /// </summary>
        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            IEnumerable<Node> wrapElelements = GetWrapElements(segmentNode, operationContext);

            return wrapElelements.Any(element => ShouldPreWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed) ||
                                                 ShouldWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed, false));
        }

        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return GetFirstWrapElement(segmentNode, operationContext);
        }

        /// <summary>
        /// Assignments are never broken before the wrap element, only at it.
        /// </summary>
        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            return false;
        }

        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            // An element that already begins its line needs no further wrapping, so it is never
            // wrapped twice.
            if (IsElementWrapped(wrapElement, operationContext))
            {
                return false;
            }

            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ExceedsMaxLineWidth(node, wrapElement, operationContext, indentationSize, getLineIndentation, this);
        }

        /// <summary>
        /// Yields the segment's last child, or Node.None when the segment is None or has no
        /// children.
        /// </summary>
        public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
            {
                return operationContext.Ast.GetLastChildNode(segmentNode);
            }

            return Node.None;
        }

        /// <summary>
        /// Also read by GetWrapElementIndentationSize, which adds one column when this is true and
        /// the first element is already wrapped.
        /// </summary>
        public bool SingleSpaceAfterUnWrap
        {
            get { return true; }
        }

        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // Uses the modifications maintainer, so pending line changes count when deciding which
            // node starts the line.
            var firstNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);

            return firstNodeOnLine == wrapElement;
        }

        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            // The style does not depend on the segment, so the helper always decides with the same
            // flags.
            var wrapStyle = GetWrapStyle(node, operationContext);

            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
        }

        /// <summary>
        /// Iterator yielding at most one element; for "x = a + b" it yields the node right after
        /// the '=' child, the one holding "a + b".
        /// </summary>
        public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            Node assignNode = GetAssignNode(node, operationContext);
            if (assignNode != Node.None)
            {
                yield return operationContext.Ast.GetRightSisterNode(assignNode);
            }
        }

        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            // Maps a wrap element back to the node the break attaches to: its parent, or that
            // parent's '=' child when one exists.
            Node equalsValueClauseNode = operationContext.Ast.GetParentNode(wrapElement);
            if (equalsValueClauseNode == Node.None)
            {
                return Node.None;
            }

            var assignNode = GetAssignNode(equalsValueClauseNode, operationContext);

            if (assignNode != Node.None)
            {
                return assignNode;
            }

            return equalsValueClauseNode;
        }

        /// <summary>
        /// An assignment has a single wrap element, so there is never a second one.
        /// </summary>
        public Node GetSecondWrapElement(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return Node.None;
        }

        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // GetWrapElements is lazy, so Any and First each run it again and call GetAssignNode
            // twice.
            IEnumerable<Node> wrapElements = GetWrapElements(segmentNode, operationContext);
            if (wrapElements.Any())
            {
                return wrapElements.First();
            }

            return Node.None;
        }

        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var firstWrapElement = GetFirstWrapElement(segmentNode, operationContext);

            // The first element is the only one this provider yields, so its unwrap node is the
            // '=' from GetNodeForWrapElement; any other element is left to the helper.
            if (wrapElement == firstWrapElement)
            {
                return GetNodeForWrapElement(wrapElement, operationContext, true);
            }

            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetNodeForUnWrap(wrapElement, segmentNode, operationContext);
        }

        /// <summary>
        /// Returns a shift, the target column minus the element's inferred current indentation, not
        /// an absolute column.
        /// </summary>
        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var wrapStyle = GetWrapStyle(segmentNode, operationContext);

            int wrapElementBaseIndentation = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
            // GetWrapStyle always includes ExplicitlyIndented, so this branch is taken. Example:
            // the segment's line starts at 4, indentationSize is 4, the element now sits at 12,
            // giving 4 + 4 - 12 = -4.
            if (wrapStyle.HasFlag(WrapStyle.ExplicitlyIndented))
            {
                int baseIndentation = GetBaseIndentation(wrapElement, segmentNode, operationContext, indentationSize);
                return baseIndentation + indentationSize - wrapElementBaseIndentation;
            }
            else if (wrapStyle.HasFlag(WrapStyle.FixedIndentation))
            {
                int elementIndentationColumn;
                Node nodeForIdentationAtColumn = GetNodeForIndentationAtColumn(segmentNode, operationContext, out elementIndentationColumn);

                if (nodeForIdentationAtColumn == Node.None)
                {
                    return 0;
                }

                int localBaseIndentation = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(nodeForIdentationAtColumn, operationContext);

                int result = localBaseIndentation - wrapElementBaseIndentation;

                Node firstWrapElement = GetFirstWrapElement(segmentNode, operationContext);
                // When the first wrap element already starts its line, one extra column matches
                // the single space kept after an unwrap.
                if (IsElementWrapped(firstWrapElement, operationContext))
                {
                    result += SingleSpaceAfterUnWrap ? 1 : 0;
                }

                return result;
            }

            return 0;
        }

        /// <summary>
        /// Wraps the helper lookup so that the out column is reset to 0 whenever no node is found.
        /// </summary>
        private Node GetNodeForIndentationAtColumn(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, out int indentationColumn)
        {
            var wrapStyle = GetWrapStyle(segmentNode, operationContext);
            var result = WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetNodeForIndentationAtColumn(segmentNode, wrapStyle, operationContext, out indentationColumn, this);

            if (result != Node.None)
            {
                return result;
            }

            indentationColumn = 0;
            return Node.None;
        }

        public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
        }

        /// <summary>
        /// Flags are the same for every segment and do not read the code style settings.
        /// </summary>
        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            WrapStyle wrapStyle = WrapStyle.AlignWithCustomIndentation |
                                  WrapStyle.ExplicitlyIndented;
            return wrapStyle;
        }

        private Node GetAssignNode(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // Picks the first child whose syntax tag equals Tokens.EQUAL; the order of children
            // decides which one is used when several match.
            var assignNode = operationContext.Ast.GetChildNodes(segmentNode)
                .Where(child => operationContext.Ast.GetSyntaxTag(child) == (ushort)Tokens.EQUAL);

            if (assignNode.Any())
            {
                return assignNode.First();
            }

            // Node.None here makes GetWrapElements yield nothing, so a segment without '=' is
            // never wrapped.
            return Node.None;
        }

        private int GetBaseIndentation(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            // Base indentation is that of the first node on the line where the segment starts,
            // after pending modifications are taken into account.
            Node firstNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, segmentNode);

            if (firstNodeOnLine != Node.None)
            {
                return WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(firstNodeOnLine, operationContext);
            }

            // No node found on the line gives base 0, so the explicit branch then indents by
            // indentationSize alone.
            return 0;
        }

        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // Delegated so the width limit for this element follows the same rule as other
            // providers using the helper.
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }

        #endregion
    }
}
