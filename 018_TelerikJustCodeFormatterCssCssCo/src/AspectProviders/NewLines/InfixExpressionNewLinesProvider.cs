/*
 * Handles line breaks inside a Less infix expression. When the Less one-line option for operations
 * is on, every child after the first is listed for new-line handling and ShouldPlaceNodeOnNewLine
 * answers false. Otherwise the list is empty and the answer is null. No blank-line bounds are set
 * after the expression, and ShouldSpaceNodeOnSameLine answers true for nodes that share a line.
 */
using System.Linq;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.NewLines
{
    using Telerik.JustCode.CodeStyleSettings.Common.Interfaces;
    using Telerik.JustCode.CommonLanguageModel.Core;

    internal class InfixExpressionNewLinesProvider : NewLinesProvider<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings>
    {
        public override int? GetMinimumRequiredLinesAfter(Node node, FormatOperationContext<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            // Null for both bounds: this provider sets no count of lines after an infix
            // expression.
            return null;
        }

        public override int? GetMaximumRequiredLinesAfter(Node node, FormatOperationContext<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            return null;
        }

        public override System.Collections.Generic.IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                if (((LessCodeStyleSettings)operationContext.Settings).NewLines.FormatOperationsInOneLineOption)
                {
                    // The first child has no previous sibling for IsNodeOnTheSameLine to compare
                    // against, so it is left out and serves as the reference for the next one.
                    return operationContext.Ast.GetChildNodes(segmentNode).Skip(1);
                }
            }

            return Enumerable.Empty<Node>();
        }

        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return true;
        }

        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                if (((LessCodeStyleSettings)operationContext.Settings).NewLines.FormatOperationsInOneLineOption)
                {
                    return false;
                }
            }

            return null;
        }

        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<CodeStyleSettings.Common.CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            // Only the direct previous sibling is used; for the first child this is Node.None,
            // which is why GetNewLineElements omits that child.
            var leftSisterNode = operationContext.Ast.GetLeftSisterNode(node);
            return CssNewLinesHelper.AreTwoNodesOnTheSameLine(leftSisterNode, node, operationContext);
        }
    }
}
