/*
 * Supplies space counts around the parentheses and commas of parameter lists. Every helper
 * classifies the token by the tag of its grandparent, found through GetParentNodeTag. The five
 * kinds listed in the switches, from delegate_method_decl through ctor_signature, use the
 * Method...InDeclaration flags. Any other grandparent uses the Parameters... flags, except that
 * commas there get null. The space after a closing parenthesis is null under the five kinds.
 * Before a closing parenthesis, the count is forced to 0 when the token's parent has two or fewer
 * children. A missing grandparent makes every helper return null.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing {
	
	internal class MethodDeclarationSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings> {

		#region ISpacingProvider<CSharpCodeStyleSettings> Members

		public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			if (node == Node.None)
				return null;
			switch (operationContext.Ast.GetSyntaxTag(node)) {
				case 154:
					//tag:open_parenthesis
					return this.GetSpacesBeforeOpenParenthesis(node, operationContext);
				case 155:
					//tag:close_parenthesis
					return this.GetSpacesBeforeCloseParenthesis(node, operationContext);
				case 157:
					//tag:comma
					return this.GetSpacesBeforeCommaInMethodDeclaration(node, operationContext);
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
				case 155:
					//tag:close_parenthesis
					return this.GetSpacesAfterCloseParenthesis(node, operationContext);
				case 157:
					//tag:comma
					return this.GetSpacesAfterCommaInMethodDeclaration(node, operationContext);
			}
			return null;
		}

		#endregion

		#region private methods

		/// <summary>
		/// Under the five declaration kinds, the break leads to null, so no count follows their
		/// closing parenthesis; any other grandparent uses ParametersCloseParenthesisSpaceAfter.
		/// </summary>
		private uint? GetSpacesAfterCloseParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			var parentNodeTag = this.GetParentNodeTag(node, operationContext);
			if (!parentNodeTag.HasValue)
				return null;
			switch (parentNodeTag.Value) {
				case 212:
					//tag:delegate_method_decl
				case 213:
					//tag:operator_method_decl
				case 216:
					//tag:generic_method_decl
				case 317:
					//tag:ext_method_decl
				case 320:
					//tag:ctor_signature
					break;
				default:
					return operationContext.Settings.SpacesSettings.ParametersCloseParenthesisSpaceAfter ? (uint)1 : (uint)0;
			}
			return null;
		}

		/// <summary>
		/// Both paths give 1 or 0. The declaration kinds break out of the switch to
		/// MethodOpenParenthesisInDeclarationSpaceAfter, and other grandparents return
		/// ParametersOpenParenthesisSpaceAfter from the default branch.
		/// </summary>
		private uint? GetSpacesAfterOpenParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			var parentNodeTag = this.GetParentNodeTag(node, operationContext);
			if (!parentNodeTag.HasValue)
				return null;
			switch (parentNodeTag.Value) {
				case 212:
					//tag:delegate_method_decl
				case 213:
					//tag:operator_method_decl
				case 216:
					//tag:generic_method_decl
				case 317:
					//tag:ext_method_decl
				case 320:
					//tag:ctor_signature
				
					break;
				default:
					return operationContext.Settings.SpacesSettings.ParametersOpenParenthesisSpaceAfter ? (uint)1 : (uint)0;
			}
			return operationContext.Settings.SpacesSettings.MethodOpenParenthesisInDeclarationSpaceAfter ? (uint)1 : (uint)0;
		}

		/// <summary>
		/// Goes up two levels, from the token to its parent and then to that node's parent, and
		/// reads that node's tag. When no such node exists it returns null, which each caller
		/// passes on as null.
		/// </summary>
		private int? GetParentNodeTag(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			Node parent = operationContext.Ast.GetParentNode(operationContext.Ast.GetParentNode(node));
			if (parent == Node.None)
				return null;
			return operationContext.Ast.GetSyntaxTag(parent);
		}

		/// <summary>
		/// Counts the children of the token's parent against a threshold of two. If the parent of
		/// ')' holds only '(' and ')', the count is 2 and the result is false.
		/// </summary>
		private bool NodeHasSiblingParameters(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return operationContext.Ast.GetChildCount(operationContext.Ast.GetParentNode(node)) > 2;
		}

		private uint? GetSpacesBeforeCloseParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			uint? requiredSpaces = null;
			var parentNodeTag = this.GetParentNodeTag(node, operationContext);
			if (!parentNodeTag.HasValue)
				return null;
			switch (parentNodeTag.Value) {
				case 212:
					//tag:delegate_method_decl
				case 213:
					//tag:operator_method_decl
				case 216:
					//tag:generic_method_decl
				case 317:
					//tag:ext_method_decl
				case 320:
					//tag:ctor_signature
					requiredSpaces = operationContext.Settings.SpacesSettings.MethodCloseParenthesisInDeclarationSpaceBefore ? (uint)1 : (uint)0;
					break;
				default:
					requiredSpaces = operationContext.Settings.SpacesSettings.ParametersCloseParenthesisSpaceBefore ? (uint)1 : (uint)0;
					break;
			}
			// The sibling test overrides whichever flag was chosen. For example,
			// MethodCloseParenthesisInDeclarationSpaceBefore on gives 1, but a parent with only
			// two children drops it to 0, so an empty list keeps '()' with no space inside.
			if(requiredSpaces != null)
			{
				if(!NodeHasSiblingParameters(node,operationContext))
				{
					requiredSpaces = 0;
				}
			}
			return requiredSpaces;
		}

		/// <summary>
		/// Declaration kinds break out to MethodOpenParenthesisInDeclarationSpaceBefore, and other
		/// grandparents use ParametersOpenParenthesisSpaceBefore, mirroring the after-open lookup.
		/// </summary>
		private uint? GetSpacesBeforeOpenParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			var parentNodeTag = this.GetParentNodeTag(node, operationContext);
			if (!parentNodeTag.HasValue)
				return null;
			switch (parentNodeTag.Value) {
				case 212:
					//tag:delegate_method_decl
				case 213:
					//tag:operator_method_decl
				case 216:
					//tag:generic_method_decl
				case 317:
					//tag:ext_method_decl
				case 320:
					//tag:ctor_signature
					break;
				default:
					return operationContext.Settings.SpacesSettings.ParametersOpenParenthesisSpaceBefore ? (uint)1 : (uint)0;
			}
			return operationContext.Settings.SpacesSettings.MethodOpenParenthesisInDeclarationSpaceBefore ? (uint)1 : (uint)0;
		}

		/// <summary>
		/// Commas under any grandparent outside the five declaration kinds get null, so this
		/// provider sets no comma spacing for other parameter lists.
		/// </summary>
		private uint? GetSpacesBeforeCommaInMethodDeclaration(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			var parentNodeTag = this.GetParentNodeTag(node, operationContext);
			if (!parentNodeTag.HasValue)
				return null;
			switch (parentNodeTag.Value) {
				case 212:
					//tag:delegate_method_decl
				case 213:
					//tag:operator_method_decl
				case 216:
					//tag:generic_method_decl
				case 317:
					//tag:ext_method_decl
				case 320:
					//tag:ctor_signature
					return operationContext.Settings.SpacesSettings.MethodCommaInDeclarationSpaceBefore ? (uint)1 : (uint)0;
			}
			return null;
		}

		/// <summary>
		/// Mirrors the before-comma lookup. With MethodCommaInDeclarationSpaceAfter on and
		/// MethodCommaInDeclarationSpaceBefore off, a comma in 'int a,int b' gets 0 spaces before
		/// it and 1 after.
		/// </summary>
		private uint? GetSpacesAfterCommaInMethodDeclaration(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			var parentNodeTag = this.GetParentNodeTag(node, operationContext);
			if (!parentNodeTag.HasValue)
				return null;
			switch (parentNodeTag.Value) {
				case 212:
					//tag:delegate_method_decl
				case 213:
					//tag:operator_method_decl
				case 216:
					//tag:generic_method_decl
				case 317:
					//tag:ext_method_decl
				case 320:
					//tag:ctor_signature
					return operationContext.Settings.SpacesSettings.MethodCommaInDeclarationSpaceAfter ? (uint)1 : (uint)0;
			}
			return null;
		}

		#endregion

	}

}
