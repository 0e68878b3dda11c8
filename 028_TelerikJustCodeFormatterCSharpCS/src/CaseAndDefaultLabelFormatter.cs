/*
 * Handles indentation and line breaks for case and default labels in a switch. LearnIndentaions
 * reads existing line indentations to infer the case-indent setting. Indent shifts the lines after
 * the label when that setting is on. NewLine delegates to a new-line aspect formatter built on a
 * case/default label provider. Both indentation paths compare later lines with the indentation of
 * a reference line.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.CodeStyleSettings.General;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    class CaseAndDefaultLabelFormatter : CSCodeSegmentFormatter
    {
        private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> newLineFormatter;

        public CaseAndDefaultLabelFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            this.newLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(new CaseAndDefaultLabelNewLinesProvider(),
                                                                            this.formatter,
                                                                            new CSharpNewLinesHelper());
        }

        protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
            var start = ast.GetStartLine(node);
            var end = ast.GetEndLine(node);

            // The indexer throws if the label's start line has no entry, so callers must supply
            // one; later lines are optional and are checked with ContainsKey.
            var switchStatementIndentation = lineIndentations[start];

            for (var l = start + 1; l <= end; ++l)
            {
                if (lineIndentations.ContainsKey(l))
                {
                    // Each recorded line votes on the case-indent option: with the start line at 8
                    // spaces, a later line at 12 reports true and a line at 8 reports false.
                    learnAction(this.CurrentSettings.Indentation.CaseIndent, lineIndentations[l] > switchStatementIndentation);
                }
            }
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentaionAtLine)
        {
            // Acts only when case indentation is enabled and the node lies in the area being
            // indented; the base Indent still runs in every case.
            if (this.CurrentSettings.Indentation.CaseIndent && this.formatter.IsInIndentationArea(node))
            {
                var start = maintainer.GetStartLine(ast, node);
                var end = maintainer.GetEndLine(ast, node);

                var parent = ast.GetParentNode(node);
                if (parent != Node.None)
                {
                    var switchStatementIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(maintainer.GetStartLine(ast, parent));
                    var currentIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(start);

                    // Shift that places the label one step inside its parent, applied only to
                    // lines after the label line: with the parent at 8, a step of 4 and the label
                    // at 8, by is 8 + 4 - 8 = 4, so lines start+1 through end move right by 4.
                    var by = switchStatementIndentation + this.IndentationSize - currentIndentation;

                    updateIndentaionAtLine(start + 1, end, by);
                }
            }

            base.Indent(ast, maintainer, node, updateIndentaionAtLine);
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            newLineFormatter.Format(node, this.formatter.FormatOperationContext, false);
        }
    }
}
