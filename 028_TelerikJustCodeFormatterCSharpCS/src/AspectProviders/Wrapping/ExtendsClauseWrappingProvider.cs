/*
 * Decides how the base-type list that follows a colon is wrapped, unwrapped and indented, using
 * the extends-clause wrapping setting. Wrap elements are the SimpleBaseType children of the
 * segment node. The first one is whatever node sits right after a leading Colon child, and each
 * later one anchors on its preceding comma or on the previous base type. Most decisions go to
 * WrappingProviderHelper, which gets this provider passed back so it can call the element-finding
 * methods here. GetWrapStyle builds the style that every wrap, unwrap and indentation check reads.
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
    /// Wrapping provider for a segment node whose children are a colon followed by base types
    /// separated by commas.
    /// </summary>
    internal class ExtendsClauseWrappingProvider : IWrappingProvider<CSharpCodeStyleSettings>
    {
        #region IWrappingProvider<CSharpCodeStyleSettings> Members

        /// <summary>
        /// Wrapped base types that span several lines are always indented.
        /// </summary>
        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return true;
        }

        /// <summary>
        /// Every segment is reported as needing wrapping, so the per-element checks below make the
        /// real decision.
        /// </summary>
        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            return true;
        }

        /// <summary>
        /// Unwrapping starts from the same element that wrapping starts from: the node right after
        /// the colon.
        /// </summary>
        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return GetFirstWrapElement(segmentNode, operationContext);
        }

        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            // If the helper says the element's original line break should be kept, it is
            // pre-wrapped whatever the style. The anchor is looked up in non-real mode, so it is
            // the colon or the previous base type.
            if (WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement, GetNodeForWrapElement(wrapElement, operationContext, false), operationContext))
            {
                return true;
            }

            WrapStyle wrapStyle = this.GetWrapStyle(node, operationContext);
            // The final true marks this as the pre-wrap pass of the shared helper.
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, true);
        }

        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext,
            ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            // An element that already starts its line cannot be wrapped further, so it is skipped.
            if (this.IsElementWrapped(wrapElement, operationContext))
            {
                return false;
            }

            WrapStyle wrapStyle = this.GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, false);
        }

        public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // A missing or childless segment yields Node.None.
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
            {
                // The last SimpleBaseType child is the final element to unwrap, so ": A, B, C"
                // gives C. The lazy query is enumerated by both Any and Last.
                var predicateChildNodes = operationContext.Ast.GetChildNodes(segmentNode).Where(child => operationContext.Ast.GetSyntaxTag(child) == (ushort)CSSyntaxTags.SimpleBaseType);
                if (predicateChildNodes.Any())
                {
                    return predicateChildNodes.Last();
                }
            }
            return Node.None;
        }

        public bool SingleSpaceAfterUnWrap
        {
            get
            {
                // One space is left after an unwrap. The same flag adds one column when aligning
                // to the anchor in GetWrapElementIndentationSize.
                return true;
            }
        }

        public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
        }

        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node firstWrapElement = GetFirstWrapElement(segmentNode, operationContext);
            // The first base type unwraps against the colon. The others use the helper's general
            // rule.
            if (wrapElement == firstWrapElement)
            {
                return GetNodeForWrapElement(wrapElement, operationContext, true);
            }

            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetNodeForUnWrap(wrapElement, segmentNode, operationContext);
        }

        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            // If we are here, the element must have parent.
            Node parentNode = operationContext.Ast.GetParentNode(wrapElement);
            // Only the node directly after the colon anchors on the colon. If there is no colon,
            // or this is a later element, the checks below apply.
            Node firstWrapElement = GetFirstWrapElement(parentNode, operationContext);
            if (wrapElement == firstWrapElement)
            {
                Node colonNode = GetColonNode(parentNode, operationContext);
                if (colonNode != Node.None)
                {
                    return colonNode;
                }
            }

            // For ": A, B" and element B, a real wrap anchors on the comma, while any other query
            // anchors on A. Either branch returns Node.None when nothing qualifies.
            if (getNodeForRealWrapOperation)
            {
                // Anchor the wrap on the preceding comma node.
                Node previousCommaNode = GetPreviousCommaNode(wrapElement, operationContext);
                if (previousCommaNode != Node.None)
                {
                    return previousCommaNode;
                }
            }
            else
            {
                Node previousWrapElementNode = WrappingProviderHelper<CSharpCodeStyleSettings>.GetPreviousWrapElement(GetWrapElements(parentNode, operationContext), wrapElement,
                    operationContext);
                if (previousWrapElementNode != Node.None)
                {
                    return previousWrapElementNode;
                }
            }

            return Node.None;
        }

        public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Only SimpleBaseType children count, so the colon and commas are excluded. The
            // sequence is re-evaluated on every enumeration.
            return operationContext.Ast.GetChildNodes(node).Where(childNode => operationContext.Ast.GetSyntaxTag(childNode) == (ushort)CSSyntaxTags.SimpleBaseType);
        }

        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, 
            ushort indentationSize, Func<int, int> getLineIndentation)
        {
            WrapStyle wrapStyle = this.GetWrapStyle(node, operationContext);
            // Unwrap decisions come from the helper, using the combined style from GetWrapStyle.
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
        }
        #endregion

        public Node GetSecondWrapElement(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            IEnumerable<Node> wrapElements = this.GetWrapElements(node, operationContext);
            // Count walks the whole sequence and ElementAt walks it again. Fewer than two base
            // types gives Node.None.
            if (wrapElements.Count() >= 2)
            {
                return wrapElements.ElementAt(1);
            }

            return Node.None;
        }

        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            WrapStyle wrapStyle = this.GetWrapStyle(segmentNode, operationContext);
            int columnOnConstructedLine = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
            bool preserveInitialWrapStyle = WrappingProviderHelper<CSharpCodeStyleSettings>.
                ShouldPreserveInitialWrapState(wrapElement, this.GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);

            // The result is a shift relative to the element's current column. With the parent at
            // column 4, an indent size of 4 and the element at column 2, it returns 4 + 4 - 2 = 6.
            // The same branch is used when the original break is preserved under BeforeComma.
            if (wrapStyle.HasFlag(WrapStyle.IndentByIndentSize) || (preserveInitialWrapStyle && wrapStyle.HasFlag(WrapStyle.BeforeComma)))
            {
                int baseIndentation = GetBaseIndentation(wrapElement, segmentNode, operationContext, indentationSize);
                return baseIndentation + indentationSize - columnOnConstructedLine;
            }
            else if (wrapStyle.HasFlag(WrapStyle.IndentByExtendsKeywordColumn))
            {
                int indentationColumn;
                // The anchor comes from the helper or, failing that, from the colon. With no
                // anchor the element is not moved.
                Node anchorNode = this.GetNodeForIndentationAtColumn(segmentNode, operationContext, out indentationColumn);

                if (anchorNode == Node.None)
                {
                    return 0;
                }

                int anchorNodeColumn = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(anchorNode, operationContext);

                // The shift aligns the element with the anchor's inferred column. With the anchor
                // at 10 and the element at 4 it is 6.
                int extraIndent = anchorNodeColumn - columnOnConstructedLine;
                Node firstWrapElement = this.GetFirstWrapElement(segmentNode, operationContext);
                // When the first base type starts its own line, one more column is added for the
                // single space, so the example above becomes 7.
                if (IsElementWrapped(firstWrapElement, operationContext))
                {
                    extraIndent += this.SingleSpaceAfterUnWrap ? 1 : 0;
                }

                return extraIndent;
            }

            // A style with neither indentation flag leaves the element where it is.
            return 0;
        }

        private int GetBaseIndentation(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            // The base column is the inferred indentation of the segment's parent, or 0 if there
            // is no parent.
            Node parentNode = operationContext.Ast.GetParentNode(segmentNode);
            if (parentNode != Node.None)
            {
                return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(parentNode, operationContext);
            }

            return 0;
        }

        private Node GetNodeForIndentationAtColumn(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, out int indentationColumn)
        {
            WrapStyle wrapStyle = this.GetWrapStyle(segmentNode, operationContext);
            // The helper's choice of anchor node wins whenever it returns one.
            Node wrapNode = WrappingProviderHelper<CSharpCodeStyleSettings>.GetNodeForIndentationAtColumn(segmentNode, wrapStyle, operationContext, out indentationColumn, this);
            if (wrapNode != Node.None)
            {
                return wrapNode;
            }

            // HasFlag with the combined value is true only when both AfterFirst and AfterAll are
            // set. Only then does the colon become the anchor, with its end column reported.
            if (wrapStyle.HasFlag(WrapStyle.AfterFirst | WrapStyle.AfterAll))
            {
                Node colonNode = GetColonNode(segmentNode, operationContext);
                if (colonNode != Node.None)
                {
                    indentationColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, colonNode);
                    return colonNode;
                }
            }

            // No anchor leaves the out column at 0.
            indentationColumn = 0;
            return Node.None;
        }

        private Node GetPreviousCommaNode(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Only the immediate left sibling is checked, so an element not preceded directly by a
            // comma gets Node.None.
            Node leftSisterNode = operationContext.Ast.GetLeftSisterNode(wrapElement);
            if (operationContext.Ast.GetSyntaxTag(leftSisterNode) == (ushort)CSSyntaxTags.Comma)
            {
                return leftSisterNode;
            }

            return Node.None;
        }

        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The first wrap element is the colon's right sibling, whatever its syntax tag.
            // Without a leading colon there is none.
            Node colonNode = GetColonNode(segmentNode, operationContext);
            if (colonNode != Node.None)
            {
                return operationContext.Ast.GetRightSisterNode(colonNode);
            }

            return Node.None;
        }

        private Node GetColonNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
            {
                // The colon is recognised only as the segment's first child.
                Node firstChildNode = operationContext.Ast.GetFirstChildNode(segmentNode);
                if (operationContext.Ast.GetSyntaxTag(firstChildNode) == (ushort)CSSyntaxTags.Colon)
                {
                    return firstChildNode;
                }
            }

            return Node.None;
        }

        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // An element counts as wrapped when it is the first node on its line, as reported by
            // the modifications maintainer.
            Node wrapElementLineFirstNode = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
            return wrapElementLineFirstNode == wrapElement;
        }

        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // When the helper says the first element's initial wrap state should be preserved,
            // AfterFirst and AfterAll are forced on. Otherwise the style starts from NoWrap.
            bool preserveInitialWrapStyle = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveFirstElementInitialWrapState(segmentNode, operationContext, this);
            WrapStyle wrapStyle = preserveInitialWrapStyle ? WrapStyle.AfterFirst | WrapStyle.AfterAll : WrapStyle.NoWrap;
            // The configured setting is OR-ed in, so it can add flags but never clear the forced
            // ones.
            wrapStyle = wrapStyle | ((StringBasedSettingsOption<WrapStyle>)operationContext.Settings.WrappingSettings.WrapClassDeclarationsExtendsClause).Value;
            return wrapStyle;
        }

        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The maximum end column comes straight from the shared helper.
            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }
    }
}
