/*
 * Formats a statement node exported as "ForStatement" through several passes: learning indentation
 * from existing code, indenting, wrapping or unwrapping, spacing and new lines. Children are
 * addressed by fixed positions (1 the header, 2 and 3 the first two expressions, 5 the iterators,
 * 6 the body), so every method assumes that child layout. Spacing, wrapping and new-line work goes
 * to three aspect formatters made in the constructor, each given the owning formatter's
 * FormatOperationContext at call time. Wrap reruns Indent when a length check reports true, so
 * indentation follows the new line breaks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters {
    [Export("ForStatement", typeof(CSCodeSegmentFormatter))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal class ForStatementFormatter : CSCodeSegmentFormatter {
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;
        private readonly WrappingAspectFormatter<CSharpCodeStyleSettings> wrappingFormatter;
        private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> newLineFormatter;

        public ForStatementFormatter(Model model, CSCodeFormatter formatter) : base(model, formatter) {
            spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new ForStatementSpacesProvider(), new CSharpSpacesHelper());
            // Only the wrapping formatter receives this instance, through an interop helper; the
            // other two get plain C# helpers.
            wrappingFormatter = new WrappingAspectFormatter<CSharpCodeStyleSettings>(new ForHeaderStatementWrappingProvider(), new AspectFormatterInteropHelper(this));
            newLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(new SimpleStatementInComplexStatementCommonNewLinesProvider(), this.formatter,
                new CSharpNewLinesHelper());
        }

        protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction,
            Dictionary<int, int> lineIndentations) {
            if (ast.GetEndLine(ast.GetChildNode(node, 1)) != ast.GetStartLine(ast.GetChildNode(node, 2))) {
                var indentedNode = ast.GetChildNode(node, 2);
                var nextNode = ast.GetChildNode(node, 3);
                var startIndentedLine = ast.GetStartLine(indentedNode);
                var endIndentedLine = ast.GetStartLine(nextNode);
                var initialIndentation = ast.GetStartLine(node);
                for (int index = startIndentedLine; index <= endIndentedLine; index++) {
                    if (lineIndentations.ContainsKey(index)) {
                        learnAction(CurrentSettings.Indentation.NextLineIndent, lineIndentations[index] > lineIndentations[initialIndentation]);
                    }
                }
            }
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation) {
            if (formatter.IsInIndentationArea(node)) {
                var headerNode = ast.GetChildNode(node, 1);
                var exprNode = ast.GetChildNode(node, 2);
                var condExprNode = ast.GetChildNode(node, 3);
                var iterationsExprNode = ast.GetChildNode(node, 5);
                var statementNode = ast.GetChildNode(node, 6);
                // startLine holds the indentation of the statement's first line, not a line
                // number; each shift below is computed as a target relative to it minus a line's
                // current indentation.
                var startLine = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(maintainer.GetStartLine(ast, node));
                if (CurrentSettings.Indentation.NextLineIndent) {
                    var start = maintainer.GetStartLine(ast, exprNode);
                    // With argument indentation on and the first expression starting on the
                    // header's last line, the lines after the statement's first line through the
                    // end of child 3 are shifted by the base indentation plus the offset that
                    // CalculateLengthBetweenFirstNodeOnLineAndOpenParanthesis reports, minus the
                    // end line's current indentation. For example, base 4, offset 5 and current 6
                    // give a shift of 3.
                    if (CurrentSettings.Indentation.ArgumentIndent && maintainer.GetEndLine(ast, headerNode) == start) {
                        var end = maintainer.GetEndLine(ast, condExprNode);
                        var startIndent = maintainer.GetStartLine(ast, node) + 1;
                        var lengthDifference = ParametersListFormatter.CalculateLengthBetweenFirstNodeOnLineAndOpenParanthesis(ast, maintainer, headerNode, end);
                        var currentIdentation = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(end);
                        updateIndentation(startIndent, end, startLine + lengthDifference - currentIdentation);
                    } else {
                        var startArgsIndent = start;
                        var endArgsIndent = maintainer.GetStartLine(ast, condExprNode);
                        // Otherwise the lines run only when child 2 starts above child 3, from
                        // child 2's start through child 3's start, and are shifted so child 3's
                        // first line sits one IndentationSize past the base; for example, base 4,
                        // size 4 and current 12 give -4.
                        if (startArgsIndent < endArgsIndent) {
                            var exprIndent = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(endArgsIndent);
                            updateIndentation(startArgsIndent, endArgsIndent, startLine + IndentationSize - exprIndent);
                        }
                    }
                }

                var statementStart = maintainer.GetStartLine(ast, statementNode);
                var end2 = maintainer.GetEndLine(ast, iterationsExprNode);
                // A non-block body that starts on a later line than the iterators end is indented
                // one step past the statement across all its lines; block bodies are skipped here.
                if (!ast.IsBlockNode(statementNode) && end2 != statementStart) {
                    var statementEnd = maintainer.GetEndLine(ast, statementNode);
                    var statementStartIndent = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(statementStart);
                    updateIndentation(statementStart, statementEnd, startLine + IndentationSize - statementStartIndent);
                }
            }
            // The base indentation runs after these adjustments, and also when the node is outside
            // the indentation area.
            base.Indent(ast, maintainer, node, updateIndentation);
        }

        /// <summary>
        /// Forces a line break between the last two children when the last one is a block;
        /// otherwise the layout is left unchanged here.
        /// </summary>
        protected internal override void Operate(SyntaxTree ast, Node node, CSCodeFormattingActions codeFormattingActions) {
            if (ast.IsBlockNode(ast.GetChildNode(node, ast.GetChildCount(node) - 1))) {
                codeFormattingActions.Wrap(ast.GetChildNode(node, ast.GetChildCount(node) - 2), ast.GetChildNode(node, ast.GetChildCount(node) - 1), true);
            }
        }

        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction) {
            var formatContext = formatter.FormatOperationContext;
            // The aspect formatter pre-wraps and indents before the base wrap, then wraps and
            // indents again afterward, so its second pass sees any breaks added in between.
            wrappingFormatter.PreWrap(node, formatContext);
            wrappingFormatter.Indent(node, formatContext);
            base.Wrap(ast, maintainer, node, indentations, wrapFunction);
            var cond2Node = ast.GetChildNode(node, Names.ExpressionIndexes.CONDITIONAL_EXPRESSION);
            var iterationsNode = ast.GetChildNode(node, Names.ExpressionIndexes.ITERATORS);
            // The length check covers the CONDITIONAL_EXPRESSION and ITERATORS children; when it
            // returns true, Indent reruns so the new lines receive the shifts computed there.
            if (EnsureWrapIfExceedMaxLenght(ast, maintainer, cond2Node, iterationsNode, indentations)) {
                Indent(ast, maintainer, node, indentations.UpdateIndentation);
            }
            wrappingFormatter.Wrap(node, formatContext);
            wrappingFormatter.Indent(node, formatContext);
        }

        public override void UnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction) {
            // The order is the reverse of Wrap: the base unwrap runs first, then the aspect
            // formatter with the indentation maintainer.
            base.UnWrap(ast, maintainer, node, indentations, wrapFunction);
            var formatContext = formatter.FormatOperationContext;
            wrappingFormatter.UnWrap(node, formatContext,indentations);
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer) {
            var formatContext = formatter.FormatOperationContext;
            spacingFormatter.Format(node, formatContext);
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer) {
            var formatContext = formatter.FormatOperationContext;
            newLineFormatter.Format(node, formatContext, false);
        }
    }
}
