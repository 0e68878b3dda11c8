/*
 * Supplies the blank-line limits after methods, constructors and destructors. Both limits are read
 * from BlankLinesAfterMethodConstructorAndDestructor, taking the Similar or Different entry
 * according to isNextConstructSimilar. These nodes are never spaced on the same line.
 */
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines
{
    using Telerik.JustCode.CodeStyleSettings.CSharp;
    using Telerik.JustCode.CommonLanguageModel.Core;
    using Telerik.JustCode.Formatter.Common;
    using Telerik.JustCode.Formatter.Common.NewLines;

    internal class MethodNewLinesProvider : NewLinesProvider<CSharpCodeStyleSettings>
    {
        /// <summary>
        /// The node is not used: for example, a true flag returns the Similar entry's
        /// MinBlankLinesAfter, and a false flag returns the Different entry's.
        /// </summary>
        public override int? GetMinimumRequiredLinesAfter(
            Node node, 
            FormatOperationContext<CSharpCodeStyleSettings> operationContext, 
            bool isNextConstructSimilar)
        {
            if (isNextConstructSimilar)
            {
                return operationContext.Settings.BlankLines.BlankLinesAfterMethodConstructorAndDestructor.Value.BlankLinesAfterIfNextConstructIsSimilar.MinBlankLinesAfter;
            }

            return operationContext.Settings.BlankLines.BlankLinesAfterMethodConstructorAndDestructor.Value.BlankLinesAfterIfNextConstructIsDifferent.MinBlankLinesAfter;
        }

        /// <summary>
        /// Same choice as the minimum, but reads MaxBlankLinesAfter.
        /// </summary>
        public override int? GetMaximumRequiredLinesAfter(
            Node node, 
            FormatOperationContext<CSharpCodeStyleSettings> operationContext, 
            bool isNextConstructSimilar)
        {
            if (isNextConstructSimilar)
            {
                return operationContext.Settings.BlankLines.BlankLinesAfterMethodConstructorAndDestructor.Value.BlankLinesAfterIfNextConstructIsSimilar.MaxBlankLinesAfter;
            }

            return operationContext.Settings.BlankLines.BlankLinesAfterMethodConstructorAndDestructor.Value.BlankLinesAfterIfNextConstructIsDifferent.MaxBlankLinesAfter;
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
