/*
 * Supplies spacing inside Less mixin parameter lists: around the parentheses, colons and commas.
 * The public methods act only when IsLessCodeStyleSettings is true and pick a getter by the node's
 * syntax tag. They return null for CSS settings or any other tag. Each getter reads one
 * mixin-specific option from LessCodeStyleSettings and converts its int value to a space count.
 */
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.Spacing
{
	internal class MixinParametersSpacesProvider : ISpacingProvider<CssBasedLanguagesCodeStyleSettings>
	{
		public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			// The private getters cast to LessCodeStyleSettings without checking, so they rely on
			// being called only from inside this Less branch.
			if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
			{
				int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag(node);
				// The tag alone selects the getter; the node's place in the tree is not examined
				// here.
				switch (nodeSyntaxTag)
				{
					case (int) SyntaxTags.TG_LPAREN:
						return GetSpacesBeforeLeftParenthesis(operationContext);
					// Before-spacing covers both parentheses, while after-spacing below covers
					// only the opening one, so a closing parenthesis gets null on its after side.
					case (int) SyntaxTags.TG_RPAREN:
						return GetSpacesBeforeRightParenthesis(operationContext);
					case (int) SyntaxTags.TG_COLON:
						// Colons and commas in mixins use their own InMixins options rather than
						// the general colon and comma settings that the other providers read.
						return GetSpacesBeforeColon(operationContext);
					case (int) SyntaxTags.TG_COMMA:
						return GetSpacesBeforeComma(operationContext);
				}
			}

			return null;
		}

		public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
			{
				int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag(node);
				switch (nodeSyntaxTag)
				{
					case (int) SyntaxTags.TG_COLON:
						return GetSpacesAfterColon(operationContext);
					case (int) SyntaxTags.TG_COMMA:
						return GetSpacesAfterComma(operationContext);
					case (int) SyntaxTags.TG_LPAREN:
						// For example, with AfterOpenParenthesisInMixins set to 0, a TG_LPAREN
						// node gets 0u after it; with BeforeOpenParenthesisInMixins set to 1, it
						// gets 1u before it.
						return GetSpacesAfterLeftParenthesis(operationContext);
				}
			}

			return null;
		}

		private uint? GetSpacesBeforeLeftParenthesis(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			return (uint)((StringBasedSettingsOption<int>)((LessCodeStyleSettings)operationContext.Settings).SpacesSettings.BeforeOpenParenthesisInMixins).Value;
		}

		private uint? GetSpacesAfterLeftParenthesis(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			return (uint)((StringBasedSettingsOption<int>)((LessCodeStyleSettings)operationContext.Settings).SpacesSettings.AfterOpenParenthesisInMixins).Value;
		}

		private uint? GetSpacesBeforeRightParenthesis(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			return (uint)((StringBasedSettingsOption<int>)((LessCodeStyleSettings)operationContext.Settings).SpacesSettings.BeforeCloseParenthesisInMixins).Value;
		}

		private uint? GetSpacesBeforeColon(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			return (uint)((StringBasedSettingsOption<int>)((LessCodeStyleSettings)operationContext.Settings).SpacesSettings.BeforeColonInMixins).Value;
		}

		private uint? GetSpacesAfterColon(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			return (uint)((StringBasedSettingsOption<int>)((LessCodeStyleSettings)operationContext.Settings).SpacesSettings.AfterColonInMixins).Value;
		}
		
		private uint? GetSpacesBeforeComma(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			return (uint)((StringBasedSettingsOption<int>)((LessCodeStyleSettings)operationContext.Settings).SpacesSettings.BeforeCommaInMixins).Value;
		}

		private uint? GetSpacesAfterComma(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			return (uint)((StringBasedSettingsOption<int>)((LessCodeStyleSettings)operationContext.Settings).SpacesSettings.AfterCommaInMixins).Value;
		}
	}
}
