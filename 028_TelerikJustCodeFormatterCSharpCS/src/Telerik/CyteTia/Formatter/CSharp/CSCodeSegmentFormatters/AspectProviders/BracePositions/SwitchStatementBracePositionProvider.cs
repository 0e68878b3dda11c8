/*
 * Places switch statement braces from the SwitchStatementBracePosition setting. The opening brace
 * follows the setting directly; the closing brace follows it too, except that SameLine becomes
 * NewLine so the brace is never left trailing the last case. The body is never indented as a
 * block, because case and default labels handle their own layout.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions
{
    internal class SwitchStatementBracePositionProvider : BlockBracePositionProvider
    {
        public override CodeStyleSettings.Common.BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.BracePositionSettings.SwitchStatementBracePosition;
        }

        public override CodeStyleSettings.Common.BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // SameLine describes where the opening brace sits relative to the switch header;
            // applied to the closing brace, it becomes NewLine.
            if (operationContext.Settings.BracePositionSettings.SwitchStatementBracePosition == CodeStyleSettings.Common.BracePosition.SameLine)
            {
                return CodeStyleSettings.Common.BracePosition.NewLine;
            }
            else
            {
                return operationContext.Settings.BracePositionSettings.SwitchStatementBracePosition;
            }
        }

        /// <summary>
        /// Always false, whatever the settings or node.
        /// </summary>
        public override bool ShouldIndentBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Case and default labels should not be intended to their contents;
            // they are considered as block lables;
            return false;
        }
    }
}
