/*
 * Infers how many spaces come before or after a node, reporting through hasTabs whether tabs are
 * present, and tests whether a node is first or last on its line.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.Common.Spacing
{
    public interface ISpacingHelper<TSettings> where TSettings : ISharedSettingObject
    {
        uint InferSpacesBefore(Node node, FormatOperationContext<TSettings> operationContext, out bool hasTabs);

        uint InferSpacesAfter(Node node, FormatOperationContext<TSettings> operationContext, out bool hasTabs);

        bool IsFirstNodeOnLine(Node node, FormatOperationContext<TSettings> operationContext);

        bool IsLastNodeOnLine(Node node, FormatOperationContext<TSettings> operationContext);
    }
}
