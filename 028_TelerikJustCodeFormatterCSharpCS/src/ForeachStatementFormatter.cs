/*
 * Formats a statement node exported as "ForEachStatement" through learned indentation,
 * indentation, wrapping, spacing and new-line passes. Indent and Operate address children by fixed
 * positions, 8 for the expression and 9 for the body, while Wrap uses the named indexes in
 * Names.ExpressionIndexes. Spacing and new lines go to two aspect formatters created in the
 * constructor. Wrapping has no aspect formatter; it relies on two length checks and the base wrap,
 * rerunning Indent after each check that reports true.
 */
using System;
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Settings;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Data.Core.SyntaxTags;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters {
    [Export("ForEachStatement", typeof(CSCodeSegmentFormatter))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    class ForeachStatementFormatter : CSCodeSegmentFormatter {
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;
        private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> newLineFormatter;

        public ForeachStatementFormatter(Model model, CSCodeFormatter formatter) : base(model, formatter) {
            spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new ForeachStatementSpacesProvider(), new CSharpSpacesHelper());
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
                var exprNode = ast.GetChildNode(node, 8);
                var statementNode = ast.GetChildNode(node, 9);
                // startLine is a line number here, and currentIndentation is that line's
                // indentation, which serves as the base for both shifts below.
                var startLine = maintainer.GetStartLine(ast, node);
                var exprEndLine = maintainer.GetEndLine(ast, exprNode);
                var currentIndentation = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine);
                // When the statement runs past its first line up to the end of child 8 and
                // NextLineIndent is on, the lines after the first through that end line are
                // shifted so the end line sits one step deeper than the statement; for example,
                // base 0, step 4 and end-line indentation 0 give +4.
                if (startLine != exprEndLine && CurrentSettings.Indentation.NextLineIndent) {
                    var endLine = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(exprEndLine);
                    updateIndentation(startLine + 1, exprEndLine, currentIndentation + IndentationSize - endLine);
                }

                var statementStartLine = maintainer.GetStartLine(ast, statementNode);
                // A non-block body on a later line than child 8's end is indented one step deeper
                // than the statement over all its lines. This check runs whether or not the header
                // shift above did.
                if (!ast.IsBlockNode(statementNode) && exprEndLine != statementStartLine) {
                    var statementStartLineIndent = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(statementStartLine);
                    var statementEndLine = maintainer.GetEndLine(ast, statementNode);
                    updateIndentation(statementStartLine, statementEndLine, currentIndentation + IndentationSize - statementStartLineIndent);
                }
            }
            base.Indent(ast, maintainer, node, updateIndentation);
        }

        /// <summary>
        /// Forces a break between child 8 and the body only when the body is a block; a non-block
        /// body is left unchanged here.
        /// </summary>
        protected internal override void Operate(SyntaxTree ast, Node node, CSCodeFormattingActions codeFormattingActions) {
            var exprNode = ast.GetChildNode(node, 8);
            var statementNode = ast.GetChildNode(node, 9);
            if (ast.IsBlockNode(statementNode)) {
                codeFormattingActions.Wrap(exprNode, statementNode, true);
            }
        }

        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction) {
            var typeNode = ast.GetChildNode(node, Names.ExpressionIndexes.TYPE);
            var parameterNode = ast.GetChildNode(node, Names.ExpressionIndexes.SELECTOR_EXPRESSION);
            var exprNode = ast.GetChildNode(node, Names.ExpressionIndexes.EXPRESSION);
            var statementNode = ast.GetChildNode(node, Names.ExpressionIndexes.STATEMENT);
            // Two length checks run before the base wrap, each rerunning Indent when it returns
            // true: first between the type and selector children, then between the expression and
            // the body.
            if (EnsureWrapIfExceedMaxLenght(ast, maintainer, typeNode, parameterNode, indentations)) {
                Indent(ast, maintainer, node, indentations.UpdateIndentation);
            }
            if (EnsureWrapIfExceedMaxLenght(ast, maintainer, exprNode, statementNode, indentations)) {
                Indent(ast, maintainer, node, indentations.UpdateIndentation);
            }
            base.Wrap(ast, maintainer, node, indentations, wrapFunction);
        }

        /// <summary>
        /// Spacing is handed to the provider-driven formatter for the whole node, with no
        /// redirection to a child.
        /// </summary>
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
