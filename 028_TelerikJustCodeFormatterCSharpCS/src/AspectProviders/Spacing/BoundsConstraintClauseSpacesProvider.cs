/*
 * Sets the spaces on both sides of the colon that opens a type parameter constraint clause, from
 * the two TypeParameterConstraintColon settings. Each public method returns null for Node.None
 * before asking the tree for a tag, and only the COLON tag reaches a helper. The helper maps true
 * to 1 and false to 0, so with both settings true `where T : class` keeps one space on each side
 * of the colon.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Core.SyntaxAnalysis;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters;
using Telerik.JustCode.Formatter.CSharp.CSharpFormatterSchema;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing {
	class BoundsConstraintClauseSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings> {
		#region ISpacingProvider

		public uint? GetRequiredSpacesBefore (Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			if (node == Node.None) {
				return null;
			}

			// No check is made on the colon's parent, so every COLON node passed in gets the
			// constraint settings.
			int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag (node);

			switch (nodeSyntaxTag) {
			case (int)CSharpGrammarTags.COLON:
				return GetSpacesBeforeConstraintColon (node, operationContext);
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
			case (int)CSharpGrammarTags.COLON:
				return GetSpacesAfterConstraintColon (node, operationContext);
			default:
				break;
			}

			return null;
		}

		#endregion

		#region Helpers

		uint? GetSpacesBeforeConstraintColon (Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return (bool)operationContext.Settings.SpacesSettings.TypeParameterConstraintColonSpaceBefore ? 1u : 0u;
		}

		uint? GetSpacesAfterConstraintColon (Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return (bool)operationContext.Settings.SpacesSettings.TypeParameterConstraintColonSpaceAfter ? 1u : 0u;
		}

		#endregion
	}
}
