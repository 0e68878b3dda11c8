/*
 * Computes spacing around arithmetic and relational operators in Less code, but only where the
 * operator sits under one of a fixed set of grandparent constructs. The public methods accept Less
 * settings only. They sort the node's tag into the arithmetic group (plus, minus, multiply,
 * divide, modulus) or the relational group and call a private getter. Each getter first asks
 * IsInfixParentAllowedForSpacing, which walks two levels up the tree and looks for the
 * grandparent's tag in infixAllowedParents. On a match the getter returns the Less option value,
 * otherwise null; CSS settings always get null.
 */
using System;
using System.Linq;

using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Css;
using Telerik.JustCode.CodeStyleSettings.Less;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters.AspectProviders.Spacing
{
	internal class InfixExpressionSpacesProvider : ISpacingProvider<CssBasedLanguagesCodeStyleSettings>
	{
		/// <summary>
		/// These are the tags of grandparent nodes under which operator spacing applies. An
		/// operator whose grandparent has any other tag gets null from this provider, even when it
		/// is one of the handled operators.
		/// </summary>
		private readonly int[] infixAllowedParents =
		{
			(int)SyntaxTags.TG_ASSIGNMENT_STATEMENT,
			(int)LessSpecificSyntaxTags.TG_LESS_GUARD_CONDITION,
			(int)LessSpecificSyntaxTags.TG_LESS_GUARD_CONDITION_AND,
			(int)LessSpecificSyntaxTags.TG_LESS_GUARD_CONDITION_NOT,
			(int)LessSpecificSyntaxTags.TG_LESS_CALC_BLOCK,
			(int)LessSpecificSyntaxTags.TG_LESS_FN_CALC_BLOCK
		};

		public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			// Only Less settings are considered. The tag is read inside this branch, and operators
			// outside both groups fall out of the switch to the null below.
			if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
			{
				int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag(node);
				switch (nodeSyntaxTag)
				{
					case (int) SyntaxTags.TG_PLUS:
					case (int) SyntaxTags.TG_MINUS:
					case (int) SyntaxTags.TG_MULT:
					case (int) SyntaxTags.TG_DIV:
					case (int)LessSpecificSyntaxTags.TG_LESS_MODULUS:
						// Arithmetic operators use BeforeOperators, while the relational ones
						// below use BeforeRelationalOperators, so the two groups can be spaced
						// differently.
						return GetSpacesBeforeOperator(node, operationContext);
					case (int)SyntaxTags.TG_LT:
					case (int)SyntaxTags.TG_GT:
					case (int)LessSpecificSyntaxTags.TG_LT_EQ:
					case (int)LessSpecificSyntaxTags.TG_GT_EQ:
					case (int)LessSpecificSyntaxTags.TG_LESS_NOT_EQ:
					case (int)LessSpecificSyntaxTags.TG_DOUBLE_EQ:
						return GetSpacesBeforeRelationalOperator(node, operationContext);
				}
			}

			return null;
		}

		public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			if (AspectFormatterInteropHelper.IsLessCodeStyleSettings(operationContext))
			{
				int nodeSyntaxTag = operationContext.Ast.GetSyntaxTag(node);
				switch (nodeSyntaxTag)
				{
					case (int) SyntaxTags.TG_PLUS:
					case (int) SyntaxTags.TG_MINUS:
					case (int) SyntaxTags.TG_MULT:
					case (int) SyntaxTags.TG_DIV:
					case (int)LessSpecificSyntaxTags.TG_LESS_MODULUS:
						return GetSpacesAfterOperator(node, operationContext);
					case (int)SyntaxTags.TG_LT:
					case (int)SyntaxTags.TG_GT:
					case (int)LessSpecificSyntaxTags.TG_LT_EQ:
					case (int)LessSpecificSyntaxTags.TG_GT_EQ:
					case (int)LessSpecificSyntaxTags.TG_LESS_NOT_EQ:
					case (int)LessSpecificSyntaxTags.TG_DOUBLE_EQ:
						return GetSpacesAfterRelationalOperator(node, operationContext);
				}
			}

			return null;
		}

		private uint? GetSpacesBeforeOperator(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			if (IsInfixParentAllowedForSpacing(node, operationContext))
			{
				// The cast is valid because this getter is reached only from the Less branch of
				// the public methods. For example, with BeforeOperators set to 1 and a plus whose
				// grandparent is a Less calc block, the result is 1u.
				var settings = (LessCodeStyleSettings)operationContext.Settings;
				return (uint)((StringBasedSettingsOption<int>)(settings.SpacesSettings.BeforeOperators)).Value;
			}

			return null;
		}

		private uint? GetSpacesAfterOperator(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			if (IsInfixParentAllowedForSpacing(node, operationContext))
			{
				var settings = (LessCodeStyleSettings)operationContext.Settings;
				return (uint)((StringBasedSettingsOption<int>)(settings.SpacesSettings.AfterOperators)).Value;
			}

			return null;
		}

		private uint? GetSpacesBeforeRelationalOperator(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			if (IsInfixParentAllowedForSpacing(node, operationContext))
			{
				var settings = (LessCodeStyleSettings)operationContext.Settings;
				return (uint)((StringBasedSettingsOption<int>)(settings.SpacesSettings.BeforeRelationalOperators)).Value;
			}

			return null;
		}

		private uint? GetSpacesAfterRelationalOperator(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			if (IsInfixParentAllowedForSpacing(node, operationContext))
			{
				var settings = (LessCodeStyleSettings)operationContext.Settings;
				return (uint)((StringBasedSettingsOption<int>)(settings.SpacesSettings.AfterRelationalOperators)).Value;
			}

			return null;
		}

		private bool IsInfixParentAllowedForSpacing(Node node, FormatOperationContext<CssBasedLanguagesCodeStyleSettings> operationContext)
		{
			// 1st level is PropertyAssignment
			// 2nd level is AssignExpression, ConditionExpression, CalcExpression etc.

			Node propertyAssignNode = operationContext.Ast.GetParentNode(node);
			// Node.None marks a missing parent, so a node at the tree root, or one level below it,
			// has no grandparent and is refused.
			if (propertyAssignNode != Node.None)
			{
				Node parent = operationContext.Ast.GetParentNode(propertyAssignNode);
				if (parent != Node.None)
				{
					int parentSyntaxtag = operationContext.Ast.GetSyntaxTag(parent);
					// LINQ Contains does a linear search over the six allowed tags; true means
					// spacing applies to the operator.
					return infixAllowedParents.Contains(parentSyntaxtag);
				}
			}

			return false;
		}
	}
}
