/*
 * Classifies syntax-tree nodes by their numeric syntax tag as method invocations or field
 * accesses, and builds chain queries on that test. The chained-call check asks whether an
 * invocation's parent or first child is also an invocation. The identifier lookup and the
 * top-parent climb walk siblings and ancestors with the same test. Every method treats Node.None
 * as "not a match" rather than failing.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping
{
    internal class CSharpWrappingHelper : IWrappingHelper<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Node.None returns false without querying the tree; otherwise only the seven listed tags
        /// count as an invocation.
        /// </summary>
        public bool IsNodeMethodInvocation(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node != Node.None)
            {
                switch (operationContext.Ast.GetSyntaxTag(node))
                {
                    case 238:
                    case 241:
                    case 242:
                    case 259:
                    case 289:
                    case 330:
                    case 340:
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same shape as the invocation test but with its own four tags; IsNodeMethodInvocation and
        /// IsNodeFieldAccess share no tag.
        /// </summary>
        public bool IsNodeFieldAccess(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node != Node.None)
            {
                switch (operationContext.Ast.GetSyntaxTag(node))
                {
                    case 244:
                    case 245:
                    case 240:
                    case 331:
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A lone call is not chained: the node must be an invocation and have an invocation either
        /// directly above it or as its first child.
        /// </summary>
        public bool IsChainedMethodInvocation(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (segmentNode == Node.None)
            {
                return false;
            }

            return IsNodeMethodInvocation(segmentNode, operationContext) &&
                   (this.IsParentMethodInvocation(segmentNode, operationContext) || this.IsFirstChildMethodInvocation(segmentNode, operationContext));
        }

        public bool IsParentMethodInvocation(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (segmentNode == Node.None)
            {
                return false;
            }

            Node node = operationContext.Ast.GetParentNode(segmentNode);
            if (node == Node.None)
            {
                return false;
            }

            return IsNodeMethodInvocation(node, operationContext);
        }

        public bool IsFirstChildMethodInvocation(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (segmentNode == Node.None)
            {
                return false;
            }

            Node node = operationContext.Ast.GetFirstChildNode(segmentNode);
            if (node == Node.None)
            {
                return false;
            }

            return IsNodeMethodInvocation(node, operationContext);
        }

        /// <summary>
        /// Scans children right to left for tag 158 and returns the child just to its right. For
        /// children A, B(158), C the scan visits C, then B, and returns C. If the last child itself
        /// has tag 158 it is returned, because temp starts equal to prev. If no child matches, or
        /// the node is not an invocation, the result is Node.None.
        /// </summary>
        public Node FindMethodInvocationIdentifierNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (segmentNode != Node.None && this.IsNodeMethodInvocation(segmentNode, operationContext))
            {
                Node prev = operationContext.Ast.GetLastChildNode(segmentNode);
                Node temp = prev;
                while (prev != Node.None)
                {
                    if (operationContext.Ast.GetSyntaxTag(prev) == 158)
                    {
                        return temp;
                    }

                    temp = prev;
                    prev = operationContext.Ast.GetLeftSisterNode(prev);
                }
            }

            return Node.None;
        }

        /// <summary>
        /// Climbs while the current node is an invocation or a field access and returns the highest
        /// one reached. A segmentNode of neither kind is returned unchanged. The loop stops at the
        /// root because Node.None fails both tests.
        /// </summary>
        public Node GetTopInvocationParent(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            Node result = segmentNode;
            Node parent = result;
            while (this.IsNodeMethodInvocation(parent, operationContext) || this.IsNodeFieldAccess(parent, operationContext))
            {
                result = parent;
                parent = operationContext.Ast.GetParentNode(parent);
                // A tag-268 parent is stepped over to its own parent, so it never becomes the
                // result and never ends the climb.
                if (parent != Node.None && operationContext.Ast.GetSyntaxTag(parent) == 268)
                {
                    parent = operationContext.Ast.GetParentNode(parent);
                }
            }

            return result;
        }
    }
}
