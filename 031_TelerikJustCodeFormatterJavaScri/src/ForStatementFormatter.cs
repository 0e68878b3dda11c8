/*
 * Formats JavaScript `for` statements by combining three aspect formatters (new lines, spacing,
 * wrapping) with its own indentation logic. The constructor wires each aspect formatter to a
 * provider; `NewLine`, `Space` and `Wrap` then hand the node and the shared
 * `FormatOperationContext` to them. `LearnIndentaions` reads the existing indentation to infer the
 * `NextLineIndent` option. `Indent` computes indentation amounts for the header's continuation
 * lines and for a nested statement written without braces, then lets the base class continue.
 * Child nodes are picked by fixed index, so every method depends on the order in which the syntax
 * tree stores a `for` statement's parts.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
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
    internal class ForStatementFormatter : Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatter
    {
        private readonly NewLineAspectFormatter<CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings>
            newLineFormatter;

        private readonly SpacingAspectFormatter<CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings>
            spacingFormatter;

        /// <summary>
        /// Built with an interop helper that receives this formatter instance, so the wrapping
        /// provider works through this segment formatter.
        /// </summary>
        private readonly WrappingAspectFormatter<CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings>
            wrappingFormatter;

        /// <summary>
        /// The three aspect formatters are created once here and reused by every later call on this
        /// instance.
        /// </summary>
        public ForStatementFormatter(CommonLanguageModel.Core.Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
            newLineFormatter =
                new NewLineAspectFormatter
                    <CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings>(
                    new SimpleStatementInComplexStatementCommonNewLinesProvider(), formatter,
                    new JavaScriptNewLinesHelper());
            spacingFormatter =
                new SpacingAspectFormatter
                    <CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings>(new ForStatementFormatterSpacesProvider(),
                    new JavaScriptSpacesHelper());
            wrappingFormatter =
                new WrappingAspectFormatter
                    <CodeStyleSettings.JavaScript.JavaScriptCodeStyleSettings>(
                    new ForStatementFormatterWrappingProvider(), new JavaScriptAspectFormatterInteropHelper(this));
        }

        /// <summary>
        /// Runs only when child 1 ends on a different line from where child 2 starts. Each line
        /// from child 2's start line through child 3's start line votes on `NextLineIndent` if it
        /// has a recorded indentation. A line votes true when it is indented deeper than the `for`
        /// line and false otherwise. Lines missing from `lineIndentations` are skipped and cast no
        /// vote.
        /// </summary>
        protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer,
            Node node,
            Action<CodeStyleSettings.General.LearnableBoolCodeStyleOption, bool> learnAction,
            Dictionary<int, int> lineIndentations)
        {
            if (ast.GetEndLine(ast.GetChildNode(node, 1)) !=
                ast.GetStartLine(ast.GetChildNode(node, 2)))
            {
                var incrementalStatement = ast.GetChildNode(node, 2);
                var condinionalStatement = ast.GetChildNode(node, 3);

                var startIncremental = ast.GetStartLine(incrementalStatement);
                var endCondition = ast.GetStartLine(condinionalStatement);

                var startForLine = ast.GetStartLine(node);

                for (var i = startIncremental; i <= endCondition; i++)
                {
                    if (lineIndentations.ContainsKey(i))
                    {
                        learnAction(CurrentSettings.Indentation.NextLineIndent,
                            lineIndentations[i] > lineIndentations[startForLine]);
                    }
                }
            }
        }

        /// <summary>
        /// Each amount passed to `updateIndentation` is the wanted indentation minus the current
        /// fixed indentation of the range's first line. For example, with the `for` line at 4,
        /// `IndentationSize` 4 and a continuation line at 2, the amount is 4 + 4 - 2 = 6. That is
        /// the gap from 2 to the wanted 8. Every line in a range gets the same amount.
        /// </summary>
        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node,
            Action<int, int, int> updateIndentation)
        {
            var variableNode = ast.GetChildNode(node, 1);
            var conditionalNode = ast.GetChildNode(node, 2);
            var bodyNode = ast.GetChildNode(node, 5);
            var statementNode = ast.GetChildNode(node, 6);

            // The `for` line's indentation, as fixed so far by the indentations maintainer, is the
            // base for every amount computed below.
            var lineForStatement = maintainer.GetStartLine(ast, node);

            var formatIndentationForLineFixed =
                formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(lineForStatement);

            var forStatementIndentationElements = 0;
            // This branch applies when `ArgumentIndent` is on and child 2 starts on the line where
            // child 1 ends. Continuation lines are then aligned by a length measured from the
            // header instead of one `IndentationSize` step. Nothing is changed unless
            // `NextLineIndent` is also on, and the `else if` branch below is not tried.
            if (CurrentSettings.Indentation.ArgumentIndent.Value &&
                maintainer.GetEndLine(ast, variableNode) == maintainer.GetStartLine(ast, conditionalNode))
            {
                if (CurrentSettings.Indentation.NextLineIndent.Value)
                {
                    var endBodyLine = maintainer.GetEndLine(ast, bodyNode);
                    var nextLine = lineForStatement + 1;
                    // The length that `ParametersListFormatter` computes for child 1 takes the
                    // place of `IndentationSize`. Every line from the one after the `for` line
                    // through the end of child 5 is shifted by one amount, taken from the next
                    // line's current indentation.
                    var lengthToParanthesis =
                        ParametersListFormatter.CalculateLengthBetweenFirstNodeOnLineAndOpenParanthesis(ast,
                            maintainer, variableNode);
                    forStatementIndentationElements =
                        formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(nextLine);
                    updateIndentation(nextLine, endBodyLine,
                        formatIndentationForLineFixed + lengthToParanthesis - forStatementIndentationElements);
                }
            }
            else if (CurrentSettings.Indentation.NextLineIndent.Value)
            {
                // Otherwise, when `NextLineIndent` is on, the lines from child 2's start through
                // child 5's start get one `IndentationSize` step beyond the `for` line.
                var startStatement = maintainer.GetStartLine(ast, conditionalNode);
                var endParanthesisLine = maintainer.GetStartLine(ast, bodyNode);

                forStatementIndentationElements =
                    formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startStatement);
                updateIndentation(startStatement, endParanthesisLine,
                    formatIndentationForLineFixed + IndentationSize - forStatementIndentationElements);
            }

            // Child 6 is indented one step beyond the `for` line, through its own last line, only
            // when it is not a block node and starts on a different line from where child 5 ends.
            // A block node is not shifted here.
            var startIndexStatement = maintainer.GetStartLine(ast, statementNode);
            var endIndexStatement = maintainer.GetEndLine(ast, bodyNode);
            if (!ast.IsBlockNode(statementNode) && endIndexStatement != startIndexStatement)
            {
                var endIfNode = maintainer.GetEndLine(ast, statementNode);
                forStatementIndentationElements =
                    formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(
                        startIndexStatement);
                updateIndentation(startIndexStatement, endIfNode,
                    formatIndentationForLineFixed + IndentationSize - forStatementIndentationElements);
            }

            base.Indent(ast, maintainer, node, updateIndentation);
        }

        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node,
            IndentationMaintainer indentations,
            Action<Node, IndentationMaintainer> wrapFunction)
        {
            // `Indent` is called only when `Wrap` reports true, so a header that was not wrapped
            // keeps its indentation. `base.Wrap` runs in either case.
            if (wrappingFormatter.Wrap(node, formatter.FormatOperationContext))
            {
                wrappingFormatter.Indent(node, formatter.FormatOperationContext);
            }

            base.Wrap(ast, maintainer, node, indentations, wrapFunction);
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var formatOperationContext = formatter.FormatOperationContext;
            // Everything comes from the shared `FormatOperationContext` instead of the `ast` and
            // `maintainer` arguments. The provider was chosen in the constructor.
            newLineFormatter.Format(node, formatOperationContext, false);
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            // Spacing is decided entirely by the `ForStatementFormatterSpacesProvider` set up in
            // the constructor.
            spacingFormatter.Format(node, formatter.FormatOperationContext);
        }
    }
}
