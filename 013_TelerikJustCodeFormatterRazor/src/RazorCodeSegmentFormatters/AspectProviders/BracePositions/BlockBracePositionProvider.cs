/*
 * Decides brace layout for Razor blocks opened by "@" plus "{", "functions...{" or "section...{".
 * The open brace is found by scanning the segment's children for an inline-code "@" whose
 * immediate right sister is one of those starts. The "@" node is the open brace node, and that
 * sister is the "real" one. The close brace is the last inline-code child whose text starts with
 * "}". Most answers depend on ExpandSingleLineBlockNewline: it chooses NewLine or SameLine and
 * turns body and close-brace formatting on. Formatting the open brace also needs a setting for
 * each block kind.
 */
#region using

using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Razor;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;
using Telerik.JustCode.Formatter.Razor.RazorCodeSegmentFormatters.AspectFormatters;

#endregion

namespace Telerik.JustCode.Formatter.Razor.RazorCodeSegmentFormatters.AspectProviders.BracePositions
{
	internal class BlockBracePositionProvider : IBracePositionProvider<RazorCodeStyleSettings>
	{
		#region Constants

		/// <summary>
		/// The two prefixes are matched with StartsWith, and the node's text must also end with
		/// "{". For example, "functions {" and "section Scripts {" both match.
		/// </summary>
		private const string cstRazorFunctions = "functions";
		private const string cstRazorSection = "section";

		#endregion

		#region Methods

		/// <summary>
		/// Always false, so these blocks' bodies are never collapsed onto one line.
		/// </summary>
		public bool ShouldUnwrapBody(Node segmentNode, FormatOperationContext<RazorCodeStyleSettings> operationContext)
		{
			return false;
		}


		/// <summary>
		/// Open and close positions both come from the same setting, so the two braces always move
		/// together.
		/// </summary>
		public BracePosition GetOpenBracePosition(Node segmentNode, FormatOperationContext<RazorCodeStyleSettings> operationContext)
		{
			if (operationContext.Settings.NewLines.ExpandSingleLineBlockNewline)
			{
				return BracePosition.NewLine;
			}
			else
			{
				return BracePosition.SameLine;
			}
		}

		public BracePosition GetCloseBracePosition(Node segmentNode, FormatOperationContext<RazorCodeStyleSettings> operationContext)
		{
			if (operationContext.Settings.NewLines.ExpandSingleLineBlockNewline)
			{
				return BracePosition.NewLine;
			}
			else
			{
				return BracePosition.SameLine;
			}
		}

		public bool ShouldFormatBody(Node segmentNode, FormatOperationContext<RazorCodeStyleSettings> operationContext)
		{
			// Should we format a body if a block opening brace is not on a new line?
			// if open brace is on a new line then open-body is already formated.
			return operationContext.Settings.NewLines.ExpandSingleLineBlockNewline;
		}

		public bool ShouldIndentBody(Node segmentNode, FormatOperationContext<RazorCodeStyleSettings> operationContext)
		{
			// When we have a block that contains new lines like:
			// @{
			//     var a = 4;
			// }
			// we need special handling. In this example real open brace node is the empty node (index 4, length 0)  
			// and not the node that contains '@{' signs (index 2, length 2).
			Node firstNodeAfterOpenBrace = this.GetFirstNodeAfterOpenBraceNode(segmentNode, operationContext);
			// An empty block such as "@{}" has the close brace right after the real open brace, so
			// there is no body to indent.
			if (firstNodeAfterOpenBrace == Node.None || firstNodeAfterOpenBrace == this.GetCloseBraceNode(segmentNode, operationContext))
			{
				return false;
			}

			Location openingBraceEndLocation = operationContext.ModificationsMaintainer.GetEndLocation(operationContext.Ast, this.GetRealOpenBraceNode(segmentNode, operationContext));
			Location firstNodeAfterOpenBraceStartLocation = operationContext.ModificationsMaintainer.GetStartLocation(operationContext.Ast, firstNodeAfterOpenBrace);
			// This compares the line where the real open brace ends with the line where the next
			// node starts.
			if (openingBraceEndLocation.Line != firstNodeAfterOpenBraceStartLocation.Line)
			{
				// The following node is not on the same line as the open brace.
				return true;
			}

			// On the same line, a following node whose text, after spaces and tabs, begins with a
			// line break still counts. For example, " \r\n var a" gives true. A node starting at
			// column 0 gets an empty string back and so gives false.
			string content = RazorAspectFormatterInteropHelper.GetTrimmedNodeContent(operationContext.Ast, operationContext.ModificationsMaintainer, firstNodeAfterOpenBrace, TrimOptions.TrimLeft);
			return content.StartsWith("\n") || content.StartsWith("\r\n");
		}

		public bool ShouldIndentOpenBrace(Node segmentNode, FormatOperationContext<RazorCodeStyleSettings> operationContext, BracePosition bracePosition)
		{
			return BracePositionHelper<RazorCodeStyleSettings>.ShouldIndentOpenBrace(segmentNode, operationContext, bracePosition);
		}

		public bool ShouldIndentCloseBrace(Node segmentNode, FormatOperationContext<RazorCodeStyleSettings> operationContext, BracePosition bracePosition)
		{
			// The close brace is indented by the same rule as the open brace.
			return this.ShouldIndentOpenBrace(segmentNode, operationContext, bracePosition);
		}

		public bool ShouldFormatOpenBrace(Node segmentNode, FormatOperationContext<RazorCodeStyleSettings> operationContext)
		{
			Node realBraceNode = this.GetRealOpenBraceNode(segmentNode, operationContext);
			// The block kind chooses which extra setting must also be on. For example, "@functions
			// {" with ExpandSingleLineBlockNewline on but FunctionsBlockNewline off gives false.
			// If no real open brace is found, the answer is false.
			if (this.IsBlockStartNode(realBraceNode, operationContext))
			{
				return operationContext.Settings.NewLines.ExpandSingleLineBlockNewline && operationContext.Settings.NewLines.CodeLineNewline;
			}
			else if (this.IsFunctionsBlockStartNode(realBraceNode, operationContext))
			{
				return operationContext.Settings.NewLines.ExpandSingleLineBlockNewline && operationContext.Settings.NewLines.FunctionsBlockNewline;
			}
			else if (this.IsSectionBlockStartNode(realBraceNode, operationContext))
			{
				return operationContext.Settings.NewLines.ExpandSingleLineBlockNewline && operationContext.Settings.NewLines.SectionBlockNewline;
			}

			return false;
		}

		public bool ShouldFormatCloseBrace(Node segmentNode, FormatOperationContext<RazorCodeStyleSettings> operationContext, BracePosition bracePosition)
		{
			return operationContext.Settings.NewLines.ExpandSingleLineBlockNewline;
		}

		public Node GetNodeForOpenBracePosition(Node node, FormatOperationContext<RazorCodeStyleSettings> operationContext)
		{
			// The anchor is the nearest non-blank earlier node. It can come from the parent's
			// siblings.
			return RazorAspectFormatterInteropHelper.GetNonEmptyPreviousNode(operationContext.Ast, operationContext.ModificationsMaintainer, node);
		}

		public int GetBraceIndentationSize(Node braceNode, Node segmentNode, FormatOperationContext<RazorCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
		{
			return BracePositionHelper<RazorCodeStyleSettings>.GetBraceIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
		}

		public int GetBodyIndentationSize(Node segmentNode, FormatOperationContext<RazorCodeStyleSettings> operationContext, BracePosition bracePosition, ushort indentationSize)
		{
			Node node = this.GetRealOpenBraceNode(segmentNode, operationContext);
			// functions block start node is the segment node,
			// we need to consider the braces for proper body indentation
			if (this.IsFunctionsBlockStartNode(node, operationContext))
			{
				return BracePositionHelper<RazorCodeStyleSettings>.GetBraceIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
			}

			return BracePositionHelper<RazorCodeStyleSettings>.GetBodyIndentationSize(segmentNode, operationContext, bracePosition, indentationSize);
		}

		public Node GetOpenBraceNode(Node segmentNode, FormatOperationContext<RazorCodeStyleSettings> operationContext)
		{
			return this.GetOpenBraceNode(segmentNode, operationContext, false);
		}

		public Node GetRealOpenBraceNode(Node segmentNode, FormatOperationContext<RazorCodeStyleSettings> operationContext)
		{
			return this.GetOpenBraceNode(segmentNode, operationContext, true);
		}

		/// <summary>
		/// Children are scanned in order and the first match wins. Only the immediate right sister
		/// of "@" is tested, with no skipping of blank nodes. A "@" followed by anything else, such
		/// as "(", is not treated as a block start. The flag chooses between returning the sister
		/// or the "@" node itself.
		/// </summary>
		private Node GetOpenBraceNode(Node segmentNode, FormatOperationContext<RazorCodeStyleSettings> operationContext, bool getRealOpenBraceNode)
		{
			if (segmentNode != Node.None)
			{
				IEnumerable<Node> childNodes = operationContext.Ast.GetChildNodes(segmentNode);
				foreach (Node node in childNodes)
				{
					if (operationContext.Ast.GetSyntaxTag(node) == Telerik.JustCode.CommonLanguageModel.Asp.Tag.AspInlineCode)
					{
						if (operationContext.ModificationsMaintainer.GetContent(operationContext.Ast, node) == "@")
						{
							Node rightSisterNode = operationContext.Ast.GetRightSisterNode(node);
							if (this.IsBlockStartNode(rightSisterNode, operationContext) ||
								this.IsFunctionsBlockStartNode(rightSisterNode, operationContext) ||
								this.IsSectionBlockStartNode(rightSisterNode, operationContext))
							{
								return getRealOpenBraceNode ? rightSisterNode : node;
							}
						}
					}
				}
			}

			return Node.None;
		}

		public Node GetCloseBraceNode(Node segmentNode, FormatOperationContext<RazorCodeStyleSettings> operationContext)
		{
			if (segmentNode != Node.None)
			{
				IEnumerable<Node> childNodes = operationContext.Ast.GetChildNodes(segmentNode);
				// The reversed order makes the last matching direct child win. The text only has
				// to start with "}", so a node with more text after the brace also counts.
				childNodes = childNodes.Reverse();
				foreach (Node node in childNodes)
				{
					if (operationContext.Ast.GetSyntaxTag(node) == Telerik.JustCode.CommonLanguageModel.Asp.Tag.AspInlineCode)
					{
						if (operationContext.ModificationsMaintainer.GetContent(operationContext.Ast, node).StartsWith("}"))
						{
							return node;
						}
					}
				}
			}

			return Node.None;
		}

		public Node GetFirstNodeAfterOpenBraceNode(Node segmentNode, FormatOperationContext<RazorCodeStyleSettings> operationContext)
		{
			Node realOpenBraceNode = this.GetRealOpenBraceNode(segmentNode, operationContext);
			if (realOpenBraceNode != Node.None)
			{
				// This is the immediate right sister and may be a blank or whitespace node.
				// ShouldIndentBody relies on that to detect a line break.
				return operationContext.Ast.GetRightSisterNode(realOpenBraceNode);
			}

			return Node.None;
		}

		public Node GetFirstNodeAfterSegmentNode(Node segmentNode, FormatOperationContext<RazorCodeStyleSettings> operationContext)
		{
			return BracePositionHelper<RazorCodeStyleSettings>.GetFirstNodeAfterSegmentNode(segmentNode, operationContext);
		}

		public Node GetLastNodeBeforeCloseBraceNode(Node segmentNode, FormatOperationContext<RazorCodeStyleSettings> operationContext)
		{
			Node closeBraceNode = this.GetCloseBraceNode(segmentNode, operationContext);
			if (closeBraceNode != Node.None)
			{
				Node leftSisterNode = operationContext.Ast.GetLeftSisterNode(closeBraceNode);
				// Synthetic nodes before the close brace are skipped. The result is Node.None if
				// only synthetic nodes precede it.
				while (leftSisterNode != Node.None && operationContext.Ast.IsSyntheticNode(leftSisterNode))
				{
					leftSisterNode = operationContext.Ast.GetLeftSisterNode(leftSisterNode);
				}

				return leftSisterNode;
			}

			return Node.None;
		}

		public bool IsBlock(Node segmentNode, FormatOperationContext<RazorCodeStyleSettings> operationContext)
		{
			// A segment is a block exactly when an opening "@" with a recognized block start is
			// found among its children.
			return this.GetOpenBraceNode(segmentNode, operationContext) != Node.None;
		}

		private bool IsBlockStartNode(Node node, FormatOperationContext<RazorCodeStyleSettings> operationContext)
		{
			// The text must be exactly "{", so "{ " or a node holding more code does not match.
			if (node != Node.None &&
				operationContext.Ast.GetSyntaxTag(node) == Telerik.JustCode.CommonLanguageModel.Asp.Tag.AspInlineCode &&
				operationContext.ModificationsMaintainer.GetContent(operationContext.Ast, node) == "{")
			{
				return true;
			}

			return false;
		}

		private bool IsFunctionsBlockStartNode(Node node, FormatOperationContext<RazorCodeStyleSettings> operationContext)
		{
			if (node != Node.None && operationContext.Ast.GetSyntaxTag(node) == Telerik.JustCode.CommonLanguageModel.Asp.Tag.AspInlineCode)
			{
				string nodeContent = operationContext.ModificationsMaintainer.GetContent(operationContext.Ast, node);
				if (nodeContent.StartsWith(cstRazorFunctions) &&
					nodeContent.EndsWith("{"))
				{
					return true;
				}
			}

			return false;
		}

		private bool IsSectionBlockStartNode(Node node, FormatOperationContext<RazorCodeStyleSettings> operationContext)
		{
			if (node != Node.None && operationContext.Ast.GetSyntaxTag(node) == Telerik.JustCode.CommonLanguageModel.Asp.Tag.AspInlineCode)
			{
				string nodeContent = operationContext.ModificationsMaintainer.GetContent(operationContext.Ast, node);
				if (nodeContent.StartsWith(cstRazorSection) &&
					nodeContent.EndsWith("{"))
				{
					return true;
				}
			}

			return false;
		}

		#endregion
	}
}
