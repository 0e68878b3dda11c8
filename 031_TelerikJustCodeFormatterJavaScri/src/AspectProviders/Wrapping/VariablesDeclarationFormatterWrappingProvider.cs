/*
 * Decides where a JavaScript variables declaration statement is broken onto new lines and how far
 * the moved declarators are indented, as an IWrappingProvider used by the formatter. The wrap
 * elements are the VariableDeclarationNode children of the segment node minus the first one, so
 * the first declarator stays on the statement's line. A declarator counts as wrapped when it is
 * the first node on its line. An unwrapped one is wrapped only when WrappingProviderHelper reports
 * that the line exceeds the maximum width. The style is fixed to Indented | SwitchToIndented, and
 * most geometry and unwrap decisions go to WrappingProviderHelper, which gets this provider passed
 * back to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.JavaScript;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Wrapping
{
    /// <summary>
    /// Manages new line wrapping and indentation of variables declaration statement.
    /// </summary>
    internal class VariablesDeclarationFormatterWrappingProvider : IWrappingProvider<JavaScriptCodeStyleSettings>
    {
        /// <summary>
        /// Returns true unconditionally, so a wrap element spanning several lines is always
        /// indented.
        /// </summary>
        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return true;
        }

        /// <summary>
        /// Uses the maintainer's fixed line indentation as the indentation source. Because
        /// ShouldPreWrapElement is always false, the result is true only when some declarator after
        /// the first is not at a line start and pushes past the width limit.
        /// </summary>
        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var wrapCodeElements = GetWrapElements(segmentNode, operationContext);
            return wrapCodeElements.Any(element => this.ShouldPreWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed)
                || this.ShouldWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed, false));
        }

        /// <summary>
        /// Unwrapping starts from the same element wrapping does, the second declarator.
        /// </summary>
        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return this.GetFirstWrapElement(segmentNode, operationContext);
        }

        /// <summary>
        /// Pre-wrapping, breaking before an element, is never requested for declarations.
        /// </summary>
        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            return false;
        }

        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            // A declarator already at the start of its line is left alone, so repeated formatting
            // does not wrap it again. wrapInitiallyWrappedElementsOnly is not consulted.
            if (IsElementWrapped(wrapElement, operationContext))
                return false;

            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ExceedsMaxLineWidth(node, wrapElement, operationContext, indentationSize, getLineIndentation, this);
        }

        /// <summary>
        /// Returns the segment's last child of any kind, not only a declarator. A Node.None or
        /// childless segment yields Node.None.
        /// </summary>
        public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
                return operationContext.Ast.GetLastChildNode(segmentNode);
            return Node.None;
        }

        /// <summary>
        /// Always true; GetWrapElementIndentationSize uses it to add one column in the
        /// column-aligned case.
        /// </summary>
        public bool SingleSpaceAfterUnWrap { get { return true; } }

        /// <summary>
        /// For example, in "var a = 1,\n    b = 2;" the node for b is first on its line, so b
        /// counts as wrapped.
        /// </summary>
        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var firstLeftElement = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
            return firstLeftElement == wrapElement;
        }

        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            var wrapStyle = GetWrapStyle(node, operationContext);
            // The style passed in always comes from GetWrapStyle, so the helper always sees
            // Indented | SwitchToIndented.
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
        }

        public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // Only declarator children are kept; other children of the statement are ignored. For
            // "var a = 1, b = 2, c = 3;" the matches are a, b and c.
            var matchedElements = operationContext.Ast.GetChildNodes(node).Where(child => operationContext.Ast.GetSyntaxTag(child) == SyntaxTag.VariableDeclarationNode);
            // Skipping the first match leaves b and c in that example. A single declarator gives
            // an empty sequence, so nothing is ever wrapped.
            return matchedElements.Skip(1);
        }

        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            // The node returned is the element's left sister, the sibling just before the wrap
            // element.
            var rightSisterInitialization = operationContext.Ast.GetLeftSisterNode(wrapElement);
            return rightSisterInitialization;
        }

        public Node GetSecondWrapElement(Node node, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var wrapCodeElements = GetWrapElements(node, operationContext);
            // The lazy query is enumerated again by Count and ElementAt. With a, b, c this returns
            // c; with only a, b it returns Node.None.
            if (wrapCodeElements.Count() >= 2)
            {
                return wrapCodeElements.ElementAt(1);
            }
            return Node.None;
        }

        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var wrapCodeElements = GetWrapElements(segmentNode, operationContext);
            if (wrapCodeElements.Any())
            {
                return wrapCodeElements.First();
            }
            return Node.None;
        }

        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            var firstWrapElement = this.GetFirstWrapElement(segmentNode, operationContext);
            // Only the first wrap element uses its own left sister as the unwrap node; later
            // elements get theirs from the helper.
            if (wrapElement == firstWrapElement)
                return this.GetNodeForWrapElement(wrapElement, operationContext, true);

            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetNodeForUnWrap(wrapElement, segmentNode, operationContext);
        }

        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            // GetWrapStyle always includes Indented, so the first branch is the one taken.
            WrapStyle styleToUse = GetWrapStyle(segmentNode, operationContext);
            var wrapElementIndentation = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
            if (styleToUse.HasFlag(WrapStyle.Indented))
            {
                int baseIndentation = GetBaseIndentation(wrapElement, segmentNode, operationContext, indentationSize);
                // The value is an offset from the element's current indentation. For example, the
                // statement line starts at column 4, the indentation size is 4 and the declarator
                // sits at 8, so 4 + 4 - 8 = 0 and it stays put. At 10 it would be -2.
                return baseIndentation + indentationSize - wrapElementIndentation;
            }
            if (styleToUse.HasFlag(WrapStyle.AlignedWithColumn))
            {
                int wrapIndentatioColumn;
                // If the helper finds no node to align with, the offset is 0.
                var node = GetNodeForIndentationAtColumn(segmentNode, operationContext, out wrapIndentatioColumn);
                if (node == Node.None)
                    return 0;
                var indentationColumn = WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(node, operationContext);
                var result = indentationColumn - wrapElementIndentation;
                var firstWrapElement = GetFirstWrapElement(segmentNode, operationContext);
                // When the first wrap element is itself at a line start, one column is added
                // because SingleSpaceAfterUnWrap is true.
                if (IsElementWrapped(firstWrapElement, operationContext))
                    result += SingleSpaceAfterUnWrap ? 1 : 0;
                return result;
            }
            return 0;
        }

        private Node GetNodeForIndentationAtColumn(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, out int indentationColumn)
        {
            var styleToUse = GetWrapStyle(segmentNode, operationContext);
            var nodeFromParent = WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetNodeForIndentationAtColumn(segmentNode, styleToUse, operationContext, out indentationColumn, this);
            // The helper's node and the column it set are passed through unchanged when a node is
            // found.
            if (nodeFromParent != Node.None)
                return nodeFromParent;

            // The out column is reset to 0 so callers never see a value left by a failed lookup.
            indentationColumn = 0;
            return Node.None;
        }

        public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
        }

        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // This is the same for every segment and ignores the settings in operationContext.
            return WrapStyle.Indented | WrapStyle.SwitchToIndented;
        }

        private int GetBaseIndentation(Node wrapElement, Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext, ushort indentationSize)
        {
            // The base is the indentation of the first node on the line holding the segment node,
            // which is normally the line where the statement begins. If there is no such node the
            // base is 0.
            var lineFirstNode = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, segmentNode);
            if (lineFirstNode != Node.None)
            {
                return WrappingProviderHelper<JavaScriptCodeStyleSettings>.InferNodeIndentation(lineFirstNode, operationContext);
            }

            return 0;
        }

        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // The limit for an element comes entirely from the helper; this provider adds no rule
            // for declarations.
            return WrappingProviderHelper<JavaScriptCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }
    }
}
