/*
 * Decides how many spaces go before and after colon and semicolon tokens in CSS-family code. The
 * two public methods read the node's syntax tag from the context's tree and hand colon and
 * semicolon nodes to four private getters; every other tag gets null. Each getter checks
 * IsLessCodeStyleSettings again and reads the count from LessCodeStyleSettings or
 * CssCodeStyleSettings, so the choice of language is made in the getters, not in the public
 * dispatch.
 */
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Css;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.Spacing
{
	internal class ColonAndSemicolonSpacesProvider : ISpacingProvider<CssBasedLanguagesCodeStyleSettings>
	{
		public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag(node);
			// Both this Less branch and the switch below send colons and semicolons to the same
			// getters, and the getters themselves pick the Less or CSS setting.
			if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
			{
				switch (nodeSyntaxTag)
				{
					case (int)SyntaxTags.TG_COLON:
						return GetSpacesBeforeColon(operationContext);
					case (int)SyntaxTags.TG_SEMICOLON:
						return GetSpacesBeforeSemicolon(operationContext);
						
					default:
						// Any tag other than a colon or semicolon returns null rather than 0, so
						// this provider gives no count for that node.
						return null;
				}
			}

			switch (nodeSyntaxTag)
			{
				case (int)SyntaxTags.TG_COLON:
					return GetSpacesBeforeColon(operationContext);
				case (int)SyntaxTags.TG_SEMICOLON:
					return GetSpacesBeforeSemicolon(operationContext);

				default:
					return null;
			}
		}
		public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag(node);

			if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
			{
				switch (nodeSyntaxTag)
				{
					case (int)SyntaxTags.TG_COLON:
						return GetSpacesAfterColon(operationContext);
					case (int)SyntaxTags.TG_SEMICOLON:
						return GetSpacesAfterSemicolon(operationContext);

					default:
						return null;
				}
			}

			switch (nodeSyntaxTag)
			{
				case (int)SyntaxTags.TG_COLON:
					return GetSpacesAfterColon(operationContext);
				case (int)SyntaxTags.TG_SEMICOLON:
					return GetSpacesAfterSemicolon(operationContext);

				default:
					return null;
			}
		}

		private uint? GetSpacesBeforeColon(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
			{
				// Less doesn't have such setting for now
				return 0;
			}

			// This line is reached only when the Less check is false, so Settings must be a
			// CssCodeStyleSettings or the cast throws InvalidCastException. The int option value
			// becomes the count; for example, a BeforeColons value of 1 yields 1u.
			return (uint) ((StringBasedSettingsOption<int>) ((CssCodeStyleSettings) operationContext.Settings).SpacesSettings.BeforeColons).Value;
		}

		private uint? GetSpacesAfterColon(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
			{
				// For Less, the after-colon count comes from LessCodeStyleSettings.AfterColons,
				// while the before-colon count is fixed at 0 above.
				return (uint) ((StringBasedSettingsOption<int>) ((LessCodeStyleSettings) operationContext.Settings).SpacesSettings.AfterColons).Value;
			}

			return (uint) ((StringBasedSettingsOption<int>) ((CssCodeStyleSettings) operationContext.Settings).SpacesSettings.AfterColons).Value;
		}

		private uint? GetSpacesBeforeSemicolon(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
			{
				// Each Less getter casts Settings to LessCodeStyleSettings only after
				// IsLessCodeStyleSettings returned true, and each CSS path casts to
				// CssCodeStyleSettings, so every cast sits behind the same check.
				return (uint) ((StringBasedSettingsOption<int>) ((LessCodeStyleSettings) operationContext.Settings).SpacesSettings.BeforeSemicolons).Value;
			}

			return (uint) ((StringBasedSettingsOption<int>) ((CssCodeStyleSettings) operationContext.Settings).SpacesSettings.BeforeSemicolons).Value;
		}
		private uint? GetSpacesAfterSemicolon(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
			{
				return (uint) ((StringBasedSettingsOption<int>) ((LessCodeStyleSettings) operationContext.Settings).SpacesSettings.AfterSemicolons).Value;
			}

			return (uint) ((StringBasedSettingsOption<int>) ((CssCodeStyleSettings) operationContext.Settings).SpacesSettings.AfterSemicolons).Value;
		}
	}
}
