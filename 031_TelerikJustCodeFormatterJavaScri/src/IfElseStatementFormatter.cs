/*
 * Formats JavaScript `if`/`else` statements. New lines and spacing go to aspect formatters built
 * with `if`/`else` providers, while `LearnIndentaions` and `Indent` handle indentation directly by
 * child index. `Indent` adds one `IndentationSize` step, relative to the `if` line, in three
 * places: the header's continuation lines, a consequent without braces on its own line, and an
 * else branch without braces on its own line. No wrapping aspect is configured here. Unlike the
 * `for` formatter, `ArgumentIndent` only suppresses the header step and never aligns to a measured
 * length.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    internal class IfElseStatementFormatter : Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatter
    {
        private readonly NewLineAspectFormatter<CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings>
            newLineFormatter;

        private readonly SpacingAspectFormatter<CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings>
            spacingFormatter;

        public IfElseStatementFormatter(CommonLanguageModel.Core.Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
            newLineFormatter =
                new NewLineAspectFormatter
                    <CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings>(new IfElseNewLinesProvider(), formatter,
                    new JavaScriptNewLinesHelper());
            spacingFormatter =
                new SpacingAspectFormatter
                    <CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings>(
                    new IfElseStatementFormatterSpacesProvider(), new JavaScriptSpacesHelper());
        }

        /// <summary>
        /// Uses the same vote as the `for` formatter. When child 1 ends on a different line from
        /// where child 2 starts, each recorded line from child 2's start through child 3's start
        /// votes on `NextLineIndent`. A line votes true if it is deeper than the `if` line.
        /// </summary>
        protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer,
            Node node,
            Action<CodeStyleSettings.General.LearnableBoolCodeStyleOption, bool> learnAction,
            Dictionary<int, int> lineIndentations)
        {
            if (ast.GetEndLine(ast.GetChildNode(node, 1)) != ast.GetStartLine(ast.GetChildNode(node, 2)))
            {
                var incrementalStatement = ast.GetChildNode(node, 2);
                var condinionalStatement = ast.GetChildNode(node, 3);

                var startIncremental = ast.GetStartLine(incrementalStatement);
                var endCondition = ast.GetStartLine(condinionalStatement);

                var startIfLine = ast.GetStartLine(node);

                for (var i = startIncremental; i <= endCondition; i++)
                {
                    if (lineIndentations.ContainsKey(i))
                    {
                        learnAction(CurrentSettings.Indentation.NextLineIndent,
                            lineIndentations[i] > lineIndentations[startIfLine]);
                    }
                }
            }
        }

        /// <summary>
        /// Every amount below is the `if` line's fixed indentation plus `IndentationSize`, minus
        /// the current indentation of the range's first line. For example, with the `if` line at 8,
        /// a step of 4 and a consequent at 8, the amount is 8 + 4 - 8 = 4.
        /// </summary>
        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node,
            Action<int, int, int> updateIndentation)
        {
            var lineForIfStatement = maintainer.GetStartLine(ast, node);

            var formatIndentationForLineFixed =
                formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(lineForIfStatement);
            var ifStatementIndentationElements = 0;
            // The header step is skipped only when `ArgumentIndent` is on and child 2 starts on
            // the line where child 1 ends. In every other case the step still requires
            // `NextLineIndent`.
            if (!CurrentSettings.Indentation.ArgumentIndent.Value ||
                maintainer.GetEndLine(ast, ast.GetChildNode(node, 1)) !=
                maintainer.GetStartLine(ast, ast.GetChildNode(node, 2)))
            {
                var statementNode = ast.GetChildNode(node, 2);
                var conditionalNode = ast.GetChildNode(node, 3);
                var startStatement = maintainer.GetStartLine(ast, statementNode);
                var endParanthesisLine = maintainer.GetStartLine(ast, conditionalNode);
                if (CurrentSettings.Indentation.NextLineIndent.Value)
                {
                    ifStatementIndentationElements =
                        formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(
                            startStatement);
                    updateIndentation(startStatement, endParanthesisLine,
                        formatIndentationForLineFixed + IndentationSize - ifStatementIndentationElements);
                }
            }

            var consequentNode = ast.GetChildNode(node, 4);
            var startIndexConsequent = maintainer.GetStartLine(ast, consequentNode);
            var endIndexConsequent = maintainer.GetEndLine(ast, consequentNode);
            // A consequent (child 4) that is not a block is indented when it starts on a line
            // other than the `if` line. A consequent written on the same line as the `if` is left
            // alone, and so is a block.
            if (!ast.IsBlockNode(consequentNode) && startIndexConsequent != lineForIfStatement)
            {
                ifStatementIndentationElements =
                    formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(
                        startIndexConsequent);
                updateIndentation(startIndexConsequent, endIndexConsequent,
                    formatIndentationForLineFixed + IndentationSize - ifStatementIndentationElements);
            }

            var alternativeNode = ast.GetChildNode(node, 5);
            var startIndexElse = maintainer.GetStartLine(ast, alternativeNode);
            var elseNode = ast.GetChildNode(node, 6);
            var startElseNodeLine = maintainer.GetStartLine(ast, elseNode);
            var endElseNodeLine = maintainer.GetEndLine(ast, elseNode);

            // The else branch (child 6) is indented only when all of these hold: it is not a
            // block, not a nested `if` statement, not an expression statement, and it starts on a
            // different line from child 5. Because of this, a nested `if` in an else-if chain gets
            // no extra step here.
            if (!ast.IsBlockNode(elseNode) &&
                ast.GetSyntaxTag(elseNode) != SyntaxNodeTags.IfStatement &&
                ast.GetSyntaxTag(elseNode) != SyntaxNodeTags.ExpressionStatement &&
                startElseNodeLine != startIndexElse)
            {
                ifStatementIndentationElements =
                    formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(
                        startElseNodeLine);
                updateIndentation(startElseNodeLine, endElseNodeLine,
                    formatIndentationForLineFixed + IndentationSize - ifStatementIndentationElements);
            }

            base.Indent(ast, maintainer, node, updateIndentation);
        }


        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var formatOperationContext = formatter.FormatOperationContext;
            // Uses the shared context and the `IfElseNewLinesProvider` chosen in the constructor,
            // not the `ast` and `maintainer` arguments.
            newLineFormatter.Format(node, formatOperationContext, false);
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            spacingFormatter.Format(node, formatter.FormatOperationContext);
        }
    }
}
