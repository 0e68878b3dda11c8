/*
 * Formats the top level of a C# file and supplies the ordering rules that the element reorderer
 * needs for it. Format runs only when the whole node lies inside the formatter's code spans. It
 * sets the blank lines between each pair of adjacent children and trims blank lines after the last
 * child, then hands on to the base class. NewLine either applies the compilation-unit new-line
 * rules and strips leading blank lines, or removes the blank lines before the node when nothing
 * precedes it. Reorder passes the non-synthetic children to an ElementReorderer, which calls back
 * through IReorderingFormatter for groups, names and the default access modifier.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[Export("CompilationUnitFormatter", typeof(CSCodeSegmentFormatter))]
	[Version(2014, 3, 1022)]
	internal class CompilationUnitFormatter : CSCodeSegmentFormatter, IReorderingFormatter
	{
		/// <summary>
		/// Built with the compilation-unit new-lines provider; in this class only NewLine uses it.
		/// </summary>
		private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> newLineFormatter;
		/// <summary>
		/// Group order handed to the reorderer, read from the namespace-level element order in the
		/// current settings.
		/// </summary>
		public IEnumerable<ItemGroup> ItemGroups
		{
			get
			{
				return CurrentSettings.Ordering.NamespaceElementOrder;
			}
		}
		public Modifiers DefaultAccessModifier
		{
			get
			{
				return Modifiers.Public;
			}
		}
		public CompilationUnitFormatter(Model model, CSCodeFormatter formatter) : base(model, formatter)
		{
			newLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(new CompilationUnitNewLinesProvider(), this.formatter, new CSharpNewLinesHelper());
		}
		/// <summary>
		/// Chooses which child holds the name by syntax tag: child 1 for tags 201, 203 and 204,
		/// child 3 for tag 320, and child 2 for tags 205–207 and 321. Tags 202 and 338 leave
		/// nameNode as Node.None, so they fall through to the text of the whole node, just like any
		/// other tag does through the early return.
		/// </summary>
		public string GetItemName(FormatModificationsMaintainer maintainer, SyntaxTree ast, Node node)
		{
			Node nameNode = Node.None;
			int syntaxTag = ast.GetSyntaxTag(node);
			switch (syntaxTag)
			{
			case 201:
			case 203:
			case 204:
				nameNode = ast.GetChildNode(node, 1);
				break;
			case 320:
				nameNode = ast.GetChildNode(node, 3);
				break;
			case 205:
			case 206:
			case 207:
			case 321:
				nameNode = ast.GetChildNode(node, 2);
				break;
			case 202:
				break;
			default:
				if (syntaxTag != 338)
				{
					return maintainer.GetContent(ast, node);
				}
				break;
			}
			if (nameNode != Node.None)
			{
				return maintainer.GetContent(ast, nameNode);
			}
			return maintainer.GetContent(ast, node);
		}
		/// <summary>
		/// The node counts as preceded by content only if non-whitespace text lies between the
		/// earliest code-span start line and the node's own start line.
		/// </summary>
		public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
		{
			FormatOperationContext<CSharpCodeStyleSettings> formatOperationContext = this.formatter.FormatOperationContext;
			int startLine = maintainer.GetStartLine(ast, node);
			int formatterStartLine;
			if (this.formatter.CodeSpans.Any<CodeSpan>())
			{
				formatterStartLine = (from span in this.formatter.CodeSpans
				select span.StartLine).Min();
			}
			else
			{
				formatterStartLine = 1;
			}
			// With content above the node, the provider's rules apply and leading blank lines of
			// the file are cut; otherwise blank lines directly before the node are removed
			// instead.
			if (this.HasContentBeforeNode(maintainer, startLine, formatterStartLine))
			{
				this.newLineFormatter.Format(node, formatOperationContext, true);
				this.RemoveAllEmptyLinesAtBeginningOfFile(maintainer);
				return;
			}
			maintainer.EnsureNoEmptyLinesBeforeNode(ast, node, new Action<int, int>(this.formatter.AddLines));
		}
		private void RemoveAllEmptyLinesAtBeginningOfFile(FormatModificationsMaintainer maintainer)
		{
			int line = 1;
			while (maintainer.GetLineContent(line).Trim() == string.Empty)
			{
				line++;
			}
			maintainer.RemoveText(new Location(1, 1), new Location(line, 1));
		}
		/// <summary>
		/// Children are compared in pairs (previous, current), so the first child sets no spacing
		/// and a single child sets none.
		/// </summary>
		public override void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
		{
			if (this.formatter.IsWholeNodeInCodeSpans(node))
			{
				IList<Node> childNodes = maintainer.GetChildNodes(ast, node);
				Node previousNode = Node.None;
				using (IEnumerator<Node> enumerator = childNodes.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						Node current = enumerator.Current;
						if (previousNode != Node.None)
						{
							int previousTag = ast.GetSyntaxTag(previousNode);
							int currentTag = ast.GetSyntaxTag(current);
							// The pair is kept on adjacent lines with no blank line when current
							// has tag 203, 204 or 338 and previous has the same tag or tag 203 or
							// 204, or when previous has tag 282. Example: 203 then 338 stays
							// tight, but 338 then 203 falls to the else branch and gets at least
							// one blank line.
							if ((currentTag == 203 || currentTag == 204 || currentTag == 338) && (previousTag == currentTag || previousTag == 203 || previousTag == 204) || previousTag == 282)
							{
								this.EnsureZeroEmptyRowBetweenNodes(ast, maintainer, previousNode, current);
								this.EnsureWrapIfNot(ast, maintainer, previousNode, current);
							}
							else
							{
								this.EnsureAtLeastNEmptyRowsBetweenNodes(ast, maintainer, previousNode, current, 1);
							}
						}
						previousNode = current;
					}
				}
				if (previousNode != Node.None)
				{
					Location lastLineOfTextInFormattedFile = maintainer.GetLastLineOfTextInFormattedFile(ast, previousNode);
					int lineCount = maintainer.GetLineCount();
					if (lastLineOfTextInFormattedFile.Line < lineCount)
					{
						int lastContentLine = lastLineOfTextInFormattedFile.Line;
						int lastLineEndColumn = maintainer.GetLineContent(lineCount).Length + 1;
						for (int i = lastLineOfTextInFormattedFile.Line + 1; i <= lineCount; i++)
						{
							if (!maintainer.IsEmptyLine(i, true))
							{
								lastContentLine = i;
							}
						}
						maintainer.RemoveText(new Location(lastContentLine + 1, 1), new Location(lineCount, lastLineEndColumn));
					}
				}
			}
			base.Format(ast, maintainer, node);
		}
		/// <summary>
		/// Returns false when the spans start below the node, because there is then no range to
		/// inspect.
		/// </summary>
		private bool HasContentBeforeNode(FormatModificationsMaintainer maintainer, int nodeStartLine, int formatterStartLine)
		{
			if (formatterStartLine > nodeStartLine)
			{
				return false;
			}
			string content = maintainer.GetContent(formatterStartLine, 1, nodeStartLine, 1);
			// Only tabs, carriage returns, line feeds and spaces are stripped, so a comment or any
			// other character above the node counts as content.
			content = content.Replace("\t", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty).Replace(" ", string.Empty);
			return !string.IsNullOrEmpty(content);
		}
		/// <summary>
		/// Synthetic children are left out so only real elements get moved. Starting from the
		/// location that includes the node's comments keeps leading comments inside the reordered
		/// range.
		/// </summary>
		public override void Reorder(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
		{
			if (this.formatter.IsWholeNodeInCodeSpans(node))
			{
				IEnumerable<Node> childNodes = from x in ast.GetChildNodes(node)
				where !ast.IsSyntheticNode(x)
				select x;
				ElementReorderer elementReorderer = new ElementReorderer(this);
				elementReorderer.Format(ast, maintainer, maintainer.GetStartLocationWithComments(ast, node), childNodes);
			}
		}
		/// <summary>
		/// Any tag not listed maps to string.Empty.
		/// </summary>
		public string GetItemGroupName(SyntaxTree ast, Node currentChild)
		{
			string result = string.Empty;
			int syntaxTag = ast.GetSyntaxTag(currentChild);
			switch (syntaxTag)
			{
			case 203:
			case 204:
				result = "Using-Directives";
				break;
			case 205:
				result = "Classes";
				break;
			case 206:
				result = "Interfaces";
				break;
			case 207:
				result = "Enums";
				break;
			default:
				switch (syntaxTag)
				{
				case 320:
					result = "Delegates";
					break;
				case 321:
					result = "Structs";
					break;
				default:
					if (syntaxTag != 338)
					{
						if (syntaxTag == 201)
						{
							result = "Namespaces";
						}
					}
					else
					{
						result = "Extern-Alias-Directives";
					}
					break;
				}
				break;
			}
			return result;
		}
	}
}
