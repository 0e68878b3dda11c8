/*
 * Places type declaration braces from the TypeBracePosition setting. The opening brace uses it
 * unchanged; the closing brace maps SameLine to NewLine and passes every other value through, the
 * same pattern as the switch and property providers.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions
{
    internal class TypeBracePositionProvider : BlockBracePositionProvider
    {
        public override CodeStyleSettings.Common.BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.BracePositionSettings.TypeBracePosition;
        }

        public override CodeStyleSettings.Common.BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Example: TypeBracePosition SameLine puts the opening brace after the type header but
            // the closing brace on its own line.
            if (operationContext.Settings.BracePositionSettings.TypeBracePosition == CodeStyleSettings.Common.BracePosition.SameLine)
            {
                return CodeStyleSettings.Common.BracePosition.NewLine;
            }

            return operationContext.Settings.BracePositionSettings.TypeBracePosition;
        }
    }
}
