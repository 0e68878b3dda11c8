/*
 * Sets spaces in a catch clause header: after the catch keyword and inside its parentheses. The
 * keyword gap uses the shared KeywordSpace setting rather than a catch-specific one, while the
 * inner gaps use CatchOpenParenthesisSpaceAfter and CatchCloseParenthesisSpaceBefore. Both public
 * methods return null for Node.None before reading its tag, and every unlisted tag also yields
 * null.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.CSharp.CodeStyleSettingsSchema;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Core.SyntaxAnalysis;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters;
using Telerik.JustCode.Formatter.CSharp.CSharpFormatterSchema;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing {
	class CatchClauseSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings> {
		#region ISpacingProvider

		public uint? GetRequiredSpacesBefore (Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			if (node == Node.None) {
				return null;
			}

			int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag (node);

			switch (nodeSyntaxTag) {
			case (int)CSharpGrammarTags.RIGHT_PARENTHESIS:
				// Only the inner side of `)` is set here, so the space after the closing
				// parenthesis gets null from this provider.
				return GetSpacesBeforeCloseParenthesis (node, operationContext);
			default:
				break;
			}

			return null;
		}

		public uint? GetRequiredSpacesAfter (Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			if (node == Node.None) {
				return null;
			}

			int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag (node);

			switch (nodeSyntaxTag) {
			case (int)CSharpGrammarTags.CATCH:
				// Reads the general KeywordSpace setting, so true gives `catch (Exception e)` and
				// false gives `catch(Exception e)`.
				return GetSpacesAfterCatchKeyword (node, operationContext);
			case (int)CSharpGrammarTags.LEFT_PARENTHESIS:
				// With both inner settings true, the header reads `catch ( Exception e )`.
				return GetSpacesAfterOpenParenthesis (node, operationContext);
			default:
				break;
			}

			return null;
		}

		#endregion

		#region Helpers

		uint? GetSpacesAfterCatchKeyword (Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return (bool)operationContext.Settings.SpacesSettings.KeywordSpace ? 1u : 0u;
		}

		uint? GetSpacesBeforeCloseParenthesis (Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return (bool)operationContext.Settings.SpacesSettings.CatchCloseParenthesisSpaceBefore ? 1u : 0u;
		}

		uint? GetSpacesAfterOpenParenthesis (Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return (bool)operationContext.Settings.SpacesSettings.CatchOpenParenthesisSpaceAfter ? 1u : 0u;
		}

		#endregion
	}
}
