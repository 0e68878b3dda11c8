/*
 * Controls line breaks among the children of a Less mixin call or mixin definition. When the
 * matching one-line option is on, every child of the segment is reported as a new-line element and
 * each is refused a new line; otherwise no elements are reported and placement is left as null.
 * GetFormatOnSingleLineOptionValue chooses the option from the tag of the segment's parent. Under
 * plain CSS settings that value is false, so the provider adds nothing there.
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
    internal class MixinParametersNewLinesProvider : NewLinesProvider<CssBasedLanguagesCodeStyleSettings>
    {
        public override IEnumerable<Node> GetNewLineElements(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            var formatOperationArgumentsInOneLineOption = GetFormatOnSingleLineOptionValue(segmentNode, operationContext);

            if (formatOperationArgumentsInOneLineOption)
            {
                // No Skip(1) here, unlike the operation, sequence and variable providers, so the
                // first child is included as a new-line element too.
                return operationContext.Ast.GetChildNodes(segmentNode);
            }

            return Enumerable.Empty<Node>();
        }

        public static bool GetFormatOnSingleLineOptionValue(Node segmentNode, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            // Returning early keeps the casts to LessCodeStyleSettings below from running on CSS
            // settings. A false result sends every caller down its no-preference path.
            if (!AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
            {
                return false;
            }

            bool formatOnLineOptionValue;
            // The option is read from segmentNode's parent, so the argument must be the parameter
            // segment itself and not a single parameter.
            var parentNode = operationContext.Ast.GetParentNode(segmentNode);
            
            // the correct value depends on whether the parent is a mixin call or a mixin def
            var syntaxTag = operationContext.Ast.GetSyntaxTag(parentNode);
            if (syntaxTag == 0xcd) // mixin call
            {
                // Only this tag selects the arguments option; any other parent tag, a definition
                // included, selects the parameters option.
                formatOnLineOptionValue = (LearnableCodeStyleOption<bool>)((LessCodeStyleSettings)operationContext.Settings).NewLines.FormatMixinArgumentsInOneLineOption;
            }
            else
            {
                formatOnLineOptionValue = (LearnableCodeStyleOption<bool>)((LessCodeStyleSettings)operationContext.Settings).NewLines.FormatMixinParametersInOneLineOption;
            }
            return formatOnLineOptionValue;
        }

        public override bool ShouldSpaceNodeOnSameLine(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            return false;
        }

        public override bool? ShouldPlaceNodeOnNewLine(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            var parent = operationContext.Ast.GetParentNode(node);

            // node is a child of the segment, so passing its parent gives
            // GetFormatOnSingleLineOptionValue the segment it expects; that method then looks one
            // level higher.
            var formatOperationArgumentsInOneLineOption = GetFormatOnSingleLineOptionValue(parent, operationContext);
            
            if (formatOperationArgumentsInOneLineOption)
            {
                return false;
            }

            // Null rather than true, so a switched-off option expresses no preference instead of
            // forcing line breaks.
            return null;
        }

        public override bool? IsNodeOnTheSameLine(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
        {
            var leftSister = operationContext.Ast.GetLeftSisterNode(node);

            // A first child has no left sister, so the comparison falls back to the parent's left
            // sister, which is whatever precedes the whole segment.
            if (leftSister == Node.None)
            {
                var parent = operationContext.Ast.GetParentNode(node);
                leftSister = operationContext.Ast.GetLeftSisterNode(parent);
            }

            return CssNewLinesHelper.AreTwoNodesOnTheSameLine(leftSister, node, operationContext);
        }
    }
}
