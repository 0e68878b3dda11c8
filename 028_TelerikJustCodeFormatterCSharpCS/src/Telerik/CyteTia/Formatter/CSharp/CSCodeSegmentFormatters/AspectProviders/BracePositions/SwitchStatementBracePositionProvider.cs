using Telerik.CyteTia.CodeStyleSettings.CSharp;
using Telerik.CyteTia.CodeStyleSettings.General;
using Telerik.CyteTia.CommonLanguageModel.Core;
using Telerik.CyteTia.Formatter.Common;

namespace Telerik.CyteTia.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions
{
    internal class SwitchStatementBracePositionProvider : BlockBracePositionProvider
    {
        public override CodeStyleSettings.Common.BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return operationContext.Settings.BracePositionSettings.SwitchStatementBracePosition;
        }

        public override CodeStyleSettings.Common.BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            if (operationContext.Settings.BracePositionSettings.SwitchStatementBracePosition == CodeStyleSettings.Common.BracePosition.SameLine)
            {
                return CodeStyleSettings.Common.BracePosition.NewLine;
            }
            else
            {
                return operationContext.Settings.BracePositionSettings.SwitchStatementBracePosition;
            }
        }

        public override bool ShouldIndentBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // Case and default labels should not be intended to their contents;
            // they are considered as block lables;
            return false;
        }
    }
}
