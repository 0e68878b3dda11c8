/*
 * Works out how many spaces go before and after the parentheses and commas of call-like
 * constructs, each count being 1 or 0 from a boolean in the spacing settings. The two public
 * methods pick a handler by the token's syntax tag, and every handler looks up the tag of the node
 * two levels above the token to choose which settings apply. Invocations, element accesses,
 * attributes, attribute declarations and object creations use the method-invocation settings.
 * Other owners of a parenthesis fall back to the parameter settings, while a comma elsewhere gets
 * no count. Once its grandparent is found, a close parenthesis whose parent has at most two
 * children gets 0 spaces before it.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.CodeStyleSettings.CSharp;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
	internal class MethodInvocationSpaceProvider : ISpacingProvider<CSharpCodeStyleSettings>
	{
		/// <summary>
		/// Node.None yields null before any tag lookup. A token whose tag is not the open
		/// parenthesis, close parenthesis or comma also yields null, so this provider gives no
		/// count for it.
		/// </summary>
		public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			if (node == Node.None)
			{
				return null;
			}

			var tag = operationContext.Ast.GetSyntaxTag(node);
			switch (tag)
			{
				case CSharpSyntaxTags.MYO_OpenParenthesis:
					return GetSpacesBeforeOpenParenthesis(node, operationContext);
				case CSharpSyntaxTags.MYO_CloseParenthesis:
					return GetSpacesBeforeCloseParenthesis(node, operationContext);
				case CSharpSyntaxTags.MBO_Comma:
					return GetSpacesBeforeComma(node, operationContext);
				default:
					return null;
			}
		}

		/// <summary>
		/// Mirrors GetRequiredSpacesBefore, sending the same three tags to their after-space
		/// handlers.
		/// </summary>
		public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			if (node == Node.None)
			{
				return null;
			}

			int tag = operationContext.Ast.GetSyntaxTag(node);
			switch (tag)
			{
				case CSharpSyntaxTags.MYO_OpenParenthesis:
					return GetSpacesAfterOpenParenthesis(node, operationContext);
				case CSharpSyntaxTags.MYO_CloseParenthesis:
					return GetSpacesAfterCloseParenthesis(node, operationContext);
				case CSharpSyntaxTags.MBO_Comma:
					return GetSpacesAfterComma(node, operationContext);
				default:
					return null;
			}
		}

		/// <summary>
		/// Skips one level and returns the tag of the token's grandparent, or null when that
		/// grandparent is Node.None. For a comma whose parent's parent carries MYO_Invocation, the
		/// result is that invocation tag, which the handlers below match. Only the grandparent is
		/// compared with Node.None; the intermediate parent goes to GetParentNode as it is.
		/// </summary>
		private int? GetParentNodeTag(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			var parentNode = 
				operationContext.Ast.GetParentNode(
					operationContext.Ast.GetParentNode(node));

			if (parentNode == Node.None)
			{
				return null;
			}

			return operationContext.Ast.GetSyntaxTag(parentNode);
		}

		/// <summary>
		/// Both comma handlers share the same five grandparent tags. For those tags,
		/// MethodCommaInInvocationSpaceBefore true gives 1 and false gives 0. Any other grandparent
		/// gives null rather than 0.
		/// </summary>
		private uint? GetSpacesBeforeComma(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			var parentNodeTag = this.GetParentNodeTag(node, operationContext);

			if (!parentNodeTag.HasValue)
			{
				return null;
			}

			switch (parentNodeTag.Value)
			{
				case CSharpSyntaxTags.MYO_Invocation:
				case CSharpSyntaxTags.MYO_ElementAccessExpression:
				case CSharpSyntaxTags.MYO_Attribute:
				case CSharpSyntaxTags.MYP_AttributeDeclaration:
				case CSharpSyntaxTags.MYO_ObjectCreationExpression:
					return (uint)(operationContext.Settings.SpacesSettings.MethodCommaInInvocationSpaceBefore ? 1 : 0);
			}

			return null;
		}

		/// <summary>
		/// Same rule as GetSpacesBeforeComma, read from MethodCommaInInvocationSpaceAfter.
		/// </summary>
		private uint? GetSpacesAfterComma(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			var parentNodeTag = this.GetParentNodeTag(node, operationContext);

			if (!parentNodeTag.HasValue)
			{
				return null;
			}

			switch (parentNodeTag.Value)
			{
				case CSharpSyntaxTags.MYO_Invocation:
				case CSharpSyntaxTags.MYO_ElementAccessExpression:
				case CSharpSyntaxTags.MYO_Attribute:
				case CSharpSyntaxTags.MYP_AttributeDeclaration:
				case CSharpSyntaxTags.MYO_ObjectCreationExpression:
					return (uint)(operationContext.Settings.SpacesSettings.MethodCommaInInvocationSpaceAfter ? 1 : 0);
			}

			return null;
		}

		/// <summary>
		/// Unlike the comma handlers, an unmatched grandparent still gets a count, taken from
		/// ParametersOpenParenthesisSpaceBefore. The result is null only when the grandparent is
		/// missing.
		/// </summary>
		private uint? GetSpacesBeforeOpenParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			var parentNodeTag = this.GetParentNodeTag(node, operationContext);

			if (!parentNodeTag.HasValue)
			{
				return null;
			}

			switch (parentNodeTag.Value)
			{
				case CSharpSyntaxTags.MYO_Invocation:
				case CSharpSyntaxTags.MYO_ElementAccessExpression:
				case CSharpSyntaxTags.MYO_Attribute:
				case CSharpSyntaxTags.MYP_AttributeDeclaration:
				case CSharpSyntaxTags.MYO_ObjectCreationExpression:
					return (uint)(operationContext.Settings.SpacesSettings.MethodOpenParenthesisInInvocationSpaceBefore ? 1 : 0);
			}

			return (uint)(operationContext.Settings.SpacesSettings.ParametersOpenParenthesisSpaceBefore ? 1 : 0);
		}

		/// <summary>
		/// Same split as before the open parenthesis, using the After variants of the invocation
		/// and parameter settings.
		/// </summary>
		private uint? GetSpacesAfterOpenParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			var parentNodeTag = this.GetParentNodeTag(node, operationContext);

			if (!parentNodeTag.HasValue)
			{
				return null;
			}

			switch (parentNodeTag.Value)
			{
				case CSharpSyntaxTags.MYO_Invocation:
				case CSharpSyntaxTags.MYO_ElementAccessExpression:
				case CSharpSyntaxTags.MYO_Attribute:
				case CSharpSyntaxTags.MYP_AttributeDeclaration:
				case CSharpSyntaxTags.MYO_ObjectCreationExpression:
					return (uint)(operationContext.Settings.SpacesSettings.MethodOpenParenthesisInInvocationSpaceAfter ? 1 : 0);
			}

			return (uint)(operationContext.Settings.SpacesSettings.ParametersOpenParenthesisSpaceAfter ? 1 : 0);
		}

		private uint? GetSpacesBeforeCloseParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			uint? spaces = null;

			var parentNodeTag = this.GetParentNodeTag(node, operationContext);

			if (!parentNodeTag.HasValue)
			{
				return null;
			}

			switch (parentNodeTag.Value)
			{
				case CSharpSyntaxTags.MYO_Invocation:
				case CSharpSyntaxTags.MYO_ElementAccessExpression:
				case CSharpSyntaxTags.MYO_Attribute:
				case CSharpSyntaxTags.MYP_AttributeDeclaration:
				case CSharpSyntaxTags.MYO_ObjectCreationExpression:
					spaces = (uint)(operationContext.Settings.SpacesSettings.MethodCloseParenthesisInInvocationSpaceBefore ? 1 : 0);
					break;
				default:
					spaces = (uint)(operationContext.Settings.SpacesSettings.ParametersCloseParenthesisSpaceBefore ? 1 : 0);
					break;
			}
				
			// Overrides the chosen setting with 0 when no parameters sit beside the parenthesis.
			// For example, with MethodCloseParenthesisInInvocationSpaceBefore true, a close
			// parenthesis whose parent has two children gets 0, and one whose parent has three
			// gets 1.
			if (spaces.HasValue && !this.NodeHasSiblingParameters(node, operationContext))
			{
				spaces = 0;
			}

			return spaces;
		}

		/// <summary>
		/// Counts the children of the token's direct parent, not its grandparent. More than two is
		/// taken to mean parameters are present; for example, 3 children returns true, while 0, 1
		/// or 2 returns false.
		/// </summary>
		private bool NodeHasSiblingParameters(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			var parentNode = operationContext.Ast.GetParentNode(node);

			return operationContext.Ast.GetChildCount(parentNode) > 2;
		}

		/// <summary>
		/// The five invocation-like grandparent tags give null here, so this provider sets no space
		/// after their close parenthesis. Other grandparents use
		/// ParametersCloseParenthesisSpaceAfter.
		/// </summary>
		private uint? GetSpacesAfterCloseParenthesis(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			var parentNodeTag = this.GetParentNodeTag(node, operationContext);

			if (!parentNodeTag.HasValue)
			{
				return null;
			}

			switch (parentNodeTag.Value)
			{
				case CSharpSyntaxTags.MYO_Invocation:
				case CSharpSyntaxTags.MYO_ElementAccessExpression:
				case CSharpSyntaxTags.MYO_Attribute:
				case CSharpSyntaxTags.MYP_AttributeDeclaration:
				case CSharpSyntaxTags.MYO_ObjectCreationExpression:
					return null;
			}

			return (uint)(operationContext.Settings.SpacesSettings.ParametersCloseParenthesisSpaceAfter ? 1 : 0);
		}
	}
}
