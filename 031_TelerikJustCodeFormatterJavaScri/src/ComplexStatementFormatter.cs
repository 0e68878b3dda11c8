/*
 * Formats a statement node whose children 2 and 3 are read as an expression and a statement.
 * LearnIndentaions gathers observations for NextLineIndent from the existing layout. Indent shifts
 * the expression lines and a non-block last child by line deltas before the base indentation runs.
 * NewLine and Space pass the node to aspect formatters built in the constructor, and both use the
 * formatter's current context.
 */
using System;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    internal class ComplexStatementFormatter : JavaScriptCodeSegmentFormatter
    {
        private readonly NewLineAspectFormatter<JavaScriptCodeStyleSettings> newLineFormatter;
        private readonly SpacingAspectFormatter<JavaScriptCodeStyleSettings> spacingFormatter;

        public ComplexStatementFormatter(Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
            this.newLineFormatter = new NewLineAspectFormatter<JavaScriptCodeStyleSettings>(new SimpleStatementInComplexStatementCommonNewLinesProvider(), this.formatter, new JavaScriptNewLinesHelper());
            this.spacingFormatter = new SpacingAspectFormatter<JavaScriptCodeStyleSettings>(new ComplexStatementFormatterSpacesProvider(), new JavaScriptSpacesHelper());
        }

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
            var nodeLine = maintainer.GetStartLine(ast, node);
            var nodeIndend = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(nodeLine);

            // With ArgumentIndent off, the expression is always considered. With it on, the
            // expression is considered only when child 1 and child 2 sit on different lines.
            if (!CurrentSettings.Indentation.ArgumentIndent || maintainer.GetEndLine(ast, ast.GetChildNode(node, 1)) !=
                maintainer.GetStartLine(ast, ast.GetChildNode(node, 2)))
            {
                var expression = ast.GetChildNode(node, 2);
                var statement = ast.GetChildNode(node, 3);
                var expressionLine = maintainer.GetStartLine(ast, expression);
                var expressionEndLine = maintainer.GetStartLine(ast, statement);

                // The shift also needs NextLineIndent and an expression that starts on a later
                // line than the node itself.
                if (CurrentSettings.Indentation.NextLineIndent && expressionLine != nodeLine)
                {
                    var expressionIndent = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(expressionLine);
                    // updateIndentation takes a delta, not a target. Example: the node is at 4,
                    // IndentationSize is 4 and the expression line is at 2. Then every line from
                    // the expression's start through the statement's start line moves by 4 + 4 - 2
                    // = 6, which lands the first line at 8.
                    updateIndentation(expressionLine, expressionEndLine, nodeIndend + this.IndentationSize - expressionIndent);
                }
            }

            // The last two children are used, so the node needs at least two.
            int childCount = ast.GetChildCount(node);
            var lastNode = ast.GetChildNode(node, childCount - 1);
            var secondToLastNode = ast.GetChildNode(node, childCount - 2);

            int start = maintainer.GetStartLine(ast, lastNode);
            int end = maintainer.GetEndLine(ast, lastNode);
            int secondToLastLine = maintainer.GetStartLine(ast, secondToLastNode);
            // A non-block last child that starts on a different line than the child before it is
            // moved across all its lines to one level past the node's first line. A block last
            // child is not shifted here.
            if (!ast.IsBlockNode(lastNode) && secondToLastLine != start)
            {
                var startIndent = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(start);
                updateIndentation(start, end, nodeIndend + this.IndentationSize - startIndent);
            }

            base.Indent(ast, maintainer, node, updateIndentation);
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
