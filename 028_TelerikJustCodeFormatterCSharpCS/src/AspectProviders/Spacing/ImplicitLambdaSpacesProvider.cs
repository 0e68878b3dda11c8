/*
 * Supplies space counts at the braces of an implicit lambda body. Before the closing brace and
 * after the opening brace, the counts come from the ImplicitLambda flags in the spaces settings, 1
 * when on and 0 when off. After the closing brace, the decision is handed to
 * BlockSpacesProvider.GetSpacesAfterCloseBrace, which the indexer and method-body providers also
 * call. Before the opening brace, and for every other tag, the result is null.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing {
	
	internal class ImplicitLambdaSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings> {

		#region ISpacingProvider<CSharpCodeStyleSettings> Members

		public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			switch (operationContext.Ast.GetSyntaxTag(node)) {
				case 150:
					//tag:open_brace
					return this.GetSpacesBeforeOpenBrace(node, operationContext);
				case 151:
					//tag:close_brace
					return this.GetSpacesBeforeCloseBrace(node, operationContext);
				default:
					return null;
			}
		}

		public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			switch (operationContext.Ast.GetSyntaxTag(node)) {
				case 150:
					//tag:open_brace
					return this.GetSpacesAfterOpenBrace(node, operationContext);
				// Delegating here keeps the space after a closing brace the same for lambda,
				// indexer and method bodies, since those providers make the same call.
				case 151:
					//tag:close_brace
					return BlockSpacesProvider.GetSpacesAfterCloseBrace(node, operationContext);
				default:
					return null;
			}
		}

		#endregion

		#region private methods

		/// <summary>
		/// Returns null whatever the settings, so this provider gives no count before the opening
		/// brace of an implicit lambda.
		/// </summary>
		private uint? GetSpacesBeforeOpenBrace(Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return null;
		}

		private uint? GetSpacesBeforeCloseBrace(Node closeBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return operationContext.Settings.SpacesSettings.ImplicitLambdaSpaceBeforeCloseBrace ? 1u : 0u;
		}

		private uint? GetSpacesAfterOpenBrace(Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return operationContext.Settings.SpacesSettings.ImplicitLambdaSpaceAfterOpenBrace ? 1u : 0u;
		}

		#endregion

	}

}
