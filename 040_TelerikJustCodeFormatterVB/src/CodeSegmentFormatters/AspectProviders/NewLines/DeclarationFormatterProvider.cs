/*
 * Fixes the lines before a declaration at exactly one by giving 1 as both minimum and maximum,
 * with no settings consulted. A following node is never put on the same line.
 */
using Telerik.JustCode.CodeStyleSettings.VB;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters.AspectProviders.NewLines
{
    internal class DeclarationFormatterProvider
        : NewLinesProvider<VBCodeStyleSettings>
    {
        /// <summary>
        /// Neither node nor context is read. The value is constant.
        /// </summary>
        public override int? GetMinimumRequiredLinesBefore(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext)
        {
            return 1;
        }

        public override int? GetMaximumRequiredLinesBefore(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext)
        {
            return 1;
        }

        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext)
        {
            return false;
        }
    }
}
