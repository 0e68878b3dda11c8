/*
 * Keeps the children of a Less operation on one line when FormatOperationsInOneLineOption is set.
 * In that case every child after the first becomes a new-line element and is refused a new line,
 * and no space is requested between nodes that share a line. Both blank-line bounds after the node
 * are null. Under CSS settings, or with the option off, no elements are reported and placement is
 * null.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.NewLines
{
    internal class OperationNewLinesProvider : NewLinesProvider<CssBasedLanguagesCodeStyleSettings>
    {
        /// <summary>
        /// Null for both minimum and maximum means this provider sets no blank-line limits after an
        /// operation.
        /// </summary>
        public override int? GetMinimumRequiredLinesAfter(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            return null;
        }

        public override int? GetMaximumRequiredLinesAfter(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext, bool isNextConstructSimilar)
        {
            return null;
        }

        public override IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            // The && short-circuits, so the Less cast on the next line runs only when the settings
            // are Less settings.
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext) &&
                ((LearnableCodeStyleOption<bool>)((LessCodeStyleSettings)operationContext.Settings).NewLines.FormatOperationsInOneLineOption))
            {
                // Skip(1) leaves out the first child, which has nothing before it inside the
                // operation; children [c0, c1, c2] yield [c1, c2].
                return operationContext.Ast.GetChildNodes(segmentNode).Skip(1);
            }

            return Enumerable.Empty<Node>();
        }

        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return false;
        }

        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext) &&
                ((LearnableCodeStyleOption<bool>)((LessCodeStyleSettings)operationContext.Settings).NewLines.FormatOperationsInOneLineOption))
            {
                return false;
            }

            return null;
        }

        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            // Only the direct left sibling is compared. Unlike the mixin provider, there is no
            // fallback to the parent's left sister for a first child.
            var leftSister = operationContext.Ast.GetLeftSisterNode(node);

            return CssNewLinesHelper.AreTwoNodesOnTheSameLine(leftSister, node, operationContext);
        }
    }
}
