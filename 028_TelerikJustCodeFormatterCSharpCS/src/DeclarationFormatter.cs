/*
 * Formats type, namespace and delegate declarations. NewLine delegates to the type-declaration
 * new-line rules. Operate requests a wrap between children 5 and 6 and makes sure that exactly one
 * blank line separates the declaration from the sibling before it, when the checks allow it.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[Export("ClassDeclaration", typeof(CSCodeSegmentFormatter))]
	[Export("InterfaceDeclaration", typeof(CSCodeSegmentFormatter))]
	[Export("StructDeclaration", typeof(CSCodeSegmentFormatter))]
	[Export("EnumDeclaration", typeof(CSCodeSegmentFormatter))]
	[Export("NamespaceDeclaration", typeof(CSCodeSegmentFormatter))]
	[Export("DelegateDeclaration", typeof(CSCodeSegmentFormatter))]
	[Version(2014, 3, 1022)]
	internal class DeclarationFormatter : CSCodeSegmentFormatter
	{
		private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> newLineFormatter;
		public DeclarationFormatter(Model model, CSCodeFormatter formatter) : base(model, formatter)
		{
			this.newLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(new TypeDeclarationNewLinesProvider(), this.formatter, new CSharpNewLinesHelper());
		}
		protected internal override void Operate(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, CSCodeFormattingActions codeFormattingActions)
		{
			// Children 5 and 6 are chosen by position, for every exported declaration kind.
			codeFormattingActions.Wrap(ast.GetChildNode(node, 5), ast.GetChildNode(node, 6), true);
			Node leftSisterNode = maintainer.GetLeftSisterNode(ast, node);
			// The blank-line rule is skipped when there is no previous sibling, when that sibling
			// has tag 150, or when the line positions of the two nodes are not valid.
			if (leftSisterNode != Node.None && ast.GetSyntaxTag(leftSisterNode) != 150 && this.AreNodesLinesValid(leftSisterNode, node, ast, maintainer))
			{
				// A null result from ExistsRegionLine, or a region line between the nodes, leaves
				// the spacing as it is.
				bool? existsRegionLine = this.ExistsRegionLine(leftSisterNode, node, ast, maintainer);
				if (existsRegionLine.HasValue)
				{
					bool regionLineExists = existsRegionLine.GetValueOrDefault();
					if (!regionLineExists)
					{
						int? emptyLinesCount = this.EmptyLinesCount(leftSisterNode, node, ast, maintainer);
						if (emptyLinesCount.HasValue)
						{
							int? linesCount = emptyLinesCount;
							// Any count other than 1 is forced to exactly one blank line by
							// setting both the minimum and the maximum to 1. Example: three blank
							// lines become one, and zero blank lines become one.
							if ((linesCount.GetValueOrDefault() != 1 || (linesCount == null)))
							{
								codeFormattingActions.MinEmptyLines(leftSisterNode, node, 1);
								codeFormattingActions.MaxEmptyLines(leftSisterNode, node, 1);
							}
						}
					}
				}
			}
		}
		public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
		{
			FormatOperationContext<CSharpCodeStyleSettings> formatOperationContext = this.formatter.FormatOperationContext;
			this.newLineFormatter.Format(node, formatOperationContext, false);
		}
	}
}
