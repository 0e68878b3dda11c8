/*
 * Sets indexer braces by specialising BlockBracePositionProvider. Four methods repeat one
 * compactness test, so changing the rule in one of them means changing all four. An indexer is
 * compact when AutoImplementedPropertiesOnSeparateLine is off, every accessor is auto-implemented,
 * and nothing comes before the first accessor node or after the last. A compact indexer keeps both
 * braces on the same line, has its body unwrapped, and is neither indented nor formatted. Any
 * other indexer takes IndexerBracePosition, and a SameLine close brace becomes BothOnSeparateLine.
 * Close-brace indentation depends only on the line layout of the segment's children.
 */
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions
{
    internal class IndexerBracePositionProvider : BlockBracePositionProvider
    {
        public override BracePosition GetOpenBracePosition(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // This is computed before the setting check, though it is used only when separate
            // lines are not required.
            bool areAllAccessorsAutoImplemented = AspectFormatterInteropHelper.AreAllAccessorsAutoImplemented(operationContext.Ast, node);

            if (!(bool)operationContext.Settings.NewLines.AutoImplementedPropertiesOnSeparateLine)
            {
                if (areAllAccessorsAutoImplemented)
                {
                    string contentBeforeAccessorFirstNode = GetAccessorContentBeforeFirstNode(node, operationContext);
                    string contentAfterAccessorLastNode = GetAccessorContentAfterLastNode(node, operationContext);

                    // Null and empty strings both count as no extra content. Any surrounding text
                    // makes the indexer non-compact, so it falls through to the configured
                    // position.
                    if (string.IsNullOrEmpty(contentBeforeAccessorFirstNode) && string.IsNullOrEmpty(contentAfterAccessorLastNode))
                    {
                        return BracePosition.SameLine;
                    }
                }
            }

            return (BracePosition)operationContext.Settings.BracePositionSettings.IndexerBracePosition;
        }

        public override BracePosition GetCloseBracePosition(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            bool areAllAccessorsAutoImplemented = AspectFormatterInteropHelper.AreAllAccessorsAutoImplemented(operationContext.Ast, node);

            if (!(bool)operationContext.Settings.NewLines.AutoImplementedPropertiesOnSeparateLine)
            {
                if (areAllAccessorsAutoImplemented)
                {
                    string contentBeforeAccessorFirstNode = GetAccessorContentBeforeFirstNode(node, operationContext);
                    string contentAfterAccessorLastNode = GetAccessorContentAfterLastNode(node, operationContext);

                    if (string.IsNullOrEmpty(contentBeforeAccessorFirstNode) && string.IsNullOrEmpty(contentAfterAccessorLastNode))
                    {
                        return BracePosition.SameLine;
                    }
                }
            }

            // As with methods and namespaces, a SameLine setting is not used for the close brace;
            // it is mapped to BothOnSeparateLine.
            if (operationContext.Settings.BracePositionSettings.IndexerBracePosition == BracePosition.SameLine)
            {
                return BracePosition.BothOnSeparateLine;
            }

            return (BracePosition)operationContext.Settings.BracePositionSettings.IndexerBracePosition;
        }

        public override bool ShouldIndentBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return ShouldProcessBody(operationContext, segmentNode);
        }

        public override bool ShouldFormatBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return ShouldProcessBody(operationContext, segmentNode);
        }

        /// <summary>
        /// Returns false only for a compact indexer, so its body is neither indented nor formatted.
        /// Every other indexer returns true.
        /// </summary>
        private bool ShouldProcessBody(FormatOperationContext<CSharpCodeStyleSettings> operationContext, Node segmentNode)
        {
            bool areAllAccessorsAutoImplemented = AspectFormatterInteropHelper.AreAllAccessorsAutoImplemented(operationContext.Ast, segmentNode);

            if (!(bool)operationContext.Settings.NewLines.AutoImplementedPropertiesOnSeparateLine)
            {
                if (areAllAccessorsAutoImplemented)
                {
                    string contentBeforeAccessorFirstNode = GetAccessorContentBeforeFirstNode(segmentNode, operationContext);
                    string contentAfterAccessorLastNode = GetAccessorContentAfterLastNode(segmentNode, operationContext);

                    if (string.IsNullOrEmpty(contentBeforeAccessorFirstNode) && string.IsNullOrEmpty(contentAfterAccessorLastNode))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// This is the inverse of ShouldProcessBody: it returns true exactly when the indexer is
        /// compact and so is pulled onto one line.
        /// </summary>
        public override bool ShouldUnwrapBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            bool areAllAccessorsAutoImplemented = AspectFormatterInteropHelper.AreAllAccessorsAutoImplemented(operationContext.Ast, segmentNode);

            if (!(bool)operationContext.Settings.NewLines.AutoImplementedPropertiesOnSeparateLine)
            {
                if (areAllAccessorsAutoImplemented)
                {
                    string contentBeforeAccessorFirstNode = GetAccessorContentBeforeFirstNode(segmentNode, operationContext);
                    string contentAfterAccessorLastNode = GetAccessorContentAfterLastNode(segmentNode, operationContext);

                    return string.IsNullOrEmpty(contentBeforeAccessorFirstNode) && string.IsNullOrEmpty(contentAfterAccessorLastNode);
                }
            }

            // Required separate lines, or any accessor that is not auto-implemented, keeps the
            // body as it is.
            return false;
        }

        /// <summary>
        /// The bracePosition argument is ignored. Line numbers come from the modifications
        /// maintainer rather than straight from the tree.
        /// </summary>
        public override bool ShouldIndentCloseBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
        {
            System.Collections.Generic.IList<Node> childNodes = operationContext.ModificationsMaintainer.GetChildNodes(operationContext.Ast, segmentNode);
            // A missing or empty child list means there are no lines to compare, so the close
            // brace is not indented.
            if (childNodes == null || childNodes.Count == 0)
            {
                return false;
            }

            Node firstChild = childNodes[0];
            Node lastChild = childNodes[childNodes.Count - 1];

            int firstChildEndLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, firstChild);
            int lastChildStartLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, lastChild);

            return !(firstChildEndLine == lastChildStartLine);
        }
    }
}
