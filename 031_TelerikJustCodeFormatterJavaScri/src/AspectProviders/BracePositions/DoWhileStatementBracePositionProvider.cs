/*
 * Places braces of do-while bodies by the DoWhileStatementBracePosition setting, and overrides
 * only the open and close position getters. Everything else, including indentation and the
 * labeled-statement adjustment, comes from BlockBracePositionProvider.
 */
namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.BracePositions
{
    using Telerik.JustCode.CodeStyleSettings.Common;
    using Telerik.JustCode.CodeStyleSettings.JavaScript;
    using Telerik.JustCode.CommonLanguageModel.Core;
    using Telerik.JustCode.Formatter.Common.BracePositions;
    using Telerik.JustCode.Formatter.Common;
    using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters;
    using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.BracePositions;

    internal class DoWhileStatementBracePositionProvider : BlockBracePositionProvider
    {
        public override BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            // The cast assumes the setting's values line up with BracePosition.
            return (BracePosition)operationContext.Settings.BracePositionSettings.DoWhileStatementBracePosition;
        }

        /// <summary>
        /// Mirrors the open setting for the close brace, except that BracePosition2Identation maps
        /// to BracePosition1. Example: TheSameAsOpenBrace stays TheSameAsOpenBrace.
        /// </summary>
        public override BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<JavaScriptCodeStyleSettings> operationContext)
        {
            if ((BracePosition)operationContext.Settings.BracePositionSettings.DoWhileStatementBracePosition == BracePosition.BracePosition2Identation)
            {
                return BracePosition.BracePosition1;
            }
            else
            {
                return (BracePosition)operationContext.Settings.BracePositionSettings.DoWhileStatementBracePosition;
            }
        }
    }
}
