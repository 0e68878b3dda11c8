/*
 * Gives Less-only spacing inside function calls: the count after an opening parenthesis and the
 * count before a closing one. Both methods read the node's syntax tag. They return the configured
 * value only when IsLessCodeStyleSettings is true and the tag is the matching Less parenthesis
 * tag; plain CSS always gets null.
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
	internal class FunctionExpressionSpacesProvider : ISpacingProvider<CssBasedLanguagesCodeStyleSettings>
	{
		public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag(node);
			if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
			{
				var settings = (LessCodeStyleSettings)operationContext.Settings;

				switch (nodeSyntaxTag)
				{
					case (int)LessSpecificSyntaxTags.TG_LT_RPAREN:
						// On the before side only the closing tag gets a value; an opening
						// parenthesis gets null here and is handled in GetRequiredSpacesAfter. A
						// BeforeCloseParenthesisInFunctions value of 1 yields 1u.
						return (uint)((StringBasedSettingsOption<int>)(settings.SpacesSettings.BeforeCloseParenthesisInFunctions)).Value;

					default:
						return null;
				}
			}

			return null;
		}

		public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag(node);
			if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
			{
				var settings = (LessCodeStyleSettings)operationContext.Settings;

				switch (nodeSyntaxTag)
				{
					case (int)LessSpecificSyntaxTags.TG_LT_LPAREN:
						// This mirrors the before case: on the after side only the opening tag
						// gets a value, and a closing parenthesis gets null.
						return (uint)((StringBasedSettingsOption<int>)(settings.SpacesSettings.AfterOpenParenthesisInFunctions)).Value;

					default:
						return null;
				}
			}

			return null;
		}
	}
}
