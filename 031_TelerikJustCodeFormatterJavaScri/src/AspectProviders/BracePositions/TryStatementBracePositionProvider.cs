/*
 * Places the braces of try statements according to the TryStatementBracePosition setting.
 * Everything besides the two positions comes from BlockBracePositionProvider.
 */
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.BracePositions
{
    internal class TryStatementBracePositionProvider : BlockBracePositionProvider
    {
        public override BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.BracePositionSettings.TryStatementBracePosition;
        }

        public override BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // The opening brace follows the setting as it is. A SameLine choice becomes NextLine
            // for the closing brace, and any other choice applies to both braces.
            if (operationContext.Settings.BracePositionSettings.TryStatementBracePosition == BracePosition.SameLine)
            {
                return BracePosition.NextLine;
            }

            return operationContext.Settings.BracePositionSettings.TryStatementBracePosition;
        }
    }
}
