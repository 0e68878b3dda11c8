/*
 * Decides how many spaces surround the opening and closing braces of a block, reading each count
 * from the block settings in SpacesSettings. Both public methods look up the node's syntax tag and
 * pass only OPEN_BRACE and CLOSE_BRACE on to a helper, while every other tag gets null. Each
 * helper turns a true setting into 1 and false into 0. The exception is the space after a closing
 * brace, which first checks what follows the brace and is public static so other providers can
 * share it.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.CSharp.CodeStyleSettingsSchema;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Core.SyntaxAnalysis;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters;
using Telerik.JustCode.Formatter.CSharp.CSharpFormatterSchema;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing {
	class BlockSpacesProvider : ISpacingProvider<CSharpCodeStyleSettings> {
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
				return GetSpacesAfterCloseBrace (node, operationContext);
			}

			return null;
		}

		#endregion

		#region Helpers

		uint? GetSpacesBeforeOpenBrace (Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return (bool)operationContext.Settings.SpacesSettings.BlockSpaceBeforeOpenBrace ? 1u : 0u;
		}

		uint? GetSpacesBeforeCloseBrace (Node closeBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return (bool)operationContext.Settings.SpacesSettings.BlockSpaceBeforeCloseBrace ? 1u : 0u;
		}

		uint? GetSpacesAfterOpenBrace (Node openBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			return (bool)operationContext.Settings.SpacesSettings.BlockSpaceAfterOpenBrace ? 1u : 0u;
		}

		/// <summary>
		/// The checks run in this order. A semicolon directly after the brace gives 0, so `};`
		/// keeps no gap. Then synthetic nodes are stepped over to reach the next real node. If
		/// there is none, or it starts on a line other than the one where the brace ends, null is
		/// returned. Only a token on the same line, such as `else` in `} else`, gets the
		/// BlockSpaceAfterCloseBrace setting, 1 for true and 0 for false.
		/// </summary>
		public static uint? GetSpacesAfterCloseBrace (Node closeBraceNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext) {
			Node nextNode = operationContext.Ast.GetNextNode (closeBraceNode);

			if (nextNode != Node.None && operationContext.Ast.GetSyntaxTag (nextNode) == (int)CSharpGrammarTags.SEMICOLON) {
				return 0;
			}

			while (nextNode != Node.None && operationContext.Ast.IsSyntheticNode (nextNode)) {
				nextNode = operationContext.Ast.GetNextNode (nextNode);
			}
			if (nextNode == Node.None || operationContext.ModificationsMaintainer.GetStartLine (operationContext.Ast, nextNode) != operationContext.ModificationsMaintainer.GetEndLine (operationContext.Ast, closeBraceNode)) {
				return null;
			}

			return (bool)operationContext.Settings.SpacesSettings.BlockSpaceAfterCloseBrace ? 1u : 0u;
		}

		#endregion
	}
}
