/*
 * Decides line breaks around a declaration node in CSS and Less: how many lines may follow it,
 * which of its children are checked for new lines, and whether those children stay on one line.
 * Each decision first checks whether the settings are Less settings. For Less, a min/max pair is
 * chosen by whether the next construct is similar; for CSS, a single min and max value are read.
 * Both blank-line methods return zero when the helper reports a closing brace as the right sister,
 * so the last declaration in a block gets no extra lines.
 */
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.NewLines
{
    using Telerik.JustCode.CodeStyleSettings.Css;
    using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.NewLines;
    using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.Constructs.NewLines;

    internal class DeclarationNewLinesProvider : NewLinesProvider<CssBasedLanguagesCodeStyleSettings>
    {
        public override int? GetMinimumRequiredLinesAfter(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            // A following closing brace overrides every setting: both the minimum and the maximum
            // become 0, so no lines are required or allowed after the declaration.
            if (CssNewLinesHelper.IsRightSisterClosingBrace(node, operationContext))
            {
                return 0;
            }

            // The Less cast below is valid only after this check; for any other settings the
            // object must be CssCodeStyleSettings, or the cast at the end of the method fails.
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                if (isNextConstructSimilar)
                {
                    // Example: with the similar-construct range set to 1..2, a declaration
                    // followed by another declaration gets min 1 here and max 2 in the method
                    // below.
                    return ((LessCodeStyleSettings)operationContext.Settings).BlankLines.BlankLinesAfterDeclaration.Value.BlankLinesAfterIfNextConstructIsSimilar.MinBlankLinesAfter;
                }

                return ((LessCodeStyleSettings)operationContext.Settings).BlankLines.BlankLinesAfterDeclaration.Value.BlankLinesAfterIfNextConstructIsDifferent.MinBlankLinesAfter;
            }

            return ((CssCodeStyleSettings)operationContext.Settings).BlankLines.MinNewLinesAfterDeclaration.Value;
        }

        public override int? GetMaximumRequiredLinesAfter(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            if (CssNewLinesHelper.IsRightSisterClosingBrace(node, operationContext))
            {
                return 0;
            }

            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                if (isNextConstructSimilar)
                {
                    return ((LessCodeStyleSettings)operationContext.Settings).BlankLines.BlankLinesAfterDeclaration.Value.BlankLinesAfterIfNextConstructIsSimilar.MaxBlankLinesAfter;
                }

                return ((LessCodeStyleSettings)operationContext.Settings).BlankLines.BlankLinesAfterDeclaration.Value.BlankLinesAfterIfNextConstructIsDifferent.MaxBlankLinesAfter;
            }

            return ((CssCodeStyleSettings)operationContext.Settings).BlankLines.MaxNewLinesAfterDeclaration.Value;
        }

        public override System.Collections.Generic.IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            // Only in Less are the declaration's children after the first handed on for new-line
            // checks; for CSS the sequence is empty, so no line breaks inside the declaration are
            // managed.
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                return operationContext.Ast.GetChildNodes(segmentNode).Skip(1);
            }

            return Enumerable.Empty<Node>();
        }

        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return false;
        }

        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            // Compares the node only with its immediately preceding sibling; unlike the mixin
            // providers, there is no fallback to the parent's sibling.
            var leftSisterNode = operationContext.Ast.GetLeftSisterNode(node);
            return CssNewLinesHelper.AreTwoNodesOnTheSameLine(leftSisterNode, node, operationContext);
        }

        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                // With the Less one-line option on, the answer is false for every child; otherwise
                // null, which gives no answer for this node.
                if (((LessCodeStyleSettings)operationContext.Settings).NewLines.FormatPropertyDeclarationInOneLineOption)
                {
                    return false;
                }
            }
            return null;
        }
    }
}
