/*
 * Gives the spaces around the braces of a namespace body, each 1 or 0 from a boolean in the
 * spacing settings. Only the space before the open brace has a namespace-specific setting. Before
 * the close brace and after the open brace the general block settings are read. After the close
 * brace the work goes to BlockSpacesProvider.GetSpacesAfterCloseBrace, so namespace bodies follow
 * the block rule there. Any other token tag gets null.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.CodeStyleSettings.CSharp;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing
{
	internal class NamespaceBodySpacesProvider : ISpacingProvider<CSharpCodeStyleSettings>
	{
		/// <summary>
		/// No Node.None check is made here; the node goes straight to GetSyntaxTag, and its tag
		/// alone selects the handler.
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
				default:
					return null;
			}
		}

		private uint? GetSpacesBeforeOpenBrace(Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return (uint)(operationContext.Settings.SpacesSettings.NamespaceBodySpaceBeforeOpenBrace ? 1 : 0);
		}

		private uint? GetSpacesBeforeCloseBrace(Node closeBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return (uint)(operationContext.Settings.SpacesSettings.BlockSpaceBeforeCloseBrace ? 1 : 0);
		}

		private uint? GetSpacesAfterOpenBrace(Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return (uint)(operationContext.Settings.SpacesSettings.BlockSpaceAfterOpenBrace ? 1 : 0);
		}
	}
}
