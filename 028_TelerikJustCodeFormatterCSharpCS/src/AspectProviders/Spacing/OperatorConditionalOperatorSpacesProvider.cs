/*
 * Gives the spaces before and after the question mark and the colon of a ternary conditional
 * expression. Each of the four cases reads one boolean from the spacing settings and turns true
 * into 1 and false into 0, without looking at the surrounding nodes. Tokens with any other tag get
 * null, so a colon tagged other than MYP_ColonInTernaryOperator gets no count here.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.CodeStyleSettings.CSharp;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
	internal class OperatorConditionalOperatorSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
	{
		/// <summary>
		/// No Node.None check is made; the node goes straight to GetSyntaxTag, and its tag alone
		/// selects the handler.
		/// </summary>
		public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			var tag = operationContext.Ast.GetSyntaxTag(node);
			switch (tag)
			{
				case CSharpSyntaxTags.MYP_QuestionMarkInTernaryOperator:
					return this.GetSpacesBeforeQuestionMarkInTernaryOperator(node, operationContext);
				case CSharpSyntaxTags.MYP_ColonInTernaryOperator:
					return this.GetSpacesBeforeColonInTernaryOperator(node, operationContext);
				default:
					return null;
			}
		}

		public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			var tag = operationContext.Ast.GetSyntaxTag(node);
			switch (tag)
			{
				case CSharpSyntaxTags.MYP_QuestionMarkInTernaryOperator:
					return this.GetSpacesAfterQuestionMarkInTernaryOperator(node, operationContext);
				case CSharpSyntaxTags.MYP_ColonInTernaryOperator:
					return this.GetSpacesAfterColonInTernaryOperator(node, operationContext);
				default:
					return null;
			}
		}

		/// <summary>
		/// For example, with QuestionMarkInTernaryOperatorSpaceBefore true and
		/// QuestionMarkInTernaryOperatorSpaceAfter false, the question mark gets 1 space before it
		/// and 0 after it.
		/// </summary>
		private uint? GetSpacesBeforeQuestionMarkInTernaryOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return (uint)(operationContext.Settings.SpacesSettings.QuestionMarkInTernaryOperatorSpaceBefore ? 1 : 0);
		}

		private uint? GetSpacesAfterQuestionMarkInTernaryOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return (uint)(operationContext.Settings.SpacesSettings.QuestionMarkInTernaryOperatorSpaceAfter ? 1 : 0);
		}

		private uint? GetSpacesBeforeColonInTernaryOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return (uint)(operationContext.Settings.SpacesSettings.ColonInTernaryOperatorSpaceBefore ? 1 : 0);
		}

		private uint? GetSpacesAfterColonInTernaryOperator(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return (uint)(operationContext.Settings.SpacesSettings.ColonInTernaryOperatorSpaceAfter ? 1 : 0);
		}
	}
}
