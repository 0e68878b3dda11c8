using Telerik.CyteTia.CodeStyleSettings.CSharp;
using Telerik.CyteTia.CodeStyleSettings.General;
using Telerik.CyteTia.CommonLanguageModel.Core;
using Telerik.CyteTia.Formatter.Common;

namespace Telerik.CyteTia.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions
{
    internal class TypeBracePositionProvider : BlockBracePositionProvider
    {
        public override CodeStyleSettings.Common.BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.BracePositionSettings.TypeBracePosition;
        }

        public override CodeStyleSettings.Common.BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (operationContext.Settings.BracePositionSettings.TypeBracePosition == CodeStyleSettings.Common.BracePosition.SameLine)
            {
                return CodeStyleSettings.Common.BracePosition.NewLine;
            }

            return operationContext.Settings.BracePositionSettings.TypeBracePosition;
        }
    }
}
