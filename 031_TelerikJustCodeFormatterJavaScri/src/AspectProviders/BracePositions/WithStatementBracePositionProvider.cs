/*
 * Supplies the brace positions of with statements from the WithStatementBracePosition setting. The
 * rest of the block formatting is inherited from BlockBracePositionProvider.
 */
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;
using Telerik.JustCode.Formatter.Common.WhiteSpace;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.BracePositions
{
    internal class WithStatementBracePositionProvider : BlockBracePositionProvider
    {
        public override BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.BracePositionSettings.WithStatementBracePosition;
        }

        public override BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
			// SameLine applies only to the opening brace, keeping it on the with line, and the
			// closing brace is given NextLine instead. Any other setting is returned unchanged for
			// both braces.
			if (operationContext.Settings.BracePositionSettings.WithStatementBracePosition == BracePosition.SameLine)
			{
				return BracePosition.NextLine;
			}

			return operationContext.Settings.BracePositionSettings.WithStatementBracePosition;
        }
    }
}
