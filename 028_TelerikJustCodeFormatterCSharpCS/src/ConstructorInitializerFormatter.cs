/*
 * Formats the three exported initializer and base-member node kinds. New lines and spaces come
 * from the aspect formatters built in the constructor. Indent can optionally place the node one
 * indentation step deeper than the first line of its parent.
 */
using System;
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[Export("ActivateBaseMember", typeof(CSCodeSegmentFormatter))]
	[Export("ConstructorInitializerBaseMember", typeof(CSCodeSegmentFormatter))]
	[Export("ConstructorInitializerThisMember", typeof(CSCodeSegmentFormatter))]
	[Version(2014, 3, 1022)]
	internal class ConstructorInitializerFormatter : CSCodeSegmentFormatter
	{
		private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> newLineFormatter;
		private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;
		public ConstructorInitializerFormatter(Model model, CSCodeFormatter formatter) : base(model, formatter)
		{
			this.newLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(new ConstructorInitializerNewLinesProvider(), this.formatter, new CSharpNewLinesHelper());
			this.spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new ConstructorInitializerSpacesProvider(), new CSharpSpacesHelper());
		}
		public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
		{
			FormatOperationContext<CSharpCodeStyleSettings> formatOperationContext = this.formatter.FormatOperationContext;
			this.newLineFormatter.Format(node, formatOperationContext, false);
		}
		/// <summary>
		/// Runs only when ConstructorInitializerIndent is on and the node lies in the indentation
		/// area. The base indentation runs afterwards in every case.
		/// </summary>
		public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
		{
			if (this.CurrentSettings.Indentation.ConstructorInitializerIndent && this.formatter.IsInIndentationArea(node))
			{
				// Only a node that begins its own line is moved; a node that shares a line with
				// earlier code keeps its place, and base.Indent is skipped as well.
				Node firstNodeOnLine = maintainer.GetFirstNodeOnLine(ast, node);
				if (firstNodeOnLine != node)
				{
					return;
				}
				int startLine = maintainer.GetStartLine(ast, node);
				int endLine = maintainer.GetEndLine(ast, node);
				Node parentNode = ast.GetParentNode(node);
				if (parentNode != Node.None)
				{
					int parentIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(maintainer.GetStartLine(ast, parentNode));
					int currentIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine);
					// Delta from the current indentation to the parent's indentation plus one
					// step, applied to every line of the node. Example: parent at 4, size 4, node
					// at 4 gives +4, so the node moves to 8.
					int indentationOffset = parentIndentation + this.IndentationSize - currentIndentation;
					updateIndentation(startLine, endLine, indentationOffset);
				}
			}
			base.Indent(ast, maintainer, node, updateIndentation);
		}
		/// <summary>
		/// Delegates to the constructor-initializer spaces provider.
		/// </summary>
		public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
		{
			FormatOperationContext<CSharpCodeStyleSettings> formatOperationContext = this.formatter.FormatOperationContext;
			this.spacingFormatter.Format(node, formatOperationContext);
		}
	}
}
