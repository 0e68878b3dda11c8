/*
 * Gives the spaces around the braces and commas of an object initializer, each 1 or 0 from its own
 * ObjectInitializer boolean in the spacing settings. The token's tag alone picks the setting, and
 * no parent node is examined. The one exception is the space after the close brace, which goes to
 * BlockSpacesProvider.GetSpacesAfterCloseBrace and so follows the block rule. Tags other than open
 * brace, close brace and comma get null.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.CodeStyleSettings.CSharp;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
	internal class ObjectInitializerSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
	{
		/// <summary>
		/// Every comma that reaches this method gets the initializer comma setting, because no
		/// parent is checked to confirm where the comma sits.
		/// </summary>
		public uint? GetRequiredSpacesBefore(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			var tag = operationContext.Ast.GetSyntaxTag(node);
			switch (tag)
			{
				case CSharpSyntaxTags.MYO_OpenBrace:
					return this.GetSpacesBeforeOpenBrace(node, operationContext);
				case CSharpSyntaxTags.MYO_CloseBrace:
					return this.GetSpacesBeforeCloseBrace(node, operationContext);
				case CSharpSyntaxTags.MBO_Comma:
					return this.GetSpacesBeforeComma(node, operationContext);
				default:
					return null;
			}
		}

		public uint? GetRequiredSpacesAfter(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			var tag = operationContext.Ast.GetSyntaxTag(node);
			switch (tag)
			{
				case CSharpSyntaxTags.MYO_OpenBrace:
					return this.GetSpacesAfterOpenBrace(node, operationContext);
				case CSharpSyntaxTags.MYO_CloseBrace:
					return BlockSpacesProvider.GetSpacesAfterCloseBrace(node, operationContext);
				case CSharpSyntaxTags.MBO_Comma:
					return this.GetSpacesAfterComma(node, operationContext);
				default:
					return null;
			}
		}

		private uint? GetSpacesBeforeOpenBrace(Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return (uint)(operationContext.Settings.SpacesSettings.ObjectInitializerSpaceBeforeOpenBrace ? 1 : 0);
		}

		private uint? GetSpacesBeforeCloseBrace(Node closeBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return (uint)(operationContext.Settings.SpacesSettings.ObjectInitializerSpaceBeforeCloseBrace ? 1 : 0);
		}

		private uint? GetSpacesBeforeComma(Node closeBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return (uint)(operationContext.Settings.SpacesSettings.ObjectInitializerSpaceBeforeComma ? 1 : 0);
		}

		/// <summary>
		/// True gives 1 and false gives 0, never null, so every open brace that reaches this
		/// handler gets a definite count.
		/// </summary>
		private uint? GetSpacesAfterOpenBrace(Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return (uint)(operationContext.Settings.SpacesSettings.ObjectInitializerSpaceAfterOpenBrace ? 1 : 0);
		}

		private uint? GetSpacesAfterComma(Node closeBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return (uint)(operationContext.Settings.SpacesSettings.ObjectInitializerSpaceAfterComma ? 1 : 0);
		}
	}
}
