/*
 * Sets blank-line limits for a function declaration. It gives no value for the lines before the
 * declaration, and reads the lines after it from the minimum and maximum function-declaration
 * settings. A following node is never kept on the same line.
 */
using Telerik.JustCode.CodeStyleSettings.VB;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters.AspectProviders.NewLines
{
    internal class FunctionDeclarationFormatterProvider
        : NewLinesProvider<VBCodeStyleSettings>
    {
        /// <summary>
        /// Null is returned for both bounds before the node, so this provider sets no count there.
        /// </summary>
        public override int? GetMinimumRequiredLinesBefore(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext)
        {
            return null;
        }

        public override int? GetMaximumRequiredLinesBefore(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext)
        {
            return null;
        }

        /// <summary>
        /// The settings value is used as is; the node and isNextConstructSimilar are not read.
        /// </summary>
        public override int? GetMinimumRequiredLinesAfter(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            return operationContext.Settings.BlankLineSettings.MinBlankLinesAfterFunctionDeclaration.Value;
        }

        public override int? GetMaximumRequiredLinesAfter(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            return operationContext.Settings.BlankLineSettings.MaxBlankLinesAfterFunctionDeclaration.Value;
        }

        /// <summary>
        /// Always false, so the next node starts on a new line.
        /// </summary>
        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext)
        {
            return false;
        }
    }
}
