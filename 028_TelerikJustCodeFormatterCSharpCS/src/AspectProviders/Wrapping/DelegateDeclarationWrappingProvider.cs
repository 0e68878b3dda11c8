/*
 * Wrapping provider for delegate declarations that never wraps: the wrap-side queries return
 * false, zero, Node.None or an empty sequence. Its only working path is unwrapping.
 * ShouldUnWrapElement passes the default WrapStyle to the shared WrappingProviderHelper. The
 * unwrap range runs from the segment's second child to its last child. Each element is joined to
 * the node that precedes it, found by GetPreviousNode. IsElementWrapped treats an element as
 * wrapped when it starts its own line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping
{
    internal class DelegateDeclarationWrappingProvider : IWrappingProvider<CSharpCodeStyleSettings>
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
        /// The element counts as wrapped only when it is the first node on its line, which is
        /// tested by comparing start locations from the modifications maintainer.
        /// </summary>
        public bool IsElementWrapped(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node node = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, wrapElement);
            return operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, node) == operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, wrapElement);
        }

        public bool ShouldPreWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            return false;
        }

        public bool ShouldWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation, bool wrapInitiallyWrappedElementsOnly)
        {
            return false;
        }

        public bool ShouldUnWrapElement(Node wrapElement, Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize, Func<int, int> getLineIndentation)
        {
            // GetWrapStyle always yields default(WrapStyle), so every unwrap decision is made by
            // the shared helper under the default style.
            WrapStyle wrapStyle = this.GetWrapStyle(node, operationContext);
            return WrappingProviderHelper<CSharpCodeStyleSettings>.ShouldUnWrapElement(wrapElement, wrapStyle, node, operationContext, this);
        }

        public IEnumerable<Node> GetWrapElements(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return Enumerable.Empty<Node>();
        }

        public Node GetNodeForWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool getNodeForRealWrapOperation)
        {
            return Node.None;
        }

        public Node GetSecondWrapElement(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return Node.None;
        }

        public Node GetFirstWrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return Node.None;
        }
        
        /// <summary>
        /// The returned node is the one the element is joined onto when its line break is removed;
        /// see GetPreviousNode for the fallback when the element has no left sibling.
        /// </summary>
        public Node GetNodeForUnWrap(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return this.GetPreviousNode(wrapElement, operationContext);
        }

        public int GetWrapElementIndentationSize(Node wrapElement, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            return 0;
        }

        public int InferWrapElementIndentation(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return 0;
        }
        
        /// <summary>
        /// Index 1 is the second child, so the first child is never unwrapped. A segment with fewer
        /// than two children gives Node.None.
        /// </summary>
        public Node GetFirstUnwrapElement(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (operationContext.Ast.GetChildCount(segmentNode) > 1)
            {
                return operationContext.Ast.GetChildNode(segmentNode, 1);
            }

            return Node.None;
        }

        /// <summary>
        /// Uses the same child-count guard as GetFirstUnwrapElement, so the first and last unwrap
        /// elements are either both set or both Node.None.
        /// </summary>
        public Node GetLastElementToBeUnwrapped(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (operationContext.Ast.GetChildCount(segmentNode) > 1)
            {
                return operationContext.Ast.GetLastChildNode(segmentNode);
            }

            return Node.None;
        }

        public WrapStyle GetWrapStyle(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return default(WrapStyle);
        }
        
        public bool DoesSegmentNodeNeedWrapping(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, ushort indentationSize)
        {
            return false;
        }

        public int GetMaxEndColumnOfWrapElement(Node wrapElement, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return 0;
        }

        /// <summary>
        /// Returns the left sibling, or if there is none, the parent's left sibling. The fallback
        /// goes up one level only: if node X is its parent P's first child and P has a left sibling
        /// Q, the result is Q; if P also has no left sibling, the result is Node.None.
        /// </summary>
        private Node GetPreviousNode(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node == Node.None)
            {
                return Node.None;
            }

            Node leftSister = operationContext.Ast.GetLeftSisterNode(node);
            if (leftSister == Node.None)
            {
                Node parent = operationContext.Ast.GetParentNode(node);
                if (parent != Node.None)
                {
                    leftSister = operationContext.Ast.GetLeftSisterNode(parent);
                }
            }

            return leftSister;
        }
    }
}
