/*
 * Sets the blank-line range before a compilation-unit node from the after-file-header setting, and
 * never spaces the node on the same line.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines
{
    internal class CompilationUnitNewLinesProvider :
        NewLinesProvider<CSharpCodeStyleSettings>
    {
        public override int? GetMinimumRequiredLinesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // The minimum and maximum read the same setting pair, so the allowed range runs from
            // MinBlankLinesAfter to MaxBlankLinesAfter, e.g. 1 to 2 blank lines.
            return operationContext.Settings.BlankLines.BlankLinesAfterFileHeader.Value.MinBlankLinesAfter;
        }

        public override int? GetMaximumRequiredLinesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.BlankLines.BlankLinesAfterFileHeader.Value.MaxBlankLinesAfter;
        }

        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return false;
        }
    }
}
