/*
 * Static helpers find the nearest earlier sibling whose text is not blank, and return a node's
 * text with spaces and tabs trimmed from one or both ends. Every span and content read goes
 * through the FormatModificationsMaintainer instead of the syntax tree alone. The single instance
 * method passes a wrap request for two nodes to the formatter given to the constructor.
 */
using System;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.Data;
using Telerik.JustCode.CodeStyleSettings.Razor;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.Razor.RazorCodeSegmentFormatters.AspectFormatters
{
	internal class RazorAspectFormatterInteropHelper
	{
		#region Members

		private readonly RazorCodeSegmentFormatter formatter;

		#endregion

		public RazorAspectFormatterInteropHelper(RazorCodeSegmentFormatter formatter)
		{
			this.formatter = formatter;
		}

		#region Helper methods

		public static Node GetNonEmptyPreviousNode(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
		{
			var prevSister = GetNonEmptyLeftSisterNode(ast, maintainer, node);
			// No non-blank left sister exists, so the search runs once more from the parent. It
			// climbs only this one level, so the result can still be Node.None.
			if (prevSister == Node.None)
			{
				// we have the case 
				// for ( cursor
				//   var i = 0
				prevSister = GetNonEmptyLeftSisterNode(ast, maintainer, ast.GetParentNode(node));
			}

			return prevSister;
		}

		public static Node GetNonEmptyLeftSisterNode(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
		{
			if (node != Node.None)
			{
				var prevSister = ast.GetLeftSisterNode(node);
				while (prevSister != Node.None)
				{
					// white spaces and newlines are also considered as nodes. 
					// So to get the previous sister we need to skip the empty nodes.
					var prevSisterSpan = maintainer.GetCodeSpan(ast, prevSister);
					// A sister is skipped if its span is empty or its content is only whitespace
					// after Trim().
					if (!prevSisterSpan.IsEmpty)
					{
						var prevSisterContent = maintainer.GetContent(ast, prevSister);
						if (!string.IsNullOrEmpty(prevSisterContent.Trim()))
						{
							return prevSister;
						}
					}

					prevSister = ast.GetLeftSisterNode(prevSister);
				}
			}

			return Node.None;
		}

		public static string GetTrimmedNodeContent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, TrimOptions options)
		{
			if (node != Node.None)
			{
				// Text is returned only for a node starting after column 0. A node at column 0, or
				// an options value outside the three cases, yields string.Empty.
				if (maintainer.GetStartColumn(ast, node) > 0)
				{
					string content = maintainer.GetContent(ast, node);
					// Only spaces and tabs are trimmed, so line breaks stay. For example, TrimLeft
					// on "\t \r\n x" gives "\r\n x".
					char[] trimChars = new char[] { ' ', '\t' };

					switch (options)
					{
						case TrimOptions.TrimLeft:
							return content.TrimStart(trimChars);

						case TrimOptions.TrimRight:
							return content.TrimEnd(trimChars);

						case TrimOptions.TrimAll:
							return content.Trim(trimChars);

						default:
							break;
					}
				}
			}

			return string.Empty;
		}

		#endregion

		#region Core methods

		public bool WrapNodes(Node node1, Node node2, FormatOperationContext<RazorCodeStyleSettings> operationContext)
		{
			// Returns whatever EnsureWrapIfNot reports for the two nodes, using the context's tree
			// and maintainer.
			return this.formatter.EnsureWrapIfNot(operationContext.Ast, operationContext.ModificationsMaintainer, node1, node2);
		}

		#endregion
	}
}
