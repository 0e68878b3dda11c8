/*
 * Supplies the wrapping rules for a parenthesized statement in the C# formatter. The wrap elements
 * are the statement's children, minus those with the two syntax tags held in the constants. The
 * style is always multiline, and ShouldWrapElement never asks for new wrapping. Instead, when code
 * wrapping is enabled, existing line breaks are preserved and every element may be unwrapped. Each
 * element is anchored to the wrap element before it; the first element is anchored to its left
 * sister or to the statement itself. Indentation is measured from the first node on the
 * statement's line.
 */
using System;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping
{
    internal class ParenthesizedStatementWrappingProvider : IWrappingProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Children carrying either of these syntax tags are filtered out in GetWrapElements, so
        /// the first, second and last wrap elements are picked from the remaining children only.
        /// </summary>
        private const int OpeningSyntaxTag = 154;
        private const int ClosingSyntaxTag = 155;

        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return true;
        }

        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            return true;
        }

        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrapStyle.Multiline;
        }

        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // NOTE: This assumes that the way we do the wrapping we have first on same line.
            return GetFirstWrapElement(segmentNode, operationContext);            
        }

        /// <summary>
        /// The initial wrap state is checked against the anchor node given by
        /// GetNodeForWrapElement, and the answer is always false while code wrapping is disabled.
        /// </summary>
        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            if ((bool)operationContext.Settings.WrappingSettings.EnableCodeWrapping)
            {
                bool result = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement,
                    GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);

                // Prohibit wrapping the ParenthesizedStatement if it's first element starts on 
                // the same line as the ParenthesizedStatement.
                if (result && wrapElement == GetFirstWrapElement(node, operationContext))
                {
                    // This is the statement's first child of any tag, not its first wrap element,
                    // so a skipped opening child is what gets located here.
                    Node firstChild = operationContext.Ast.GetFirstChildNode(node);

                    if (firstChild != Node.None)
                    {
                        Node firstInLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, firstChild);
                        // The state is preserved only when something else starts the line holding
                        // the first child. If the first child itself begins that line, or the
                        // statement node does, the result becomes false.
                        result = !(firstChild == firstInLine) && node != firstInLine;
                    }
                }

                return result;
            }

            return false;
        }

        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext,
            ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            return false;
        }

        /// <summary>
        /// Unlike the first and second wrap elements, this returns the raw last child, including
        /// one with a skipped tag, and gives Node.None for an empty or missing segment.
        /// </summary>
        public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None && operationContext.Ast.GetChildCount(segmentNode) > 0)
            {
                return operationContext.Ast.GetLastChildNode(segmentNode);
            }

            return Node.None;
        }

        public bool SingleSpaceAfterUnWrap
        {
            get { return true; }
        }

        /// <summary>
        /// An element counts as wrapped when it is the first node on its line. It also counts when
        /// it starts at the same location as that first node, as an enclosing node beginning at the
        /// same spot would.
        /// </summary>
        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node firstLineNode = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
            return firstLineNode == wrapElement ||
                operationContext.Ast.GetStartLocation(firstLineNode) == operationContext.Ast.GetStartLocation(wrapElement);
        }

        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext,
            ushort indentationSize, Func<int, int> getLineIndentation)
        {
            return (bool)operationContext.Settings.WrappingSettings.EnableCodeWrapping;
        }

        public System.Collections.Generic.IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Ast.GetChildNodes(node)
                .Where(ch => operationContext.Ast.GetSyntaxTag(ch) != OpeningSyntaxTag
                    && operationContext.Ast.GetSyntaxTag(ch) != ClosingSyntaxTag);
        }

        /// <summary>
        /// The anchor is the node the element would be broken away from. The first element uses its
        /// left sister, or its parent when it has none. Later elements use the previous wrap
        /// element, and the parent is the fallback. A node without a parent gives Node.None.
        /// </summary>
        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            Node segmentNode = operationContext.Ast.GetParentNode(wrapElement);

            if (segmentNode == Node.None)
            {
                return Node.None;
            }

            Node firstWrapElement = GetFirstWrapElement(segmentNode, operationContext);

            if (wrapElement == firstWrapElement)
            {
                Node result = operationContext.Ast.GetLeftSisterNode(wrapElement);

                if (result == Node.None)
                {
                    result = segmentNode;
                }

                return result;
            }

            // The sibling list is rebuilt from GetWrapElements, so the previous element is
            // searched among the filtered children only.
            Node previousWrapElement = WrappingProviderHelper<CSharpCodeStyleSettings>.GetPreviousWrapElement(this.GetWrapElements(segmentNode, operationContext), wrapElement, operationContext);

            if (previousWrapElement != Node.None)
            {
                return previousWrapElement;
            }

            return segmentNode;
        }

        /// <summary>
        /// Returns Node.None when fewer than two wrap elements exist; the filtered sequence is
        /// enumerated once to count and again to index.
        /// </summary>
        public Node GetSecondWrapElement(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            var wrapElements = this.GetWrapElements(node, operationContext);

            if (wrapElements.Count() >= 2)
            {
                return wrapElements.ElementAt(1);
            }

            return Node.None;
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

        /// <summary>
        /// The first element goes through GetNodeForWrapElement for a real wrap operation, so it
        /// unwraps toward its own anchor. Every other element goes to the shared helper.
        /// </summary>
        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node firstWrap = this.GetFirstWrapElement(segmentNode, operationContext);

            if (wrapElement == firstWrap)
            {
                return GetNodeForWrapElement(wrapElement, operationContext, true);
            }

            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetNodeForUnWrap(wrapElement, segmentNode, operationContext);
        }

        /// <summary>
        /// The result is the shift to apply rather than an absolute column. With a base of 8, an
        /// indentation size of 4 and an element currently at 6, it returns 8 + 4 - 6 = 6, which
        /// moves the element to column 12.
        /// </summary>
        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            int wrapElementIndentation = this.InferWrapElementIndentation(wrapElement, operationContext);
            int baseIndentationSize = this.GetBaseIndentation(segmentNode, operationContext);
            return baseIndentationSize + indentationSize - wrapElementIndentation;
        }

        /// <summary>
        /// The base is taken from whichever node starts the statement's line, so a statement that
        /// begins mid-line inherits that line's indentation.
        /// </summary>
        private int GetBaseIndentation(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node firstNodeOnLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, segmentNode);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(firstNodeOnLine, operationContext);
        }

        public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
        }

        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, wrapElement);
        }
    }
}
