/*
 * Indents labeled statements according to the LabelLeftIndent option: LearnIndentaions infers the
 * option from existing code and Indent applies it.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.CommonLanguageModel.Core;
using Model = Telerik.JustCode.CommonLanguageModel.Core.Model;
using Node = Telerik.JustCode.CommonLanguageModel.Core.Node;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class LabeledStatementFormatter : CSCodeSegmentFormatter
    {
        public LabeledStatementFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
        }

        /// <summary>
        /// Each recorded line after the label line, through the statement's end, votes true for
        /// LabelLeftIndent when it is indented deeper than the label line. For example, a label at
        /// 0 with its statement at 4 votes true.
        /// </summary>
        protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
            int startLine = maintainer.GetStartLine(ast, node);
            int endLine = maintainer.GetEndLine(ast, node);
            for (int i = startLine + 1; i <= endLine; ++i)
            {
                if (lineIndentations.ContainsKey(i))
                {
                    learnAction(this.CurrentSettings.Indentation.LabelLeftIndent, lineIndentations[i] > lineIndentations[startLine]);
                }
            }
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentationAtLine)
        {
            if (this.formatter.IsInIndentationArea(node))
            {
                int startLine = maintainer.GetStartLine(ast, node);
                int endLine = maintainer.GetEndLine(ast, node);
                if (this.CurrentSettings.Indentation.LabelLeftIndent)
                {
                    // The same delta of -10000 goes to every line from the label through the
                    // statement's end, so the body moves along with the label.
                    updateIndentationAtLine(startLine, endLine, -10000);
                }
            }

            base.Indent(ast, maintainer, node, updateIndentationAtLine);
        }
    }
}
