/*
 * Classifies nodes for wrapping decisions: whether a node is a method invocation or a field
 * access, and whether a segment is a chained, parent or first-child method invocation. It also
 * finds the identifier node of an invocation segment.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.Common.Wrapping
{
    public interface IWrappingHelper<TSettings>  where TSettings : ISharedSettingObject
    {
        bool IsNodeMethodInvocation(Node node, FormatOperationContext<TSettings> operationContext);

        bool IsNodeFieldAccess(Node node, FormatOperationContext<TSettings> operationContext);

        bool IsChainedMethodInvocation(Node segmentNode, FormatOperationContext<TSettings> operationContext);

        bool IsParentMethodInvocation(Node segmentNode, FormatOperationContext<TSettings> operationContext);

        bool IsFirstChildMethodInvocation(Node segmentNode, FormatOperationContext<TSettings> operationContext);

        Node FindMethodInvocationIdentifierNode(Node segmentNode, FormatOperationContext<TSettings> operationContext);
    }
}
