/*
 * Sets the spaces inside and after the parentheses of a cast expression from the three
 * CastExpression settings. Before a node only RIGHT_PARENTHESIS gets a count, and after a node
 * only LEFT_PARENTHESIS and RIGHT_PARENTHESIS do. No count is given before LEFT_PARENTHESIS or for
 * any other tag, which yield null, and each helper maps true to 1 and false to 0.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.CSharp.CodeStyleSettingsSchema;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Core.SyntaxAnalysis;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters;
using Telerik.JustCode.Formatter.CSharp.CSharpFormatterSchema;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing {
	class CastExpressionSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings> {
		#region ISpacingProvider

		public uint? GetRequiredSpacesBefore (Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag (node);

			switch (nodeSyntaxTag) {
			case (int)CSharpGrammarTags.RIGHT_PARENTHESIS:
				// This is the inner side of `)`, and it pairs with the after-open count to pad
				// both inner sides, giving `( int )` when both settings are true and `(int)` when
				// both are false.
				return GetSpacesBeforeCloseParenthesis (node, operationContext);
			}

			return null;
		}

		public uint? GetRequiredSpacesAfter (Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag (node);

			switch (nodeSyntaxTag) {
			case (int)CSharpGrammarTags.LEFT_PARENTHESIS:
				return GetSpacesAfterOpenParenthesis (node, operationContext);
			case (int)CSharpGrammarTags.RIGHT_PARENTHESIS:
				// With CastExpressionSpaceAfterCloseParenthesis true, `(int)x` becomes `(int) x`;
				// with it false, the operand sits against the parenthesis.
				return GetSpacesAfterCloseParenthesis (node, operationContext);
			}

			return null;
		}

		#endregion

		#region Helpers

		uint? GetSpacesBeforeCloseParenthesis (Node closeBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return (bool)operationContext.Settings.SpacesSettings.CastExpressionSpaceBeforeCloseParenthesis ? 1u : 0u;
		}

		uint? GetSpacesAfterOpenParenthesis (Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return (bool)operationContext.Settings.SpacesSettings.CastExpressionSpaceAfterOpenParenthesis ? 1u : 0u;
		}

		uint? GetSpacesAfterCloseParenthesis (Node closeBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return (bool)operationContext.Settings.SpacesSettings.CastExpressionSpaceAfterCloseParenthesis ? 1u : 0u;
		}

		#endregion
	}
}
