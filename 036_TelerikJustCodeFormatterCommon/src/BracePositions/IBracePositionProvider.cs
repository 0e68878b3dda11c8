/*
 * Lets each language answer the questions a formatter asks about a braced segment: where its open
 * and close braces go, whether the braces and the body are formatted, unwrapped or indented, and
 * by how much. Every query takes the segment node and the FormatOperationContext for the
 * language's settings type. The close-brace check and the brace-indentation queries also take a
 * BracePosition, so a position must be known before they are asked. The node getters find the
 * brace nodes and the nodes next to them, which the formatter measures and edits between.
 */
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.Common.BracePositions
{
    public interface IBracePositionProvider<TSettings> where TSettings : ISharedSettingObject
    {
        BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<TSettings> operationContext);

        BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<TSettings> operationContext);

        bool ShouldFormatOpenBrace(Node segmentNode, FormatOperationContext<TSettings> operationContext);

        bool ShouldFormatCloseBrace(Node segmentNode, FormatOperationContext<TSettings> operationContext, BracePosition bracePosition);
        
        bool ShouldFormatBody(Node segmentNode, FormatOperationContext<TSettings> operationContext);

        bool ShouldUnwrapBody(Node segmentNode, FormatOperationContext<TSettings> operationContext);

        bool ShouldIndentBody(Node segmentNode, FormatOperationContext<TSettings> operationContext);
        
        bool ShouldIndentOpenBrace(Node segmentNode, FormatOperationContext<TSettings> operationContext, BracePosition bracePosition);

        bool ShouldIndentCloseBrace(Node segmentNode, FormatOperationContext<TSettings> operationContext, BracePosition bracePosition);

        Node GetNodeForOpenBracePosition(Node segmentNode, FormatOperationContext<TSettings> operationContext);

        int GetBraceIndentationSize(Node braceNode, Node segmentNode, FormatOperationContext<TSettings> operationContext, BracePosition bracePosition, ushort indentationSize);

        int GetBodyIndentationSize(Node segmentNode, FormatOperationContext<TSettings> operationContext, BracePosition bracePosition, ushort indentationSize);
        
        Node GetOpenBraceNode(Node segmentNode, FormatOperationContext<TSettings> operationContext);
        
        Node GetCloseBraceNode(Node segmentNode, FormatOperationContext<TSettings> operationContext);

        Node GetFirstNodeAfterOpenBraceNode(Node segmentNode, FormatOperationContext<TSettings> operationContext);
        
        Node GetFirstNodeAfterSegmentNode(Node segmentNode, FormatOperationContext<TSettings> operationContext);

        Node GetLastNodeBeforeCloseBraceNode(Node segmentNode, FormatOperationContext<TSettings> operationContext);
    }
}
