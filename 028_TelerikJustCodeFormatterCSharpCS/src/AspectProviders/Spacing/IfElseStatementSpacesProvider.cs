/*
 * Supplies space counts for if and else statements: before the closing parenthesis, after the
 * opening parenthesis, and after the if or else keyword. The parenthesis counts come straight from
 * If-specific flags in the spaces settings. The keyword count first looks at the node right after
 * the keyword. If that sibling is a keyword, or its first child is a keyword or one of the
 * invocation kinds accepted by IsMethodInvocationNode, one space is forced. Otherwise KeywordSpace
 * chooses between 1 and 0.
 */
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing {
	
	internal class IfElseStatementSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings> {

		#region ISpacingProvider<CSharpCodeStyleSettings> Members

		public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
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
				// The else and if keyword tags fall through to the same handler; no other keyword
				// tag gets a count here.
				case 55:
					//tag:else_keyword
				case 71:
					//tag:if_keyword
					return this.GetSpacesAfterKeyword(node, operationContext);
			}
			return null;
		}

		#endregion

		#region private methods

		private uint? GetSpacesAfterOpenParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return operationContext.Settings.SpacesSettings.IfOpenParenthesisSpaceAfter ? (uint)1 : (uint)0;
		}

		private uint? GetSpacesBeforeCloseParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return operationContext.Settings.SpacesSettings.IfCloseParenthesisSpaceBefore ? (uint)1 : (uint)0;
		}

		private uint? GetSpacesAfterKeyword(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			// Forcing 1 keeps a following keyword or call apart from this keyword. For example,
			// when the node after 'else' starts with the 'if' keyword, the result is 1 even with
			// KeywordSpace off, so the two words are not joined.
			Node keywordSiblingNode = operationContext.Ast.GetRightSisterNode(node);
			if (keywordSiblingNode != Node.None) {
				var keywordSiblingChildNodes = operationContext.Ast.GetChildNodes(keywordSiblingNode);
				// Any() guards First(), which would throw on a sibling with no children; Node.None
				// then makes both child tests below false.
				var firstChildInKeywordSiblingNode = keywordSiblingChildNodes.Any() ? keywordSiblingChildNodes.First() : Node.None;
				if (operationContext.Ast.IsKeywordNode(keywordSiblingNode) ||
					(firstChildInKeywordSiblingNode != Node.None && (operationContext.Ast.IsKeywordNode(firstChildInKeywordSiblingNode) || this.IsMethodInvocationNode(firstChildInKeywordSiblingNode, operationContext))))
					return 1;
			}

			// Only reached when the right sibling is missing or matched none of the tests above.
			return operationContext.Settings.SpacesSettings.KeywordSpace ? (uint)1 : (uint)0;
		}

		private bool IsMethodInvocationNode(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			// Only the node's own tag is checked. An expression that merely contains a call deeper
			// down gives false unless its own tag is one of the six listed.
			switch (operationContext.Ast.GetSyntaxTag(node)) {
				case 241:
					//tag:simple_invocation
				case 289:
					//tag:member_invocation
				case 330:
					//tag:index_invocation
				case 242:
					//tag:complex_invocation
				case 238:
					//tag:invandmemexpression
				case 340:
					//tag:namespace_member_invocation
					return true;
			}
			return false;
		}

		#endregion

	}

}
