/*
 * Supplies space counts around a for statement's header through the two ISpacingProvider lookups.
 * Each lookup reads the node's syntax tag. A closing parenthesis gets a count before it, and an
 * opening parenthesis or keyword gets a count after it. Every other tag, and Node.None, yields
 * null. Each count is 1 when the matching flag in the spaces settings is on and 0 when it is off,
 * so with ForOpenParenthesisSpaceAfter on, the count after the opening parenthesis is 1.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing {
	
	internal class ForStatementSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings> {

		#region ISpacingProvider<CSharpCodeStyleSettings> Members

		public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			// Node.None is rejected before the tag lookup, so the AST is never asked for the tag
			// of an empty node.
			if (node == Node.None)
				return null;
			switch (operationContext.Ast.GetSyntaxTag(node)) {
				case 155:
					//tag:close_parenthesis
					return this.GetSpacesBeforeCloseParenthesis(node, operationContext);
			}
			return null;
		}

		public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			if (node == Node.None)
				return null;
			switch (operationContext.Ast.GetSyntaxTag(node)) {
				case 154:
					//tag:open_parenthesis
					return this.GetSpacesAfterOpenParenthesis(node, operationContext);

				case 56:
					//tag:keyword
					return this.GetSpacesAfterKeyword(node, operationContext);
			}
			return null;
		}

		#endregion

		#region private methods

		private uint? GetSpacesBeforeCloseParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return operationContext.Settings.SpacesSettings.ForCloseParenthesisSpaceBefore ? (uint)1 : (uint)0;
		}

		private uint? GetSpacesAfterOpenParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return operationContext.Settings.SpacesSettings.ForOpenParenthesisSpaceAfter ? (uint)1 : (uint)0;
		}

		/// <summary>
		/// Reads the shared KeywordSpace flag rather than a for-specific one, so the space after
		/// this keyword follows the same switch that the if/else provider falls back to.
		/// </summary>
		private uint? GetSpacesAfterKeyword(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return operationContext.Settings.SpacesSettings.KeywordSpace ? (uint)1 : (uint)0;
		}

		#endregion

	}

}
