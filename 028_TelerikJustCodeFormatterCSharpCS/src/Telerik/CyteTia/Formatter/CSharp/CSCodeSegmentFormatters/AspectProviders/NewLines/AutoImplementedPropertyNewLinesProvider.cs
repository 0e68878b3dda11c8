/*
 * Sets blank-line limits after auto-implemented properties and decides when two neighbours count
 * as similar. AreSimilarElements supplies the similarity flag. The min and max methods each pick
 * the similar or different range from the BlankLinesAfterAutoImplementedProperty setting.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines
{
    internal class AutoImplementedPropertyNewLinesProvider : NewLinesProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Similar means both nodes have the same syntax tag and the following node is itself an
        /// auto-implemented property; only otherNode is checked for auto-implementation. Node.None
        /// on either side, such as at the end of a member list, counts as not similar.
        /// </summary>
        public override bool AreSimilarElements(Node node, Node otherNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node == Node.None || otherNode == Node.None)
            {
                return false;
            }

            return operationContext.Ast.GetSyntaxTag(node) == operationContext.Ast.GetSyntaxTag(otherNode)
                   && PropertyFormatter.IsAutoImplementedProperty(otherNode, operationContext.Ast);
        }

        public override int? GetMinimumRequiredLinesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            if (isNextConstructSimilar)
            {
                // Example: with a similar next construct the minimum comes from the "similar"
                // range, so two auto-properties in a row can be kept tighter than an auto-property
                // followed by a method.
                return operationContext.Settings.BlankLines.BlankLinesAfterAutoImplementedProperty.Value.BlankLinesAfterIfNextConstructIsSimilar.MinBlankLinesAfter;
            }

            return operationContext.Settings.BlankLines.BlankLinesAfterAutoImplementedProperty.Value.BlankLinesAfterIfNextConstructIsDifferent.MinBlankLinesAfter;
        }

        /// <summary>
        /// Mirrors the minimum: the same similar/different choice, reading MaxBlankLinesAfter.
        /// </summary>
        public override int? GetMaximumRequiredLinesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            if (isNextConstructSimilar)
            {
                return operationContext.Settings.BlankLines.BlankLinesAfterAutoImplementedProperty.Value.BlankLinesAfterIfNextConstructIsSimilar.MaxBlankLinesAfter;
            }

            return operationContext.Settings.BlankLines.BlankLinesAfterAutoImplementedProperty.Value.BlankLinesAfterIfNextConstructIsDifferent.MaxBlankLinesAfter;
        }

        /// <summary>
        /// Always false, so no space is inserted to keep a following node on this node's line.
        /// </summary>
        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return false;
        }
    }
}
