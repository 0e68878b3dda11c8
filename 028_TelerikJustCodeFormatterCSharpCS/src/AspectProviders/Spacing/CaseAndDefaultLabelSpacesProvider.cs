/*
 * Sets spaces around the braces of a block that follows a case or default label. Only the space
 * before the opening brace has its own setting, CaseAndDefaultLabelSpaceBeforeOpenBrace. The space
 * before the closing brace and the space after the opening brace reuse the general block settings.
 * The space after the closing brace is delegated to BlockSpacesProvider.GetSpacesAfterCloseBrace,
 * so its semicolon, synthetic-node and same-line rules apply here too, and tags other than the two
 * braces yield null.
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
	class CaseAndDefaultLabelSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings> {
		#region ISpacingProvider

		public uint? GetRequiredSpacesBefore (Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag (node);

			switch (nodeSyntaxTag) {
			case (int)CSharpGrammarTags.OPEN_BRACE:
				return GetSpacesBeforeOpenBrace (node, operationContext);
			case (int)CSharpGrammarTags.CLOSE_BRACE:
				return GetSpacesBeforeCloseBrace (node, operationContext);
			}

			return null;
		}

		public uint? GetRequiredSpacesAfter (Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag (node);

			switch (nodeSyntaxTag) {
			case (int)CSharpGrammarTags.OPEN_BRACE:
				return GetSpacesAfterOpenBrace (node, operationContext);
			case (int)CSharpGrammarTags.CLOSE_BRACE:
				// Delegated so both providers give the same result after `}`, which means a change
				// to that static method changes case label blocks as well.
				return BlockSpacesProvider.GetSpacesAfterCloseBrace (node, operationContext);
			}

			return null;
		}

		#endregion

		#region Helpers

		uint? GetSpacesBeforeOpenBrace (Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return (bool)operationContext.Settings.SpacesSettings.CaseAndDefaultLabelSpaceBeforeOpenBrace ? 1u : 0u;
		}

		/// <summary>
		/// Reads the block setting, not a case-label one, so changing BlockSpaceBeforeCloseBrace
		/// also moves this brace.
		/// </summary>
		uint? GetSpacesBeforeCloseBrace (Node closeBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return (bool)operationContext.Settings.SpacesSettings.BlockSpaceBeforeCloseBrace ? 1u : 0u;
		}

		uint? GetSpacesAfterOpenBrace (Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return (bool)operationContext.Settings.SpacesSettings.BlockSpaceAfterOpenBrace ? 1u : 0u;
		}

		#endregion
	}
}
