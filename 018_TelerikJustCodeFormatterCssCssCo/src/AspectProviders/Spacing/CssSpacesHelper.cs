/*
 * Adapts the shared SpacingHelper to the CSS-family settings type by implementing ISpacingHelper
 * over CssBasedLanguagesCodeStyleSettings. Each of the four methods forwards its node and context
 * unchanged to the matching static SpacingHelper method and returns that result, adding no
 * CSS-specific logic.
 */
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.Spacing
{
	internal class CssSpacesHelper : ISpacingHelper<CssBasedLanguagesCodeStyleSettings>
	{
		public uint InferSpacesBefore(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext, out bool hasTabs)
		{
			// The out hasTabs value is passed straight through, so callers see whatever the shared
			// helper reports about tabs in the spacing.
			return SpacingHelper<CssBasedLanguagesCodeStyleSettings>.InferSpacesBefore(node, operationContext, out hasTabs);
		}

		public uint InferSpacesAfter(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext, out bool hasTabs)
		{
			return SpacingHelper<CssBasedLanguagesCodeStyleSettings>.InferSpacesAfter(node, operationContext, out hasTabs);
		}

		public bool IsFirstNodeOnLine(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			return SpacingHelper<CssBasedLanguagesCodeStyleSettings>.IsFirstNodeOnLine(node, operationContext);
		}

		public bool IsLastNodeOnLine(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			return SpacingHelper<CssBasedLanguagesCodeStyleSettings>.IsLastNodeOnLine(node, operationContext);
		}
	}
}
