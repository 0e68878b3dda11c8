/*
 * Indents query expressions that span several lines. LearnIndentaions reads existing code and
 * records, for each continuation line, whether it is indented past the column where the
 * expression's first line begins; this is a vote for the NextLineIndent option. Indent applies
 * that option. When the option is on and the node spans lines, Indent shifts the continuation
 * lines relative to the expression's own start column and then always defers to the base
 * indentation.
 */
using System;
using System.Collections.Generic;
using System.Ext;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Diagnostics;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class LinqExpressionFormatter : CSCodeSegmentFormatter
    {

        public LinqExpressionFormatter(Model model, CSCodeFormatter formatter) : base(model, formatter) { }

        /// <summary>
        /// Learning reads original positions from ast, while Indent below reads current positions
        /// through maintainer.
        /// </summary>
        protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
            var startLine = ast.GetStartLine(node);
            var endLine = ast.GetEndLine(node);
            if (startLine != endLine)
            {
                // The first node on the expression's start line gives the reference column.
                // Continuation lines indented past it count as votes for NextLineIndent.
                var firstExprNode = maintainer.GetFirstNodeOnLine(ast, node);
                var exprStartCol = ast.GetStartColumn(firstExprNode);
                for (int line = startLine + 1; line <= endLine; line++)
                {
                    // Lines with no recorded indentation are skipped and cast no vote.
                    if (lineIndentations.ContainsKey(line))
                    {
                        learnAction(CurrentSettings.Indentation.NextLineIndent, lineIndentations[line] > exprStartCol);
                    }
                }
            }
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            if (formatter.IsInIndentationArea(node))
            {
                var startLine = maintainer.GetStartLine(ast, node);
                var endLine = maintainer.GetEndLine(ast, node);

                if (startLine != endLine && CurrentSettings.Indentation.NextLineIndent)
                {
                    var firstExprNode = maintainer.GetFirstNodeOnLine(ast, node);
                    var currExprStartCol = maintainer.GetStartColumn(ast, node);
                    var firstExprStartCol = maintainer.GetStartColumn(ast, firstExprNode);
                    var indLineStart = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine);
                    var indLineNext = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(startLine + 1);
                    // The shift is the start line's fixed indentation, plus how far this node sits
                    // right of the first node on that line, minus the next line's fixed
                    // indentation. For example, 8 + 20 - 8 - 12 gives 8. Even a shift of 0 is
                    // passed on here.
                    var ind = indLineStart + currExprStartCol - firstExprStartCol - indLineNext;
                    updateIndentation(startLine + 1, endLine, ind);
                }
            }
            // Base indentation runs in every case, after any adjustment made here.
            base.Indent(ast, maintainer, node, updateIndentation);
        }
    }
}
