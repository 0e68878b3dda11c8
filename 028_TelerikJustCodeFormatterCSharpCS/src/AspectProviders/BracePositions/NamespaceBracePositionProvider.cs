/*
 * Namespace braces follow the NamespaceBracePosition setting, and everything else comes from
 * BlockBracePositionProvider.
 */
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions
{
    internal class NamespaceBracePositionProvider : BlockBracePositionProvider
    {
        public override BracePosition GetOpenBracePosition(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return (BracePosition)operationContext.Settings.BracePositionSettings.NamespaceBracePosition;
        }

        public override BracePosition GetCloseBracePosition(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            // For a namespace, a SameLine setting is not used for the close brace; it is mapped to
            // BothOnSeparateLine. Other settings are returned unchanged.
            if (operationContext.Settings.BracePositionSettings.NamespaceBracePosition == BracePosition.SameLine)
            {
                return BracePosition.BothOnSeparateLine;
            }

            return (BracePosition)operationContext.Settings.BracePositionSettings.NamespaceBracePosition;
        }
    }
}
