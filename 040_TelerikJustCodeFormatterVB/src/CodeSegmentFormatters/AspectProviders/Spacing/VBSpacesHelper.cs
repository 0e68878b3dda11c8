/*
 * Implements the VB spacing-helper contract by forwarding every call to the static generic
 * SpacingHelper closed over VBCodeStyleSettings. The node, context and out flag are passed through
 * unchanged, so VB spacing inference reuses the shared routine rather than having its own.
 */
using Telerik.JustCode.CodeStyleSettings.VB;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters.AspectProviders.Spacing
{
    class VBSpacesHelper : ISpacingHelper<VBCodeStyleSettings>
    {
        /// <summary>
        /// Returns the count SpacingHelper infers for whitespace before the node, and passes its
        /// tab flag straight out through hasTabs.
        /// </summary>
        public uint InferSpacesBefore(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext, out bool hasTabs)
        {
            return SpacingHelper<VBCodeStyleSettings>.InferSpacesBefore(node, operationContext, out hasTabs);
        }

        public uint InferSpacesAfter(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext, out bool hasTabs)
        {
            return SpacingHelper<VBCodeStyleSettings>.InferSpacesAfter(node, operationContext, out hasTabs);
        }

        public bool IsFirstNodeOnLine(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext)
        {
            return SpacingHelper<VBCodeStyleSettings>.IsFirstNodeOnLine(node, operationContext);
        }

        public bool IsLastNodeOnLine(Node node, FormatOperationContext<VBCodeStyleSettings> operationContext)
        {
            return SpacingHelper<VBCodeStyleSettings>.IsLastNodeOnLine(node, operationContext);
        }
    }
}
