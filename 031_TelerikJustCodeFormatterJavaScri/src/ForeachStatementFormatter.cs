/*
 * Formats for-in and for-of loops across four aspects. LearnIndentaions turns existing line
 * indentations into NextLineIndent observations. Indent shifts continuation lines of the loop
 * header and a non-block body relative to the loop's first line. Wrap runs the wrapping aspect
 * formatter and re-indents only when it returns true. NewLine and Space delegate to their own
 * aspect formatters. The constructor creates all three aspect formatters once, and each call
 * passes them the owning formatter's current FormatOperationContext.
 */
using System;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Wrapping;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    internal class ForeachStatementFormatter : JavaScriptCodeSegmentFormatter
    {
        private readonly NewLineAspectFormatter<JavaScriptCodeStyleSettings> newLineFormatter;
        private readonly SpacingAspectFormatter<JavaScriptCodeStyleSettings> spacingFormatter;
        private readonly WrappingAspectFormatter<JavaScriptCodeStyleSettings> wrappingFormatter;

        public ForeachStatementFormatter(Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
            this.newLineFormatter = new NewLineAspectFormatter<JavaScriptCodeStyleSettings>(new SimpleStatementInComplexStatementCommonNewLinesProvider(), this.formatter, new JavaScriptNewLinesHelper());
            this.spacingFormatter = new SpacingAspectFormatter<JavaScriptCodeStyleSettings>(new ForeachStatementFormatterSpacesProvider(), new JavaScriptSpacesHelper());
            // Only the wrapping formatter is given a reference back to this instance, through
            // JavaScriptAspectFormatterInteropHelper.
            this.wrappingFormatter = new WrappingAspectFormatter<JavaScriptCodeStyleSettings>(new ForeachStatementFormatterWrappingProvider(), new JavaScriptAspectFormatterInteropHelper(this));
        }

        /// <summary>
        /// Learns only when child 1 ends on a different line than child 2 starts. Each line from
        /// child 2's start through child 3's start that has a recorded indentation yields one
        /// NextLineIndent observation. The observation is true when that line is indented deeper
        /// than the loop's first line. Example: the loop is at 4 and one such line is at 4, which
        /// gives one false observation.
        /// </summary>
        protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, System.Collections.Generic.Dictionary<int, int> lineIndentations)
        {
            if (ast.GetEndLine(ast.GetChildNode(node, 1)) != ast.GetStartLine(ast.GetChildNode(node, 2)))
            {
                var expression = ast.GetChildNode(node, 2);
                var statement = ast.GetChildNode(node, 3);

                var startLine = ast.GetStartLine(expression);
                var endLine = ast.GetStartLine(statement);

                var expressionLine = ast.GetStartLine(node);

                for (int i = startLine; i <= endLine; i++)
                {
                    if (lineIndentations.ContainsKey(i))
                    {
                        learnAction(CurrentSettings.Indentation.NextLineIndent, (lineIndentations[i] > lineIndentations[expressionLine]));
                    }
                }
            }
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            // (for WSP* (( | {DIRECTIVE} | let WSP+) <name>  in|of <exp> )WSP*{statements}WSP*

            var exp = ast.GetChildNode(node, 5); // <exp>
            // Children 5 and 6 follow the layout sketched above: the iterated expression and the
            // body.
            var body = ast.GetChildNode(node, 6); // statements

            var startLine = maintainer.GetStartLine(ast, node);
            // The header is taken to span from the loop's first line to the last line of the
            // iterated expression.
            var endLine = maintainer.GetEndLine(ast, exp);
            int startIndent = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine);
            // When the header covers several lines and NextLineIndent is on, all lines after the
            // first through endLine shift by one delta. That delta puts the second line one level
            // past the loop. Example: the loop is at 4, IndentationSize is 4 and line two is at
            // 12. The delta is 4 + 4 - 12 = -4, so all those lines move left by 4.
            if (startLine != endLine && CurrentSettings.Indentation.NextLineIndent)
            {
                var indentLines = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine + 1);
                updateIndentation(startLine + 1, endLine, startIndent + this.IndentationSize - indentLines);
            }

            var bodyLine = maintainer.GetStartLine(ast, body);
            // A non-block body that starts on a different line than the header's end moves as one
            // piece to one level past the loop's first line. A block body, or one sharing the
            // header's last line, is not shifted here.
            if (!ast.IsBlockNode(body) && endLine != bodyLine)
            {
                var bodyEnd = maintainer.GetEndLine(ast, body);
                var bodyIndent = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(bodyLine);

                updateIndentation(bodyLine, bodyEnd, startIndent + this.IndentationSize - bodyIndent);
            }

            base.Indent(ast, maintainer, node, updateIndentation);
        }

        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            // The wrapping formatter's Indent runs only when Wrap returns true. The base wrapping
            // below runs in either case.
            if (this.wrappingFormatter.Wrap(node, this.formatter.FormatOperationContext))
            {
                this.wrappingFormatter.Indent(node, this.formatter.FormatOperationContext);
            }

            base.Wrap(ast, maintainer, node, indentations, wrapFunction);
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var context = this.formatter.FormatOperationContext;
            this.newLineFormatter.Format(node, context, false);
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            this.spacingFormatter.Format(node, this.formatter.FormatOperationContext);
        }
    }
}
