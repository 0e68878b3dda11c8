/*
 * Picks brace positions and body handling for accessor blocks, built on the block provider's
 * defaults. Every decision first runs one shared test: if the setting for one-line accessor bodies
 * on a separate line is off, the block is simple, and no content sits before the first or after
 * the last body node, the block stays on one line. In that case both braces stay on the same line,
 * the body is neither indented nor formatted, and it is unwrapped. Otherwise the configured
 * accessor brace position applies.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Settings.Options;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions
{
	internal class AccessorBracePositionProvider : BlockBracePositionProvider
	{
		#region IBracePositionProvider<CSharpCodeStyleSettings> Members

		public override CodeStyleSettings.Common.BracePosition GetOpenBracePosition(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			// This three-part test is repeated in four methods, and they must stay identical or
			// the braces and body will disagree about the one-line layout.
			if (!operationContext.Settings.NewLines.OneLineAccessorBodiesOnSeparateLine && AspectFormatterInteropHelper.IsSimpleBlock(operationContext, node))
			{
				string contentBeforeFirstNode = GetAccessorContentBeforeFirstNode(node, operationContext);
				string contentAfterLastNode = GetAccessorContentAfterLastNode(node, operationContext);
				// Both strings must be null or empty; any text on either side blocks the one-line
				// layout.
				if (string.IsNullOrEmpty(contentBeforeFirstNode) && string.IsNullOrEmpty(contentAfterLastNode))
				{
					return CodeStyleSettings.Common.BracePosition.SameLine;
				}
			}

			return operationContext.Settings.BracePositionSettings.AccessorBracePosition;
		}

		public override CodeStyleSettings.Common.BracePosition GetCloseBracePosition(Node node, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			if (!operationContext.Settings.NewLines.OneLineAccessorBodiesOnSeparateLine && AspectFormatterInteropHelper.IsSimpleBlock(operationContext, node))
			{
				string contentBeforeFirstNode = GetAccessorContentBeforeFirstNode(node, operationContext);
				string contentAfterLastNode = GetAccessorContentAfterLastNode(node, operationContext);
				if (string.IsNullOrEmpty(contentBeforeFirstNode) && string.IsNullOrEmpty(contentAfterLastNode))
				{
					return CodeStyleSettings.Common.BracePosition.SameLine;
				}
			}

			// A close brace cannot share a line with the body once the block is not one line, so
			// SameLine becomes NextLine. Any other setting passes through unchanged: for example,
			// NextLine stays NextLine.
			if (operationContext.Settings.BracePositionSettings.AccessorBracePosition == CodeStyleSettings.Common.BracePosition.SameLine)
			{
				return CodeStyleSettings.Common.BracePosition.NextLine;
			}
			return operationContext.Settings.BracePositionSettings.AccessorBracePosition;
		}

		public override bool ShouldIndentBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return ShouldProcessBody(operationContext, segmentNode);
		}
		public override bool ShouldFormatBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return ShouldProcessBody(operationContext, segmentNode);
		}

		/// <summary>
		/// Returns false exactly when ShouldUnwrapBody returns true, so an unwrapped one-line body
		/// is never indented or reformatted.
		/// </summary>
		private bool ShouldProcessBody(FormatOperationContext<CSharpCodeStyleSettings> operationContext, Node segmentNode)
		{
			if (!operationContext.Settings.NewLines.OneLineAccessorBodiesOnSeparateLine && AspectFormatterInteropHelper.IsSimpleBlock(operationContext, segmentNode))
			{
				string contentBeforeFirstNode = GetAccessorContentBeforeFirstNode(segmentNode, operationContext);
				string contentAfterLastNode = GetAccessorContentAfterLastNode(segmentNode, operationContext);
				if (string.IsNullOrEmpty(contentBeforeFirstNode) && string.IsNullOrEmpty(contentAfterLastNode))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Unwrapping happens only in the one-line case; a non-simple block, or the separate-line
		/// setting being on, always gives false.
		/// </summary>
		public override bool ShouldUnwrapBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			if (!operationContext.Settings.NewLines.OneLineAccessorBodiesOnSeparateLine && AspectFormatterInteropHelper.IsSimpleBlock(operationContext, segmentNode))
			{
				string contentBeforeFirstNode = GetAccessorContentBeforeFirstNode(segmentNode, operationContext);
				string contentAfterLastNode = GetAccessorContentAfterLastNode(segmentNode, operationContext);
				return string.IsNullOrEmpty(contentBeforeFirstNode) && string.IsNullOrEmpty(contentAfterLastNode);
			}
			return false;
		}

		public override bool ShouldIndentCloseBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, CodeStyleSettings.Common.BracePosition bracePosition)
		{
			var bodyNodes = operationContext.ModificationsMaintainer.GetChildNodes(operationContext.Ast, segmentNode);
			// A block with no child nodes has nothing to line the close brace up against, so it is
			// not indented.
			if (bodyNodes == null || bodyNodes.Count == 0)
			{
				return false;
			}

			Node firstBodyNode = bodyNodes[0];
			Node lastBodyNode = bodyNodes[bodyNodes.Count - 1];

			int startLine = operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, firstBodyNode);
			int endLine = operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, lastBodyNode);

			return startLine != endLine;
		}

		public override bool ShouldFormatCloseBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, CodeStyleSettings.Common.BracePosition bracePosition)
		{
			// The close brace follows the same rule as the body, so it is left alone exactly when
			// the one-line layout applies.
			return ShouldProcessBody(operationContext, segmentNode);
		}
		#endregion


	}
}
