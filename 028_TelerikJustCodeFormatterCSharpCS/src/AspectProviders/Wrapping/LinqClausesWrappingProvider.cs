/*
 * Decides when the clauses of a C# LINQ query are moved onto their own lines or joined back, and
 * how far a moved clause is indented. The wrap elements are the first child of each child of a
 * segment node. The node an element follows is found by walking up to its clause and taking the
 * clause's left sister. Wrap and unwrap decisions combine the WrapLinqClauses setting with an
 * optional align-with-first flag and are handed to WrappingProviderHelper, which receives this
 * provider as a parameter. Line positions and indentation are read through the context's
 * modifications maintainer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Telerik.JustCode.CodeStyleSettings;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping
{
    /// <summary>
    /// Holds no fields, so every answer is computed from the tree and the operation context passed
    /// into each call.
    /// </summary>
    internal class LinqClausesWrappingProvider : IWrappingProvider<CSharpCodeStyleSettings>
    {
        public bool ShouldIndentMultilineWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return true;
        }

        public bool SingleSpaceAfterUnWrap
        {
            get { return true; }
        }
        /// <summary>
        /// An element counts as wrapped when it starts its line, meaning the first node on its line
        /// begins at the element's own start location. For example, a clause that follows another
        /// clause on the same line is not wrapped.
        /// </summary>
        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node firstNodeOnTheLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
            return operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, firstNodeOnTheLine) == operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, wrapElement);
        }
        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            // A preserved initial wrap state overrides the configured style. Otherwise the helper
            // decides in pre-wrap mode, which is the final true argument.
            bool preserveWrapState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement, GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);
            if (preserveWrapState)
            {
                return true;
            }

            WrapStyle wrapStyle = GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, true);
        }

        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            // An element that already starts a line never gets another line break.
            if (IsElementWrapped(wrapElement, operationContext))
            {
                return false;
            }

            // The same helper is used here with the final argument false, the non-pre-wrap mode.
            WrapStyle wrapStyle = GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldWrapElement(wrapElement, node, wrapStyle, operationContext, indentationSize, getLineIndentation, this, false);
        }

        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            WrapStyle wrapStyle = GetWrapStyle(node, operationContext);
            // Unwrapping is decided by the helper from the same combined style that is used for
            // wrapping.
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
        }

        public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Each child of the segment is one clause, and its first child is the element that
            // moves. A segment with three clauses therefore yields three elements. Iteration is
            // lazy, so every caller walks the tree again.
            foreach (Node childNode in operationContext.Ast.GetChildNodes(node))
            {
                yield return operationContext.Ast.GetFirstChildNode(childNode);
            }
        }

        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            // The parent is the element's clause and the grandparent is the segment. Node.None is
            // returned when either ancestor is missing.
            Node parentNode = operationContext.Ast.GetParentNode(wrapElement);
            Node parentsParentNode = operationContext.Ast.GetParentNode(parentNode);
            if (parentsParentNode == Node.None)
            {
                return Node.None;
            }

            Node firstWarpElement = GetFirstWrapElement(parentsParentNode, operationContext);
            // The first element has no earlier clause in its segment, so it follows whatever lies
            // left of the segment's parent. Every later element follows the clause before its own.
            if (wrapElement == firstWarpElement)
            {
                Node parentsParentsParentNode = operationContext.Ast.GetParentNode(parentsParentNode);
                if (parentsParentsParentNode == Node.None)
                {
                    return Node.None;
                }

                return operationContext.Ast.GetLeftSisterNode(parentsParentsParentNode);
            }
            else
            {
                return operationContext.Ast.GetLeftSisterNode(parentNode);
            }
        }

        public Node GetSecondWrapElement(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            IEnumerable<Node> wrapElements = GetWrapElements(node, operationContext);
            // Count and ElementAt each restart the lazy enumeration. Fewer than two elements gives
            // Node.None.
            if (wrapElements.Count() >= 2)
            {
                return wrapElements.ElementAt(1);
            }

            return Node.None;
        }

        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // A segment without children yields no elements, so Node.None is returned.
            IEnumerable<Node> wrapElements = GetWrapElements(segmentNode, operationContext);
            if (wrapElements.Any())
            {
                return wrapElements.First();
            }

            return Node.None;
        }

        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Unwrapping reattaches an element after the same node it was wrapped after.
            return GetNodeForWrapElement(wrapElement, operationContext, true);
        }

        /// <summary>
        /// Returns the number of columns to add to the element's current inferred indentation, not
        /// an absolute column. The result can be negative.
        /// </summary>
        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            WrapStyle wrapStyle = GetWrapStyle(segmentNode, operationContext);
            int wrapElementIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(wrapElement, operationContext);
            bool preserveWrapState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveInitialWrapState(wrapElement, GetNodeForWrapElement(wrapElement, operationContext, false), operationContext);
            // Always-wrap, or pre-wrap with a preserved wrap state, indents one level past the
            // line holding the segment's grandparent. For example, base 8, indentation size 4 and
            // current indentation 6 give 8 + 4 - 6 = 6.
            if (wrapStyle.HasFlag(WrapStyle.WrapAlways) || (preserveWrapState && wrapStyle.HasFlag(WrapStyle.PreWrap)))
            {
                int baseIdentation = GetBaseIndentation(segmentNode, operationContext);
                return baseIdentation + indentationSize - wrapElementIndentation;
            }
            else if (wrapStyle.HasFlag(WrapStyle.WrapIfLongerThanMaxLineWidth))
            {
                int nodeSize = 0;

                Node alignmentBase = Node.None;
                
                Node firstWrapElement = GetFirstWrapElement(segmentNode, operationContext);
                // A later element lines up under the first element, unless alignment with the
                // first is requested and that first element already starts a line.
                if (wrapElement != firstWrapElement)
                {
                    if (!wrapStyle.HasFlag(WrapStyle.alignWrappedValuesWithFirst) || !IsElementWrapped(firstWrapElement, operationContext))
                    {
                            alignmentBase = firstWrapElement;
                    }
                }

                // This branch covers the first element itself, or a later element when alignment
                // with an already wrapped first element is requested. The element then lines up
                // just past the node the first element follows. For example, that node at
                // indentation 10 and 6 columns wide, with current indentation 4, gives 10 - 4 + 6
                // = 12.
                if (alignmentBase == Node.None)
                {
                    alignmentBase = GetNodeForWrapElement(firstWrapElement, operationContext, true);
                    nodeSize = GetNodeSize(alignmentBase, operationContext);
                }

                // With no preceding node there is nothing to align to, so the indentation stays as
                // it is.
                if (alignmentBase == Node.None)
                {
                    return 0;
                }

                int baseElementIndentation = WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(alignmentBase, operationContext);
                return baseElementIndentation - wrapElementIndentation + nodeSize;
            }
            else
            {
                // Styles with none of the handled flags leave the indentation unchanged.
                return 0;
            }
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
            IEnumerable<Node> wrapElements = GetWrapElements(segmentNode, operationContext);
            if (wrapElements.Any())
            {
                return wrapElements.Last();
            }

            return Node.None;
        }

        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The alignment flag is added only when the helper decides the first element's initial
            // wrap state must be kept. The configured WrapLinqClauses flags are always OR-ed in.
            bool preserveFirstElementWrapState = WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldPreserveFirstElementInitialWrapState(segmentNode, operationContext, this);
            WrapStyle result = preserveFirstElementWrapState ? WrapStyle.alignWrappedValuesWithFirst : WrapStyle.None;

            result |= operationContext.Settings.WrappingSettings.WrapLinqClauses;

            return result;
        }

        private int GetBaseIndentation(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The base is the indentation of the first node on the line of the segment's
            // grandparent. It is 0 when either ancestor or that node is missing.
            Node parentNode = operationContext.Ast.GetParentNode(segmentNode);
            if (parentNode != Node.None)
            {
                parentNode = operationContext.Ast.GetParentNode(parentNode);
                if (parentNode != Node.None)
                {
                    Node firstNode = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, parentNode);
                    if (firstNode != Node.None)
                    {
                        return WrappingProviderHelper<CSharpCodeStyleSettings>.InferNodeIndentation(firstNode, operationContext);
                    }
                }
            }

            return 0;
        }

        private int GetNodeSize(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Width is the end column minus the start column. For example, start 12 and end 18
            // give 6.
            int nodeStartColumn = operationContext.ModificationsMaintainer.GetStartColumn(operationContext.Ast, node);
            int nodeEndColumn = operationContext.ModificationsMaintainer.GetEndColumn(operationContext.Ast, node);

            return nodeEndColumn - nodeStartColumn;
        }

        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            IEnumerable<Node> wrapElements = GetWrapElements(segmentNode, operationContext);
            // Returns true as soon as one element needs a pre-wrap or a wrap. The regular wrap
            // check runs only when the pre-wrap check says no. Both checks read line indentation
            // through GetIndentationForLineFixed.
            return wrapElements.Any(element => this.ShouldPreWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed) ||
                                                this.ShouldWrapElement(element, segmentNode, operationContext, indentationSize, operationContext.IndentationsMaintainer.GetIndentationForLineFixed, false));
        }

        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The column limit is measured on the element's clause, which is its parent, rather
            // than on the element alone.
            Node parentNode = operationContext.Ast.GetParentNode(wrapElement);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.GetMaxEndColumnOfWrapElement(operationContext, parentNode);
        }
    }
}
