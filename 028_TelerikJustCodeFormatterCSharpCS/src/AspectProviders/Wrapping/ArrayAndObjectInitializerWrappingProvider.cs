/*
 * Decides when the elements between the braces of an initializer block are wrapped onto their own
 * lines, unwrapped back, and how far each wrapped element is indented. Elements are the block's
 * children minus synthetic nodes, braces and commas. Each query recomputes the wrap style from the
 * object-initializer wrapping setting and hands most of the decision to the shared WrapProvider
 * helper, passing this instance back so the helper can call into it. The class keeps no state, and
 * every answer is derived from the syntax tree and the modification maintainer in the operation
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.AspectFormatters;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;
using Telerik.JustCode.Formatter.CSharp.CSharpSyntaxInfo;
using Telerik.JustCode.OperationConstants;
using Telerik.JustCode.OperationConstants.Settings.CSharp.CodeStyle;


namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping
{
    using Telerik.JustCode.FormatterSettings;

    using WrapProvider = WrappingProviderHelper<CSharpCodeStyleSettings>;

    /// <summary>
    /// Implements the C# wrapping provider contract for initializer blocks, whose expected child
    /// layout is open brace first, close brace last, with elements and commas in between.
    /// </summary>
    internal class ArrayAndObjectInitializerWrappingProvider : IWrappingProvider<CSharpCodeStyleSettings>
    {
        #region Public methods

        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Every wrapped element that spans several lines gets indented, whatever the element
            // or context.
            return true;
        }

        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            // A block that is not to be formatted as a single-line block is never reported as
            // needing wrapping, unless ShouldFormatSingleLineBlock finds its fallback case.
            if (!this.ShouldFormatSingleLineBlock(segmentNode, operationContext))
            { 
                return false;
            }
            var wrapElements = this.GetWrapElements(segmentNode, operationContext);
            // One element that needs either a pre-wrap or a normal wrap is enough to mark the
            // whole segment, and both checks use the fixed line indentation getter rather than a
            // caller-supplied one.
            return wrapElements.Any(element => this.ShouldPreWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed) || this.ShouldWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed, false));
        }

        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Unwrapping starts at the same node where wrapping starts: the first child that is
            // not synthetic, a brace or a comma, or Node.None when the block has no such child.
            return this.GetFirstWrapElement(segmentNode, operationContext);
        }

        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            // Preservation is judged against the element's anchor: the open brace for the first
            // element, the preceding element for the others.
            var preserveInitialWrapState = WrapProvider.ShouldPreserveInitialWrapState(wrapElement, this.GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);
            if (preserveInitialWrapState)
            {
                return true;
            }

            var wrapStyle = this.GetWrapStyle(node, operationContext);
            // The final true tells the helper this is the pre-wrap pass, unlike the false passed
            // from ShouldWrapElement.
            return WrapProvider.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, true);
        }

        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            // An element that already starts its line needs no further wrap, so it is not wrapped
            // a second time.
            if (this.IsElementWrapped(wrapElement, operationContext))
            {
                return false;
            }

            var wrapStyle = this.GetWrapStyle(node, operationContext);
            return WrapProvider.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, false);
        }

        public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Only a close brace in the last child position is returned; a block ending in
            // anything else yields Node.None.
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
            {
                var lastChild = operationContext.Ast.GetLastChildNode(segmentNode);
                if (lastChild != Node.None)
                {
                    if (operationContext.Ast.GetSyntaxTag(lastChild) == (uint)CSharpSynthTags.CLOSE_BRACE)
                    {
                        return lastChild;
                    }
                }
            }

            return Node.None;
        }

        public bool SingleSpaceAfterUnWrap
        {
            // Also used in GetWrapElementIndentationSize, where it adds one column when the first
            // element is already wrapped.
            get { return true; }
        }
        #endregion

        #region Public helper methods

        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // An element counts as wrapped when the modification maintainer reports it as the
            // first node on its line.
            var firstNodeOnLine1 = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
            return firstNodeOnLine1 == wrapElement;
        }

        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            var wrapStyle = this.GetWrapStyle(node, operationContext);
            return WrapProvider.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
        }

        public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Braces, commas and synthetic nodes are separators, not elements; for "{ a, b }" only
            // a and b are returned. The query is lazy and is re-run on each enumeration.
            return operationContext.Ast.GetChildNodes(node).Where(childNode =>
                !operationContext.Ast.IsSyntheticNode(childNode) && //syntethic nodes are not elements
                operationContext.Ast.GetSyntaxTag(childNode) != (uint)CSharpSynthTags.OPEN_BRACE &&
                operationContext.Ast.GetSyntaxTag(childNode) != (uint)CSharpSynthTags.CLOSE_BRACE &&
                !(operationContext.Ast.GetSyntaxTag(childNode) == (uint)RealSyntaxTags.COMMA)
                );
        }

        /// <summary>
        /// Picks the node an element is wrapped after. For "{ a, b }", a maps to the open brace; b
        /// maps to the comma before it when getNodeForRealWrapOperation is true, otherwise to a.
        /// The segment node itself is the fallback.
        /// </summary>
        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            var segmentNode = operationContext.Ast.GetParentNode(wrapElement);
            // An element without a parent has no anchor at all.
            if (segmentNode == Node.None)
            {
                return Node.None;
            }

            var firstElement = this.GetFirstWrapElement(segmentNode, operationContext);
            if (wrapElement == firstElement)
            {
                var openBraceNode = this.GetOpenBraceNode(segmentNode, operationContext);
                if (openBraceNode != Node.None)
                {
                    return openBraceNode;
                }
            }

            if (getNodeForRealWrapOperation)
            {
                var previousComma = this.GetPreviousCommaNode(wrapElement, operationContext);
                if (previousComma != Node.None)
                {
                    return previousComma;
                }
            }
            else
            {
                var wrapElements = this.GetWrapElements(segmentNode, operationContext);
                var previousWrapElement = WrapProvider.GetPreviousWrapElement(wrapElements, wrapElement, operationContext);

                if (previousWrapElement != Node.None)
                {
                    return previousWrapElement;
                }
            }
            
            return segmentNode;
        }

        public Node GetSecondWrapElement(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var elements = this.GetWrapElements(node, operationContext);
            // Count enumerates the lazy query once and ElementAt walks it again; fewer than two
            // elements gives Node.None.
            if (elements.Count() < 2)
            {
                return Node.None;
            }

            return elements.ElementAt(1);
        }

        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var wrapElements = this.GetWrapElements(segmentNode, operationContext);
            if (wrapElements.Any())
            {
                return wrapElements.First();
            }

            return Node.None;
        }

        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The first element unwraps back against its open brace (through the real-wrap
            // anchor), while later elements use the helper's default rule.
            var firstElement = this.GetFirstWrapElement(segmentNode, operationContext);
            if (wrapElement == firstElement)
            {
                return this.GetNodeForWrapElement(wrapElement, operationContext, true);
            }

            return WrapProvider.GetNodeForUnWrap(wrapElement, segmentNode, operationContext);
        }

        /// <summary>
        /// Returns a column delta to apply to the element's current indentation, not an absolute
        /// column.
        /// </summary>
        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            var wrapStyle = this.GetWrapStyle(segmentNode, operationContext);
            var wrapElementIndentation = WrapProvider.InferNodeIndentation(wrapElement, operationContext);

            var preserveInitialWrapState = WrapProvider.ShouldPreserveInitialWrapState(wrapElement, this.GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);

            // Block-style indentation: one indentation step past the base line. Example: base 8,
            // step 4, element now at 20 gives 8 + 4 - 20 = -8.
            if (wrapStyle.HasFlag(WrapStyle.WrapIfAllElementsExceedMaxLineLength) ||
                (preserveInitialWrapState && wrapStyle.HasFlag(WrapStyle.WrapAlways)))
            {
                var baseIndentation = this.GetBaseIndentation(wrapElement, segmentNode, operationContext, indentationSize);

                return baseIndentation + indentationSize - wrapElementIndentation;
            }

            // Column alignment: the element is lined up under the node chosen by
            // GetNodeForIndentationAtColumn.
            if (wrapStyle.HasFlag(WrapStyle.WrapIfLineWouldExceedMaxLineLength))
            {
                int indentationColumn;
                var nodeForIndentation = this.GetNodeForIndentationAtColumn(segmentNode, operationContext, out indentationColumn);
                if (nodeForIndentation == Node.None)
                {
                    // Without an anchor node to align to, the element is not shifted.
                    return 0;
                }

                var indentationOfThatNode = WrapProvider.InferNodeIndentation(nodeForIndentation, operationContext);

                // Example: anchor inferred at 10 and element at 4 gives 6, raised to 7 below if
                // the first element is already on its own line.
                var indentationSizeAtColumn = indentationOfThatNode - wrapElementIndentation;

                var firstWrapElement = this.GetFirstWrapElement(segmentNode, operationContext);
                if (this.IsElementWrapped(firstWrapElement, operationContext))
                {
                    indentationSizeAtColumn += this.SingleSpaceAfterUnWrap ? 1 : 0;
                }

                return indentationSizeAtColumn;
            }

            // Styles carrying neither of the flags above leave the indentation unchanged.
            return 0;
        }

        private Node GetNodeForIndentationAtColumn(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, out int indentationColumn)
        {
            var wrapStyle = this.GetWrapStyle(segmentNode, operationContext);
            // The helper's choice wins; the open brace is only a fallback for styles that include
            // WrapAlways_OR_WrapIfColumn.
            var nodeForIndentationAtColumn = WrapProvider.GetNodeForIndentationAtColumn(segmentNode, wrapStyle, operationContext, out indentationColumn, this);
            if (nodeForIndentationAtColumn != Node.None)
            {
                return nodeForIndentationAtColumn;
            }

            if (wrapStyle.HasFlag(WrapStyle.WrapAlways_OR_WrapIfColumn))
            {
                var openBraceNode = this.GetOpenBraceNode(segmentNode, operationContext);
                if (openBraceNode != Node.None)
                {
                    // The column reported is where the open brace ends.
                    indentationColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, openBraceNode);
                    return openBraceNode;
                }
            }

            // The out parameter must be assigned on every path, so the no-anchor case reports
            // column 0.
            indentationColumn = 0;
            return Node.None;
        }

        public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrapProvider.InferNodeIndentation(wrapElement, operationContext);
        }

        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // When the first element's initial wrap state is to be preserved,
            // WrapAlways_OR_WrapIfColumn is added on top of the configured style; otherwise only
            // the configured style applies.
            var shouldPreserveInitialWrapState = WrapProvider.ShouldPreserveFirstElementInitialWrapState(segmentNode, operationContext, this);
            var wrapStyle = shouldPreserveInitialWrapState ? WrapStyle.WrapAlways_OR_WrapIfColumn : WrapStyle.DontWrap;

            wrapStyle |= operationContext.Settings.WrappingSettings.WrapObjectInitializerClause.Value;

            return wrapStyle;
        }

        #endregion

        #region Private helper methods

        private Node GetPreviousCommaNode(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Only the immediate left sibling is checked, so a comment or other node between comma
            // and element gives Node.None.
            var previousCommaNode = operationContext.Ast.GetLeftSisterNode(wrapElement);
            if (previousCommaNode != Node.None && operationContext.Ast.GetSyntaxTag(previousCommaNode) == (uint)CSharpSynthTags.COMMA)
            {
                return previousCommaNode;
            }

            return Node.None;
        }

        private Node GetOpenBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The open brace is recognised only as the first child of the segment.
            var firstChild = operationContext.Ast.GetFirstChildNode(segmentNode);
            if (firstChild != Node.None && operationContext.Ast.GetSyntaxTag(firstChild) == (uint)CSharpSynthTags.OPEN_BRACE)
            {
                return firstChild;
            }

            return Node.None;
        }

        private int GetBaseIndentation(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            // Base indentation is that of the first node on the line holding the segment's parent,
            // so a block opened mid-line indents relative to the start of that line. No parent or
            // no such node gives 0.
            var parent = operationContext.Ast.GetParentNode(segmentNode);
            if (parent != Node.None)
            {
                var firstChildOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, parent);

                if (firstChildOnLine != Node.None)
                {
                    return WrapProvider.InferNodeIndentation(firstChildOnLine, operationContext);
                }
            }

            return 0;
        }

        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrapProvider.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }

        private bool ShouldFormatSingleLineBlock(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var openBraceNode = this.GetOpenBraceNode(segmentNode, operationContext);
            // The last child is taken as the closing brace without checking its tag, unlike
            // GetLastElementToBeUnwrapped.
            var closeBraceNode = operationContext.Ast.GetLastChildNode(segmentNode);
            if (!AspectFormatterInteropHelper.ShouldFormatSingleLineBlock(segmentNode, openBraceNode, closeBraceNode, true, operationContext))
            {
                var wrapElements = GetWrapElements(segmentNode, operationContext);
                // Fallback: a block made up only of field initializers is still formatted when it
                // has at least two of them; an empty block or a single element gives false.
                return wrapElements.Count() > 1 &&
                       wrapElements.All(wrapElement =>
                       {
                           return operationContext.Ast.GetSyntaxTag(wrapElement) == (uint) CSharpSynthTags.FIELD_INITIALIZER;
                       }); 
            } 
            return true;
        }

        #endregion
    }
}
