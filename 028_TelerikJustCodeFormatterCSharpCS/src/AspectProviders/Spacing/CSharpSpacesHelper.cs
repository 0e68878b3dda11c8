/*
 * Adapts a shared generic spacing helper to C# settings. Each of the four methods passes its node
 * and operation context unchanged to the matching static SpacingHelper<CSharpCodeStyleSettings>
 * method and returns that result. The class keeps no state and adds no C#-specific logic of its
 * own.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
    [SpacingHelperPartCapability()]
    internal class CSharpSpacesHelper : ISpacingHelper<CSharpCodeStyleSettings>
    {
        #region ISpacingHelper<CSharpCodeStyleSettings> Members

        /// <summary>
        /// The static helper sets the hasTabs out value, and it is handed straight back to the
        /// caller together with the returned space count.
        /// </summary>
        public uint InferSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, out bool hasTabs)
        {
            return SpacingHelper<CSharpCodeStyleSettings>.InferSpacesBefore(node, operationContext, out hasTabs);
        }

        public uint InferSpacesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext, out bool hasTabs)
        {
            return SpacingHelper<CSharpCodeStyleSettings>.InferSpacesAfter(node, operationContext, out hasTabs);
        }

        /// <summary>
        /// Like the inference methods above, the line-position answers come entirely from the
        /// static helper.
        /// </summary>
        public bool IsFirstNodeOnLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return SpacingHelper<CSharpCodeStyleSettings>.IsFirstNodeOnLine(node, operationContext);
        }

        public bool IsLastNodeOnLine(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
        {
            return SpacingHelper<CSharpCodeStyleSettings>.IsLastNodeOnLine(node, operationContext);
        }

        #endregion
    }
}
