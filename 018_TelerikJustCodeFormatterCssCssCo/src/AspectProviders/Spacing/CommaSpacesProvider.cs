/*
 * Supplies the number of spaces before and after comma tokens in CSS-family code. For a comma,
 * both public methods call a private getter that reads BeforeCommas or AfterCommas from the Less
 * or CSS settings; any other tag yields null.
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
	internal class CommaSpacesProvider : ISpacingProvider<CssBasedLanguagesCodeStyleSettings>
	{
		public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag(node);
			// The Less branch and the non-Less branch both test only for TG_COMMA and call the
			// same getter, which makes its own Less check to pick the settings type.
			if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
			{
				if (nodeSyntaxTag == (int)SyntaxTags.TG_COMMA)
				{
					return GetSpacesBeforeComma(operationContext);
				}
			}
			else
			{
				if (nodeSyntaxTag == (int)SyntaxTags.TG_COMMA)
				{
					return GetSpacesBeforeComma(operationContext);
				}
			}


			// Every non-comma tag reaches this line in either language and gets null, meaning this
			// provider gives no count.
			return null;
		}

		public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag(node);
			if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
			{
				if (nodeSyntaxTag == (int)SyntaxTags.TG_COMMA)
				{
					return GetSpacesAfterComma(operationContext);
				}
			}
			else
			{
				if (nodeSyntaxTag == (int)SyntaxTags.TG_COMMA)
				{
					return GetSpacesAfterComma(operationContext);
				}
			}

			return null;
		}

		private uint? GetSpacesBeforeComma(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
			{
				// The cast to LessCodeStyleSettings holds because it runs only when
				// IsLessCodeStyleSettings is true; for example, a BeforeCommas value of 0 yields
				// 0u.
				return (uint)((StringBasedSettingsOption<int>)((LessCodeStyleSettings)operationContext.Settings).SpacesSettings.BeforeCommas).Value;
			}

			// Otherwise Settings must be a CssCodeStyleSettings, or this cast throws
			// InvalidCastException.
			return (uint)((StringBasedSettingsOption<int>)((CssCodeStyleSettings)operationContext.Settings).SpacesSettings.BeforeCommas).Value;
		}

		private uint? GetSpacesAfterComma(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
			{
				return (uint)((StringBasedSettingsOption<int>)((LessCodeStyleSettings)operationContext.Settings).SpacesSettings.AfterCommas).Value;
			}

			return (uint)((StringBasedSettingsOption<int>)((CssCodeStyleSettings)operationContext.Settings).SpacesSettings.AfterCommas).Value;
		}
	}
}
