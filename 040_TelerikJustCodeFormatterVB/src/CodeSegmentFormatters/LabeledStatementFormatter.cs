/*
 * Moves VB labeled statements to the left margin when LabelLeftIndent is set, by shifting every
 * line of the node by the negated indentation of its first line, and then runs the base pass.
 */
using System;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters
{
    internal class LabeledStatementFormatter : VBCodeSegmentFormatter
    {
        public LabeledStatementFormatter(CommonLanguageModel.Core.Model model, VBCodeFormatter formatter)
            : base(model, formatter)
        {
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            int nodeStartLine = maintainer.GetStartLine(ast, node);
            int nodeEndLine = maintainer.GetEndLine(ast, node);

            if (CurrentSettings.Indentation.LabelLeftIndent)
            {
                int oldP1Length = formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(nodeStartLine);

                // Example: a label on a line indented 8 gets a delta of -8, so its first line
                // lands at 0 and later lines keep their relative offset.
                updateIndentation.Invoke(nodeStartLine, nodeEndLine, -oldP1Length);
            }

            base.Indent(ast, maintainer, node, updateIndentation);
        }
    }
}
