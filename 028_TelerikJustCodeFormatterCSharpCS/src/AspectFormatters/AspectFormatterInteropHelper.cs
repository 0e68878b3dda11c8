/*
 * Adapts a CSCodeSegmentFormatter to the IFormatterHelper contract so that aspect formatters can
 * wrap, unwrap and space nodes through it. It also adds static checks on the syntax tree that
 * decide whether blocks and accessor lists are compact enough to stay on one line. Each interface
 * member forwards to the wrapped formatter and passes the context's Ast and
 * ModificationsMaintainer, so every edit goes through the same maintainer. The static helpers hold
 * no state and read only the tree, the maintainer's line and comment data, and the settings.
 */
using System.Collections.Generic;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Settings.Options;
 
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters
{
	internal class AspectFormatterInteropHelper : IFormatterHelper<CSharpCodeStyleSettings>
	{
		/// <summary>
		/// These tags are compared with GetSyntaxTag results to classify child nodes; only these
		/// four tags are recognised in this class.
		/// </summary>
		private const int AccessorSyntaxTag = 291;
		private const int ExpressionStatementSyntaxTag = 232;
		private const int ReturnStatementSyntaxTag = 227;
		private const int BreakStatementSyntaxTag = 151;

		private readonly CSCodeSegmentFormatter formatter;

		/// <summary>
		/// Initializes a new instance of the <see cref="AspectFormatterInteropHelper"/> class.
		/// </summary>
		/// <param name="formatter">The code segment formatter.</param>
		public AspectFormatterInteropHelper(CSCodeSegmentFormatter formatter)
		{
			this.formatter = formatter;
		}

		#region Implementation of IFormatterHelper
		/// <summary>
		/// Forwards with the parameters reordered: the maintainer comes first, and the context
		/// itself is not passed on.
		/// </summary>
		public void TryUnWrapLine(int line, int destinationLine, FormatOperationContext<CSharpCodeStyleSettings> operationContext, bool insertSpaceAfterUnWrap)
		{
			formatter.TryUnWrapLine(operationContext.ModificationsMaintainer, line, destinationLine, insertSpaceAfterUnWrap);
		}

		public bool WrapNodes(Node node1, Node node2, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			return formatter.EnsureWrapIfNot(operationContext.Ast, operationContext.ModificationsMaintainer, node1, node2);
		}

		public void UnwrapNodes(Node node1, Node node2, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			formatter.EnsureUnwrap(operationContext.Ast, operationContext.ModificationsMaintainer, node1, node2);
		}

		public void AddEmptyLines(Node node1, Node node2, FormatOperationContext<CSharpCodeStyleSettings> operationContext, uint linesCount)
		{
			formatter.EnsureAtLeastNEmptyRowsBetweenNodes(operationContext.Ast, operationContext.ModificationsMaintainer, node1, node2, (int)linesCount);
		}

		/// <summary>
		/// Narrows the formatter's indentation to ushort; any size above 32767 falls back to 4
		/// instead of being truncated, and smaller values pass through unchanged.
		/// </summary>
		public ushort IndentationSize
		{
			get
			{
				if (formatter.IndentationSize > 32767)
				{
					return 4;
				}
				return (ushort)formatter.IndentationSize;
			}
		} 
		#endregion

		/// <summary>
		/// Returns true when every child tagged AccessorSyntaxTag lacks a block body; children with
		/// other tags are ignored, so a node with no accessors also yields true.
		/// </summary>
		internal static bool AreAllAccessorsAutoImplemented(SyntaxTree ast, Node node)
		{
			var cnt = ast.GetChildCount(node);
			var res = true;
			// Indices 0 and cnt - 1 are skipped, so the first and last children are never
			// inspected; with fewer than three children the loop does not run at all.
			for (var i = 1; i < cnt - 1; i++)
			{
				var child = ast.GetChildNode(node, i);
				if (ast.GetSyntaxTag(child) != AccessorSyntaxTag)
				{
					continue;
				}

				if (!IsAccessorAutoImplemented(ast, child))
				{
					res = false;
					// Stops at the first accessor that has a block body, because one such accessor
					// is enough to make the result false.
					break;
				}
			}

			return res;
		}

		/// <summary>
		/// Only the accessor's last child is checked: if it is anything other than a block node,
		/// the accessor counts as auto-implemented.
		/// </summary>
		static bool IsAccessorAutoImplemented(SyntaxTree ast, Node accessor)
		{
			var node = ast.GetChildNode(accessor, ast.GetChildCount(accessor) - 1);
			return !ast.IsBlockNode(node);
		}

		/// <summary>
		/// A block is simple when it has at most three children and its second child is tagged
		/// ExpressionStatementSyntaxTag, ReturnStatementSyntaxTag or BreakStatementSyntaxTag. That
		/// statement must also have no comment to its left or on top of it, so a block holding a
		/// single plain statement between its braces qualifies.
		/// </summary>
		public static bool IsSimpleBlock(FormatOperationContext<CSharpCodeStyleSettings> operationContext, Node node)
		{
			if (operationContext.Ast.IsBlockNode(node))
			{
				Node statement = operationContext.Ast.GetChildNode(node, 1);
				int statementTag = operationContext.Ast.GetSyntaxTag(statement);
				bool isSimpleStatement = statementTag == ExpressionStatementSyntaxTag ||
				    statementTag == ReturnStatementSyntaxTag
				    || statementTag == BreakStatementSyntaxTag;

				int blockChildCount = operationContext.Ast.GetChildCount(node);
				if (blockChildCount <= 3)
				{
					if (isSimpleStatement)
					{
						// A comment in either position makes the block non-simple, and the method
						// then returns false.
						bool leftComments = operationContext.ModificationsMaintainer.HasCommentsAroundNode(statement,
						                                                                                   CommentPositionWithRespectToCodeNode
						                                                                                   	.Left);
						bool topComments = operationContext.ModificationsMaintainer.HasCommentsAroundNode(statement,
						                                                                                  CommentPositionWithRespectToCodeNode
						                                                                                  	.Top);

						return !leftComments && !topComments;
					}
				}

			}
			return false;
		}

		/// <summary>
		/// Returns false, leaving the block as written, only in two cases, both requiring that the
		/// brace nodes exist and start on the same line. The first is that
		/// formatSingleLineInitializer is explicitly false; the second is that the simple-block
		/// setting is on and at most one node sits between the braces. Every other case returns
		/// true.
		/// </summary>
		public static bool ShouldFormatSingleLineBlock(Node segmentNode, Node openBraceNode, Node closeBraceNode, bool? formatSingleLineInitializer, FormatOperationContext<CSharpCodeStyleSettings> operationContext)
		{
			if (openBraceNode != Node.None &&
				closeBraceNode != Node.None &&
				operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, openBraceNode) ==
				operationContext.ModificationsMaintainer.GetStartLine(operationContext.Ast, closeBraceNode))
			{
				// A null flag expresses no preference, so only an explicit false short-circuits
				// here.
				if (formatSingleLineInitializer.HasValue && !formatSingleLineInitializer.Value)
				{
					return false;
				}
				if (operationContext.Settings.BracePositionSettings.FormatSimpleBlocksOnSingleLine.Value)
				{
					// Collects the children strictly between the braces: it skips up to and
					// including the open brace, then stops before the close brace. For "{ a();
					// b(); }" on one line this yields two nodes, so the block is formatted; "{
					// a(); }" yields one node and is kept as it is.
					IEnumerable<Node> nodes =
						operationContext.Ast.GetChildNodes(segmentNode).SkipWhile(child => child != openBraceNode).Skip(1).
							TakeWhile(child => child != closeBraceNode);
					return nodes.Count() > 1;
				}
			}
			return true;
		}
	}
}
