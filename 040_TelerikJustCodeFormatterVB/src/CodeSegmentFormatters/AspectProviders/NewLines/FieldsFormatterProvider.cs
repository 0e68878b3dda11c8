/*
 * Supplies the blank-line limits after a field from the minimum and maximum field settings. A
 * following node is never placed on the field's line.
 */
using Telerik.JustCode.CodeStyleSettings.VB;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters.AspectProviders.NewLines
{
    internal class FieldsFormatterProvider
        : NewLinesProvider<VBCodeStyleSettings>
    {
        /// <summary>
        /// isNextConstructSimilar is ignored, so consecutive fields get the same bound as a field
        /// followed by something else.
        /// </summary>
        public override int? GetMinimumRequiredLinesAfter(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            return operationContext.Settings.BlankLineSettings.MinBlankLinesAfterField.Value;
        }

        public override int? GetMaximumRequiredLinesAfter(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            return operationContext.Settings.BlankLineSettings.MaxBlankLinesAfterField.Value;
        }

        /// <summary>
        /// Always false, so the field ends its line.
        /// </summary>
        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext)
        {
            return false;
        }
    }
}
