/*
 * Formats C# statements that own a header and a body, as listed in the exports. Children are
 * addressed by position. Whether child 1 ends on another line than child 2 starts decides if the
 * lines from child 2 to child 3 count as a continued header. The last child is treated as the
 * body. Indent moves those continued lines, and a body that is not a block, one indentation step
 * past the statement's first line, with special handling for tag 278. Wrap runs Indent again when
 * it had to break the line, and spacing and new lines go to the aspect formatters built in the
 * constructor.
 */
using System;
using System.Collections.Generic;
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
	[Export("ComplexStatement", typeof(CSCodeSegmentFormatter))]
	[Export("CheckedStatement", typeof(CSCodeSegmentFormatter))]
	[Export("DoStatement", typeof(CSCodeSegmentFormatter))]
	[Export("ElseStatement", typeof(CSCodeSegmentFormatter))]
	[Export("FinallyStatement", typeof(CSCodeSegmentFormatter))]
	[Export("ForEachStatement", typeof(CSCodeSegmentFormatter))]
	[Export("ForStatement", typeof(CSCodeSegmentFormatter))]
	[Export("IfStatement", typeof(CSCodeSegmentFormatter))]
	[Export("LockStatement", typeof(CSCodeSegmentFormatter))]
	[Export("SwitchStatement", typeof(CSCodeSegmentFormatter))]
	[Export("UncheckedStatement", typeof(CSCodeSegmentFormatter))]
	[Export("UnsafeStatement", typeof(CSCodeSegmentFormatter))]
	[Export("UsingStatement", typeof(CSCodeSegmentFormatter))]
	[Export("WhileStatement", typeof(CSCodeSegmentFormatter))]
	[Export("TryCatchFilterStatement", typeof(CSCodeSegmentFormatter))]
	[Export("CatchBlock", typeof(CSCodeSegmentFormatter))]
	[Export("TryCatchBlock", typeof(CSCodeSegmentFormatter))]
	[Version(2014, 3, 1022)]
	internal class ComplexStatementFormatter : CSCodeSegmentFormatter
	{
		private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;
		private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> newLineFormatter;
		public ComplexStatementFormatter(Model model, CSCodeFormatter formatter) : base(model, formatter)
		{
			this.spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new ComplexStatementSpacesProvider(), new CSharpSpacesHelper());
			this.newLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(new SimpleStatementInComplexStatementCommonNewLinesProvider(), this.formatter, new CSharpNewLinesHelper());
		}
		/// <summary>
		/// Learns NextLineIndent from existing code. When the header breaks after child 1, each
		/// recorded line from child 2's start to child 3's start votes true if it is indented
		/// deeper than the statement's first line. Example: statement at 8, continued line at 12,
		/// so the vote is true.
		/// </summary>
		protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
		{
			if (ast.GetEndLine(ast.GetChildNode(node, 1)) != ast.GetStartLine(ast.GetChildNode(node, 2)))
			{
				Node fromNode = ast.GetChildNode(node, 2);
				Node toNode = ast.GetChildNode(node, 3);
				int fromLine = ast.GetStartLine(fromNode);
				int toLine = ast.GetStartLine(toNode);
				int statementLine = ast.GetStartLine(node);
				for (int i = fromLine; i <= toLine; i++)
				{
					if (lineIndentations.ContainsKey(i))
					{
						learnAction(this.CurrentSettings.Indentation.NextLineIndent, lineIndentations[i] > lineIndentations[statementLine]);
					}
				}
			}
		}
		/// <summary>
		/// Each updateIndentation call passes a delta: the target (a reference indentation plus
		/// IndentationSize) minus the line's current indentation. Example: statement at 4, size 4,
		/// line at 12 gives 4 + 4 − 12 = −4, which moves the line to 8.
		/// </summary>
		public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
		{
			if (this.formatter.IsInIndentationArea(node))
			{
				int childCount = ast.GetChildCount(node);
				Node lastChildNode = ast.GetLastChildNode(node);
				int startLine = maintainer.GetStartLine(ast, node);
				int statementIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine);
				// For tag 278 nested directly in another tag-278 node, the whole node is set one
				// step deeper than the parent's first line when NestedUsingsIndent is on.
				if (ast.GetSyntaxTag(node) == 278)
				{
					if (this.CurrentSettings.Indentation.NestedUsingsIndent)
					{
						Node parentNode = ast.GetParentNode(node);
						if (parentNode != Node.None && ast.GetSyntaxTag(parentNode) == 278)
						{
							int endLine = maintainer.GetEndLine(ast, node);
							int parentIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(maintainer.GetStartLine(ast, parentNode));
							updateIndentation(startLine, endLine, parentIndentation + this.IndentationSize - statementIndentation);
						}
					}
					int lastChildTag = ast.GetSyntaxTag(lastChildNode);
					// When the last child has tag 278 or 219, only the base indentation runs and
					// the continuation and body adjustments below are skipped.
					if (lastChildTag == 278 || ast.GetSyntaxTag(lastChildNode) == 219)
					{
						base.Indent(ast, maintainer, node, updateIndentation);
						return;
					}
				}
				// Continued header lines are moved only when ArgumentIndent is off and
				// NextLineIndent is on; with NextLineIndent off they keep their indentation.
				if (!this.CurrentSettings.Indentation.ArgumentIndent && maintainer.GetEndLine(ast, ast.GetChildNode(node, 1)) != maintainer.GetStartLine(ast, ast.GetChildNode(node, 2)))
				{
					Node fromNode = ast.GetChildNode(node, 2);
					Node toNode = ast.GetChildNode(node, 3);
					int fromLine = maintainer.GetStartLine(ast, fromNode);
					int toLine = maintainer.GetStartLine(ast, toNode);
					if (this.CurrentSettings.Indentation.NextLineIndent)
					{
						int fromIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(fromLine);
						updateIndentation(fromLine, toLine, statementIndentation + this.IndentationSize - fromIndentation);
					}
				}
				Node beforeLastChildNode = ast.GetChildNode(node, childCount - 2);
				int lastChildStartLine = maintainer.GetStartLine(ast, lastChildNode);
				int lastChildEndLine = maintainer.GetEndLine(ast, lastChildNode);
				int beforeLastStartLine = maintainer.GetStartLine(ast, beforeLastChildNode);
				// A non-block body on a different line from the child before it is moved one step
				// past the statement. The range starts on the line after that child and ends on
				// the body's last line. Example: "if (x)" at 8 with its body on the next line at 8
				// gives a delta of +4.
				if (!ast.IsBlockNode(lastChildNode) && beforeLastStartLine != lastChildStartLine)
				{
					int lastChildIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(lastChildStartLine);
					updateIndentation(beforeLastStartLine + 1, lastChildEndLine, statementIndentation + this.IndentationSize - lastChildIndentation);
				}
			}
			base.Indent(ast, maintainer, node, updateIndentation);
		}
		/// <summary>
		/// Only child 3 and the last child are used, and a wrap between them is requested only when
		/// the body is a block.
		/// </summary>
		protected internal override void Operate(SyntaxTree ast, Node node, CSCodeFormattingActions codeFormattingActions)
		{
			ast.GetChildNode(node, 0);
			ast.GetChildNode(node, 1);
			ast.GetChildNode(node, 2);
			Node fromNode = ast.GetChildNode(node, 3);
			Node lastChildNode = ast.GetChildNode(node, ast.GetChildCount(node) - 1);
			if (ast.IsBlockNode(lastChildNode))
			{
				codeFormattingActions.Wrap(fromNode, lastChildNode, true);
			}
		}
		/// <summary>
		/// If a line break had to be inserted between child 3 and the body, Indent runs again
		/// through indentations.UpdateIndentation so the moved lines take the statement-relative
		/// indentation.
		/// </summary>
		public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
		{
			Node node2 = ast.GetChildNode(node, 3);
			Node toNode = ast.GetChildNode(node, ast.GetChildCount(node) - 1);
			if (this.EnsureWrapIfExceedMaxLenght(ast, maintainer, node2, toNode, indentations))
			{
				this.Indent(ast, maintainer, node, new Action<int, int, int>(indentations.UpdateIndentation));
			}
			base.Wrap(ast, maintainer, node, indentations, wrapFunction);
		}
		/// <summary>
		/// Delegates to the complex-statement spaces provider using the shared format context of
		/// the owning formatter.
		/// </summary>
		public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
		{
			FormatOperationContext<CSharpCodeStyleSettings> formatOperationContext = this.formatter.FormatOperationContext;
			this.spacingFormatter.Format(node, formatOperationContext);
		}
		/// <summary>
		/// Delegates to the new-lines provider for simple statements inside complex statements.
		/// </summary>
		public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
		{
			FormatOperationContext<CSharpCodeStyleSettings> formatOperationContext = this.formatter.FormatOperationContext;
			this.newLineFormatter.Format(node, formatOperationContext, false);
		}
	}
}
