/*
 * Supplies the blank-line and similarity rules for event declarations. AreSimilarElements decides
 * whether the next construct counts as similar. The two blank-line methods then pick the Similar
 * or Different entry of BlankLinesAfterEvent from that flag. Event nodes are never spaced on the
 * same line.
 */
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines
{
    using Telerik.JustCode.CodeStyleSettings.CSharp;
    using Telerik.JustCode.CommonLanguageModel.Core;
    using Telerik.JustCode.Formatter.Common;
    using Telerik.JustCode.Formatter.Common.NewLines;

    internal class EventNewLinesProvider : NewLinesProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// Only otherNode's kind is checked; node merely has to be non-None. A field or event
        /// declaration counts as similar only with an event modifier, so a plain field after an
        /// event counts as different.
        /// </summary>
        public override bool AreSimilarElements(Node node, Node otherNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (node == Node.None || otherNode == Node.None)
            {
                return false;
            }

            int tag = operationContext.Ast.GetSyntaxTag(otherNode);
            return (tag == Tag.FieldDeclaration || tag == Tag.EventDeclaration) && FieldsFormatter.HasEventModifier(otherNode, operationContext.Ast);
        }

        /// <summary>
        /// The node is not used: the minimum comes from BlankLinesAfterEvent, taking the Similar
        /// entry when isNextConstructSimilar is true and the Different entry otherwise.
        /// </summary>
        public override int? GetMinimumRequiredLinesAfter(
            Node node,
            FormatOperationContext<CSharpCodeStyleSettings> operationContext,
            bool isNextConstructSimilar)
        {
            if (isNextConstructSimilar)
            {
                return operationContext.Settings.BlankLines.BlankLinesAfterEvent.Value.BlankLinesAfterIfNextConstructIsSimilar.MinBlankLinesAfter;
            }

            return operationContext.Settings.BlankLines.BlankLinesAfterEvent.Value.BlankLinesAfterIfNextConstructIsDifferent.MinBlankLinesAfter;
        }

        /// <summary>
        /// Mirrors GetMinimumRequiredLinesAfter but reads MaxBlankLinesAfter from the same two
        /// entries.
        /// </summary>
        public override int? GetMaximumRequiredLinesAfter(
            Node node,
            FormatOperationContext<CSharpCodeStyleSettings> operationContext,
            bool isNextConstructSimilar)
        {
            if (isNextConstructSimilar)
            {
                return operationContext.Settings.BlankLines.BlankLinesAfterEvent.Value.BlankLinesAfterIfNextConstructIsSimilar.MaxBlankLinesAfter;
            }

            return operationContext.Settings.BlankLines.BlankLinesAfterEvent.Value.BlankLinesAfterIfNextConstructIsDifferent.MaxBlankLinesAfter;
        }

        /// <summary>
        /// Returns false for every node.
        /// </summary>
        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return false;
        }
    }
}
