/*
 * Decides where block braces go, whether a block's body and braces are reformatted, and how far
 * they are indented, with brace positions taken from BracePositionSettings.BlocksBracePosition.
 * Node lookups and base measurements are delegated to BracePositionHelper, and this class adjusts
 * the results. The simple-block setting, through AspectFormatterInteropHelper.IsSimpleBlock,
 * suppresses body and close-brace formatting and switches on unwrapping instead. A block whose
 * parent is itself a block receives one extra indentation level. Indentation results are returned
 * as differences from the indentation each node already has.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Settings.Options;
 
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions
{
	internal class BlockBracePositionProvider : IBracePositionProvider<CSharpCodeStyleSettings>
	{
		/// <summary>
		/// This tag is compared with the syntax tag of a segment's parent to detect a block nested
		/// directly inside another block.
		/// </summary>
		private const int BlockSyntaxTag = 219;

		/// <summary>
		/// The body is indented only when the block already spans more than one line; a block whose
		/// braces share a line is left unindented.
		/// </summary>
		public virtual bool ShouldIndentBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
            return IsBlockInMultipleLines(segmentNode, operationContext);
		}

	    /// <summary>
	    /// Compares the open brace's end line with the close brace's start line. "{ }" or "{ a();
	    /// }" on one line therefore yields false, while any line break between the braces yields
	    /// true.
	    /// </summary>
	    private bool IsBlockInMultipleLines(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
	    {
	        Node openBraceNode = GetOpenBraceNode(segmentNode, operationContext);
	        Node closeBraceNode = GetCloseBraceNode(segmentNode, operationContext);

	        return operationContext.ModificationsMaintainer.GetEndLine(operationContext.Ast, openBraceNode) !=
	               operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, closeBraceNode);
	    }

	    /// <summary>
	    /// Unwrapping is requested in exactly the case where ShouldFormatBody and
	    /// ShouldFormatCloseBrace return false because of the simple-block rule, so a simple block
	    /// is collapsed rather than laid out brace by brace.
	    /// </summary>
	    public virtual bool ShouldUnwrapBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext);
		}

		public virtual BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return operationContext.Settings.BracePositionSettings.BlocksBracePosition;
		}

		/// <summary>
		/// The close brace follows the open-brace setting, except that
		/// OpenLineWithOpenBraceOnCurrentIndentation is mapped to
		/// OpenLineWithCloseBraceOnSameIndentationAsStatement for the closing side.
		/// </summary>
		public virtual BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			if (operationContext.Settings.BracePositionSettings.BlocksBracePosition == BracePosition.OpenLineWithOpenBraceOnCurrentIndentation)
			{
				return BracePosition.OpenLineWithCloseBraceOnSameIndentationAsStatement;
			}

			return operationContext.Settings.BracePositionSettings.BlocksBracePosition;
		}

		/// <summary>
		/// Simple blocks under the single-line setting are skipped first. Otherwise the body is
		/// formatted unless the helper answers false when asked whether the first node after the
		/// open brace starts on the brace's line.
		/// </summary>
		public virtual bool ShouldFormatBody(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			if (ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext))
			{
				return false;
			}

			bool? startsOnSameLineAsOpenBrace =
				BracePositionHelper<CSharpCodeStyleSettings>.IsBlockStartingOnSameLineAsOpenBrace(
					GetOpenBraceNode(segmentNode, operationContext), 
					GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext), 
					true, 
					operationContext);
			// A null answer from the helper is treated the same as true, so the body is formatted
			// in that case as well.
			return !startsOnSameLineAsOpenBrace.HasValue || startsOnSameLineAsOpenBrace.Value;
		}

		public bool ShouldIndentOpenBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
		{
			return BracePositionHelper<CSharpCodeStyleSettings>.ShouldIndentOpenBrace(segmentNode, operationContext, bracePosition);
		}

		public virtual bool ShouldIndentCloseBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
		{
            return IsBlockInMultipleLines(segmentNode, operationContext);
		}

		public virtual bool ShouldFormatOpenBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return true;
		}

		/// <summary>
		/// As with the body, simple blocks under the single-line setting are excluded before any
		/// line check.
		/// </summary>
		public virtual bool ShouldFormatCloseBrace(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition)
		{
			if (ShouldFormatOnSingleLineIfSimpleBlock(segmentNode, operationContext))
			{
				return false;
			}

			bool? closeBraceOnSameLine =
				BracePositionHelper<CSharpCodeStyleSettings>.IsBlockFinishingOnSameLineAsCloseBrace(
					GetCloseBraceNode(segmentNode, operationContext),
					GetLastNodeBeforeCloseBraceNode(segmentNode, operationContext),
					true,
					operationContext);
			// Returns true when the helper's answer is null. When the answer is true, the result
			// is true only for OpenLineWithCloseBraceOnSameIndentationAsStatement or
			// OpenLineWithOpenBraceIndendentedFromOpenBrace. When the answer is false, the result
			// is true only for OpenLineWithOpenBraceOnCurrentIndentation. Every other combination
			// returns false.
			return !closeBraceOnSameLine.HasValue
				   ||
				   (closeBraceOnSameLine.Value && (bracePosition == BracePosition.OpenLineWithCloseBraceOnSameIndentationAsStatement
				                                   || bracePosition == BracePosition.OpenLineWithOpenBraceIndendentedFromOpenBrace)
				    || (!closeBraceOnSameLine.Value && bracePosition == BracePosition.OpenLineWithOpenBraceOnCurrentIndentation));
		}

		/// <summary>
		/// Uses the segment's left sister node as the anchor for the open brace's position, with no
		/// fallback applied here.
		/// </summary>
		public virtual Node GetNodeForOpenBracePosition(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			Node lsNode = operationContext.Ast.GetLeftSisterNode(segmentNode);
			return lsNode;
		}

		/// <summary>
		/// Starts from the helper's brace indentation and adds one indentationSize when the
		/// segment's parent carries BlockSyntaxTag. For example, a helper result of 4 with a size
		/// of 4 becomes 8 for a block nested directly in a block, and stays 4 otherwise. A segment
		/// with no parent gets no extra level.
		/// </summary>
		private int GetBlockBraceIndentationSize(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
		{
			int indentationSpacesCount = BracePositionHelper<CSharpCodeStyleSettings>.GetBraceIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
			Node parentNode = operationContext.Ast.GetParentNode(segmentNode);

			if (parentNode != Node.None)
			{
				int tag = operationContext.Ast.GetSyntaxTag(parentNode);
				if (tag == BlockSyntaxTag)
				{
					indentationSpacesCount += indentationSize;
				}
			}

			return indentationSpacesCount;
		}

		/// <summary>
		/// Applies the same nested-block adjustment as the brace variant, here to the helper's body
		/// indentation.
		/// </summary>
		private int GetBlockBodyIndentationSize(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
		{
			int indentationSpacesCount = BracePositionHelper<CSharpCodeStyleSettings>.GetBodyIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
			Node parentNode = operationContext.Ast.GetParentNode(segmentNode);

			if (parentNode != Node.None)
			{
				int tag = operationContext.Ast.GetSyntaxTag(parentNode);
				if (tag == BlockSyntaxTag)
				{
					indentationSpacesCount += indentationSize;
				}
			}

			return indentationSpacesCount;
		}

		/// <summary>
		/// Returns how far the brace must move rather than an absolute column: the target (the
		/// segment's base indentation plus the adjusted brace offset) minus the indentation the
		/// brace already has.
		/// </summary>
		public virtual int GetBraceIndentationSize(Node braceNode, Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
		{
			int additionalSpaces = GetBlockBraceIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
			int nodeIndentAmount = BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(braceNode, operationContext);
			int baseIndentAmount = BracePositionHelper<CSharpCodeStyleSettings>.GetBaseIndentation(segmentNode, operationContext);

			// For example, base 8 plus 4 with the brace currently at 10 gives 2, a brace already
			// at 12 gives 0, and a brace indented too far gives a negative value.
			return baseIndentAmount + additionalSpaces - nodeIndentAmount;
		}

		public virtual int GetBodyIndentationSize(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
		{
			Node firstNodeAfterOpenBraceNode = GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
			// When there is no node after the open brace there is nothing to indent, so 0 is
			// returned before any measurement is made.
			if (firstNodeAfterOpenBraceNode == Node.None)
			{
				return 0;
			}

			int additionalSpaces = GetBlockBodyIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);

			int nodeIndentAmount = BracePositionHelper<CSharpCodeStyleSettings>.InferNodeIndentation(firstNodeAfterOpenBraceNode, operationContext);
			int baseIndentAmount = BracePositionHelper<CSharpCodeStyleSettings>.GetBaseIndentation(segmentNode, operationContext);
			// Uses the same target-minus-current difference as for braces, measured on the first
			// inner node; for example, base 4 plus 4 with the node at indentation 0 gives 8.
			return baseIndentAmount + additionalSpaces - nodeIndentAmount;
		}

		/// <summary>
		/// These lookups pass straight through to BracePositionHelper, so every method in this
		/// class locates braces and boundary nodes the same way the helper does.
		/// </summary>
		public Node GetOpenBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return BracePositionHelper<CSharpCodeStyleSettings>.GetOpenBraceNode(segmentNode, operationContext);
		}

		public Node GetCloseBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return BracePositionHelper<CSharpCodeStyleSettings>.GetCloseBraceNode(segmentNode, operationContext);
		}

		public Node GetFirstNodeAfterOpenBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return BracePositionHelper<CSharpCodeStyleSettings>.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
		}

		public Node GetFirstNodeAfterSegmentNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return BracePositionHelper<CSharpCodeStyleSettings>.GetFirstNodeAfterSegmentNode(segmentNode, operationContext);
		}

		public Node GetLastNodeBeforeCloseBraceNode(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return BracePositionHelper<CSharpCodeStyleSettings>.GetLastNodeBeforeCloseBraceNode(segmentNode, operationContext);
		}

		/// <summary>
		/// Reads blockNodes[0] and blockNodes[1], so the block needs at least two children. Returns
		/// the text between the open brace's end and the first inner node's start, or an empty
		/// string when that node does not start after the brace ends.
		/// </summary>
		protected string GetAccessorContentBeforeFirstNode(Node blockNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			IList<Node> blockNodes = operationContext.ModificationsMaintainer.GetChildNodes(operationContext.Ast, blockNode);
			Node openBraceNodeOfAccessor = blockNodes[0];
			Node firstNodeInsideOfAccessor = blockNodes[1];
			Location openBraceNodeEndLocation = operationContext.ModificationsMaintainer.GetEndLocation(operationContext.Ast, openBraceNodeOfAccessor);
			Location firstNodeInsideOfAccessorStartLocation = operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, firstNodeInsideOfAccessor);
			string contentAfterOpenBrace = string.Empty;
			if (openBraceNodeEndLocation < firstNodeInsideOfAccessorStartLocation)
			{
				contentAfterOpenBrace = operationContext.ModificationsMaintainer.GetContent(openBraceNodeEndLocation.Line,
				                                                                            openBraceNodeEndLocation.Column,
				                                                                            firstNodeInsideOfAccessorStartLocation.Line,
				                                                                            firstNodeInsideOfAccessorStartLocation.Column);
				// Removes every line feed, carriage return and tab, then trims the ends. A gap of
				// pure layout whitespace therefore becomes empty, while spaces inside remaining
				// text are kept.
				contentAfterOpenBrace = contentAfterOpenBrace.Replace("\n", string.Empty).Replace("\r", string.Empty).Replace("\t", string.Empty).Trim();
			}
			return contentAfterOpenBrace;
		}

		/// <summary>
		/// Mirrors the previous method for the end of the block: it reads the text between the last
		/// inner node and the close brace, which also needs at least two children, and strips it in
		/// the same way.
		/// </summary>
		protected string GetAccessorContentAfterLastNode(Node blockNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			IList<Node> blockNodes = operationContext.ModificationsMaintainer.GetChildNodes(operationContext.Ast, blockNode);
			Node closeBraceNodeOfAccessor = blockNodes[blockNodes.Count - 1];
			Node lastNodeOfAccessor = blockNodes[blockNodes.Count - 2];
			Location closeBraceNodeStartLocation = operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, closeBraceNodeOfAccessor);
			Location lastNodeInsideOfAccessorEndLocation = operationContext.ModificationsMaintainer.GetEndLocation(operationContext.Ast, lastNodeOfAccessor);
			string contentAfterLastNode = string.Empty;
			if (lastNodeInsideOfAccessorEndLocation < closeBraceNodeStartLocation)
			{
				contentAfterLastNode = operationContext.ModificationsMaintainer.GetContent(lastNodeInsideOfAccessorEndLocation.Line,
				                                                                           lastNodeInsideOfAccessorEndLocation.Column,
				                                                                           closeBraceNodeStartLocation.Line,
				                                                                           closeBraceNodeStartLocation.Column);
				contentAfterLastNode = contentAfterLastNode.Replace("\n", string.Empty).Replace("\r", string.Empty).Replace("\t", string.Empty).Trim();
			}
			return contentAfterLastNode;
		}

		/// <summary>
		/// True only when the single-line setting is on and IsSimpleBlock accepts the segment. The
		/// setting is read first, so the tree and comment checks run only when it is enabled.
		/// </summary>
		private bool ShouldFormatOnSingleLineIfSimpleBlock(Node segmentNode, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return operationContext.Settings.BracePositionSettings.FormatSimpleBlocksOnSingleLine.Value &&
			       AspectFormatterInteropHelper.IsSimpleBlock(operationContext, segmentNode);
		}
	}
}
