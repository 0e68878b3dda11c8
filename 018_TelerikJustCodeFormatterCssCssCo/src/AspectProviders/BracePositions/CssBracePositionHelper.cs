/*
 * Static helpers that locate the braces and the body boundaries among the children of a CSS or
 * Less rule node, and answer indentation questions for BlockBracePositionProvider. Brace lookups
 * scan the rule node's direct children by syntax tag, and the body boundary helpers then step
 * across sister nodes, skipping synthetic ones. Several members pass through to the shared
 * BracePositionHelper. Brace indentation is fixed at zero, and base indentation comes from the
 * first node on the rule's line.
 */
namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.BracePositions
{
    using System.Linq;
    using Telerik.JustCode.CodeStyleSettings.Common;
    using Telerik.JustCode.CommonLanguageModel.Core;
    using Telerik.JustCode.Formatter.Common;
    using Telerik.JustCode.Formatter.Common.BracePositions;
    using Telerik.JustCode.CodeStyleSettings.Css;
    using Telerik.JustCode.CodeStyleSettings.Less;
    using Telerik.JustCode.Settings;

    internal static class CssBracePositionHelper<TSettings> where TSettings : ISharedSettingObject
    {
        /// <summary>
        /// Chooses between the Less and CSS tag constants below by testing the runtime type of the
        /// context object itself.
        /// </summary>
        private static bool IsLessHelper(FormatOperationContext<TSettings> operationContext)
        {
            return (object)operationContext is LessCodeStyleSettings;
        }

        /// <summary>
        /// Returns the opening brace node.
        /// </summary>
        /// <param name="initializerNode">The source node.</param>
        /// <param name="operationContext">The format operation context.</param>
        /// <returns>The opening brace node for the initializer, if there is any, otherwise Node.None</returns>
        public static Node GetOpenBraceNode(Node initializerNode, FormatOperationContext<TSettings> operationContext)
        {
            const int BRACE_OPEN = 76;
            const int LESS_BRACE_OPEN = 76;
            int syntaxTagToFind = IsLessHelper(operationContext) ? LESS_BRACE_OPEN : BRACE_OPEN;

            // Returns the first matching child in document order, or Node.None when no child
            // carries the tag.
            foreach (var child in operationContext.Ast.GetChildNodes(initializerNode))
            {
                if (operationContext.Ast.GetSyntaxTag(child) == syntaxTagToFind)
                {
                    return child;
                }
            }
            return Node.None;
        }


        public static Node GetCloseBraceNode(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            const int BRACE_CLOSE = 64;
            const int LESS_BRACE_CLOSE = 64;
            int syntaxTagToFind = IsLessHelper(operationContext) ? LESS_BRACE_CLOSE : BRACE_CLOSE;

            // Scans the children from the end, so the last matching child is returned, or
            // Node.None when there is none.
            foreach (var child in operationContext.Ast.GetChildNodes(segmentNode).Reverse())
            {
                if (operationContext.Ast.GetSyntaxTag(child) == syntaxTagToFind)
                {
                    return child;
                }
            }
            return Node.None;
        }

        public static Node GetFirstNodeAfterOpenBraceNode(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            Node openBraceNode = GetOpenBraceNode(segmentNode, operationContext);
            
            if (openBraceNode != Node.None)
            {
                Node node = openBraceNode;

                // Steps right from the brace at least once and keeps going past synthetic nodes,
                // yielding Node.None when only synthetic nodes, or no nodes at all, follow the
                // brace.
                do
                {
                    node = operationContext.Ast.GetRightSisterNode(node);
                }
                while (node != Node.None && operationContext.Ast.IsSyntheticNode(node));

                return node;
            }

            return Node.None;
        }

        public static Node GetLastNodeBeforeCloseBraceNode(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            Node closeBraceNode = GetCloseBraceNode(segmentNode, operationContext);

            if (closeBraceNode != Node.None)
            {
                Node node = closeBraceNode;

                // Mirrors the forward walk: steps left from the close brace past synthetic nodes,
                // yielding Node.None when no real node precedes it.
                do
                {
                    node = operationContext.Ast.GetLeftSisterNode(node);
                }
                while (node != Node.None && operationContext.Ast.IsSyntheticNode(node));

                return node;
            }

            return Node.None;
        }

        public static Node GetFirstNodeAfterSegmentNode(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            return BracePositionHelper<TSettings>.GetFirstNodeAfterSegmentNode(segmentNode, operationContext);
        }

        /// <summary>
        /// Braces get no extra indentation, so a brace lines up with the base indentation of its
        /// rule.
        /// </summary>
        public static int GetBraceIndentationSize(Node segmentNode, FormatOperationContext<TSettings> context, BracePosition bracePosition, ushort indentationSize)
        {
            return 0;
        }

        public static int GetBodyIndentationSize(Node segmentNode, FormatOperationContext<TSettings> context, BracePosition bracePosition, ushort indentationSize)
        {
            return BracePositionHelper<TSettings>.GetBodyIndentationSize(segmentNode, context, bracePosition, indentationSize);
        }

        public static bool ShouldIndentOpenBrace(Node segmentNode, FormatOperationContext<TSettings> operationContext, BracePosition bracePosition)
        {
            return BracePositionHelper<TSettings>.ShouldIndentOpenBrace(segmentNode, operationContext, bracePosition);
        }

        public static bool ShouldIndentCloseBrace(Node segmentNode, FormatOperationContext<TSettings> operationContext, BracePosition bracePosition)
        {
            // The close brace is left unindented only for Same; NextLine and every other value
            // give true.
            if (bracePosition == BracePosition.Same)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Base indentation is the inferred indentation of the first node on the line holding the
        /// segment node; it is 0 when the segment node, or that first node, is Node.None.
        /// </summary>
        public static int GetBaseIndentation(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            if (segmentNode != Node.None)
            {
                Node firstNodeOnSegmentNodeLine = operationContext.ModificationsMaintainer.GetFirstNodeOnLine(operationContext.Ast, segmentNode);

                if (firstNodeOnSegmentNodeLine != Node.None)
                {
                    return BracePositionHelper<TSettings>.InferNodeIndentation(firstNodeOnSegmentNodeLine, operationContext);
                }
            }

            return 0;
        }

        /// <summary>
        /// A rule counts as single-line according to the shared IsSingleLineBlock, applied to its
        /// open and close brace nodes.
        /// </summary>
        public static bool IsSingleLineRule(Node segmentNode, FormatOperationContext<TSettings> operationContext)
        {
            return BracePositionHelper<TSettings>.IsSingleLineBlock(
                GetOpenBraceNode(segmentNode, operationContext),
                GetCloseBraceNode(segmentNode, operationContext),
                false,
                operationContext);
        }
    }
}
