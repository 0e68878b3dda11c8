/*
 * Sets the spaces on both sides of assignment-style operators. Each public method first drops
 * synthetic nodes, then checks the tag against a fixed set of operator tags, and only then
 * computes a count. The plain assignment operator inside a namespace alias declaration reads its
 * own pair of settings. Every other matched operator, including the additive, shift and
 * null-coalescing tags, uses the general AssignmentOperatorSpaceBefore and
 * AssignmentOperatorSpaceAfter booleans, giving 1 or 0.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.CodeStyleSettings.CSharp;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
	internal class OperatorAssignmentSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
	{
		/// <summary>
		/// Synthetic nodes are checked first and get null, so they never reach the tag test.
		/// </summary>
		public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			if (operationContext.Ast.IsSyntheticNode(node))
			{
				return null;
			}

			if (this.IsAssignmentNode(node, operationContext))
			{
				return this.GetSpacesBeforeAssignOperator(node, operationContext);
			}

			return null;
		}

		public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			if (operationContext.Ast.IsSyntheticNode(node))
			{
				return null;
			}

			if (this.IsAssignmentNode(node, operationContext))
			{
				return this.GetSpacesAfterAssignOperator(node, operationContext);
			}

			return null;
		}

		/// <summary>
		/// Accepts eleven tags, from MBO_AssignmentOperator to MBO_AdditionOperator. Node.None
		/// gives false before GetSyntaxTag is called.
		/// </summary>
		private bool IsAssignmentNode(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			if (node == Node.None)
			{
				return false;
			}

			var tag = operationContext.Ast.GetSyntaxTag(node);
			switch (tag)
			{
				case CSharpSyntaxTags.MBO_AssignmentOperator:
				case CSharpSyntaxTags.MBO_AdditiveOperator:
				case CSharpSyntaxTags.MBO_MultiplicativeOperator:
				case CSharpSyntaxTags.MBO_AndOperator:
				case CSharpSyntaxTags.MBO_ExclusiveOrOperator:
				case CSharpSyntaxTags.MBO_OrOperator:
				case CSharpSyntaxTags.MBO_LeftShiftOperator:
				case CSharpSyntaxTags.MBO_RightShiftOperator:
				case CSharpSyntaxTags.MBO_DotnetShiftOperator:
				case CSharpSyntaxTags.MBO_NullCoalescingOperator:
				case CSharpSyntaxTags.MBO_AdditionOperator:
					return true;
			}

			return false;
		}

		/// <summary>
		/// Unlike the invocation provider, this looks only one level up, at the operator's direct
		/// parent, and returns null when there is none.
		/// </summary>
		private int? GetParentNodeTag(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			var parentNode = operationContext.Ast.GetParentNode(node);
			if (parentNode == Node.None)
			{
				return null;
			}

			return operationContext.Ast.GetSyntaxTag(parentNode);
		}

		/// <summary>
		/// Only MBO_AssignmentOperator looks at its parent. With a MYP_NamespaceAliasDeclaration
		/// parent and AssignmentOperatorInNamespaceAliasSpaceBefore false, the result is 0 whatever
		/// AssignmentOperatorSpaceBefore says. With no parent it gives null, while any other
		/// matched tag skips the parent check and gets the general setting.
		/// </summary>
		private uint? GetSpacesBeforeAssignOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			var nodeTag = operationContext.Ast.GetSyntaxTag(node);
			if (nodeTag == CSharpSyntaxTags.MBO_AssignmentOperator)
			{
				var parentNodeTag = this.GetParentNodeTag(node, operationContext);
				if (!parentNodeTag.HasValue)
				{
					return null;
				}

				switch (parentNodeTag.Value)
				{
					case CSharpSyntaxTags.MYP_NamespaceAliasDeclaration:
						return (uint)(operationContext.Settings.SpacesSettings.AssignmentOperatorInNamespaceAliasSpaceBefore ? 1 : 0);
				}
			}

			return (uint)(operationContext.Settings.SpacesSettings.AssignmentOperatorSpaceBefore ? 1 : 0);
		}

		/// <summary>
		/// Same steps as GetSpacesBeforeAssignOperator, using the After settings.
		/// </summary>
		private uint? GetSpacesAfterAssignOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			var nodeTag = operationContext.Ast.GetSyntaxTag(node);
			if (nodeTag == CSharpSyntaxTags.MBO_AssignmentOperator)
			{
				var parentNodeTag = this.GetParentNodeTag(node, operationContext);
				if (!parentNodeTag.HasValue)
				{
					return null;
				}

				switch (parentNodeTag.Value)
				{
					case CSharpSyntaxTags.MYP_NamespaceAliasDeclaration:
						return (uint)(operationContext.Settings.SpacesSettings.AssignmentOperatorInNamespaceAliasSpaceAfter ? 1 : 0);
				}
			}

			return (uint)(operationContext.Settings.SpacesSettings.AssignmentOperatorSpaceAfter ? 1 : 0);
		}
	}
}
