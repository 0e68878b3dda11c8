/*
 * Gives Less spacing just inside the parentheses of operations: the count before a closing
 * parenthesis and after an opening one. When IsLessCodeStyleSettings is true, each public method
 * checks for a single tag and calls a getter that reads the matching InOperations option. CSS
 * settings and other tags get null.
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
	internal class OperationsSpacesProvider : ISpacingProvider<CssBasedLanguagesCodeStyleSettings>
	{
		public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
			{
				int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag(node);
				switch (nodeSyntaxTag)
				{
					// Only TG_RPAREN gets a value on the before side and only TG_LPAREN on the
					// after side, so the spaces outside the parentheses get null here.
					case (int) SyntaxTags.TG_RPAREN:
						return GetSpacesBeforeRightParenthesis(operationContext);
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
					case (int) SyntaxTags.TG_LPAREN:
						return GetSpacesAfterLeftParenthesis(operationContext);
				}
			}

			return null;
		}

		private uint? GetSpacesBeforeRightParenthesis(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			// The cast to LessCodeStyleSettings has no check of its own and holds only because
			// callers reach it from the Less branch. A value of 2 yields 2u.
			return (uint)((StringBasedSettingsOption<int>)((LessCodeStyleSettings)operationContext.Settings).SpacesSettings.BeforeCloseParenthesisInOperations).Value;
		}

		private uint? GetSpacesAfterLeftParenthesis(FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			return (uint)((StringBasedSettingsOption<int>)((LessCodeStyleSettings)operationContext.Settings).SpacesSettings.AfterOpenParenthesisInOperations).Value;
		}
	}
}
