/*
 * Adjusts blank lines between the top-level children of a compilation unit, then runs the base
 * formatting. This happens only when the whole node lies inside the formatter's code spans. The
 * code walks the children in order and requires at least one empty row between neighbours whose
 * syntax tags differ, unless either neighbour carries VariableStatementTag. It then deletes each
 * empty line that directly follows the last child.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.NewLines;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    internal class CompilationUnitFormatter : JavaScriptCodeSegmentFormatter
    {
        private const int VariableStatementTag = 134;

        public CompilationUnitFormatter(Model model, JavaScriptCodeFormatter formatter) : base(model, formatter)
        {
        }

        public override void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            if (this.formatter.IsWholeNodeInCodeSpans(node))
            {
                var childNodes = maintainer.GetChildNodes(ast, node);
                Node lastChild = Node.None;
                foreach (var childNode in childNodes)
                {
                    // The first child has no predecessor, so it only becomes lastChild for the
                    // next pass.
                    if (lastChild != Node.None)
                    {
                        var lastChildTag = ast.GetSyntaxTag(lastChild);
                        var nodeTag = ast.GetSyntaxTag(childNode);
                        // For example, two adjacent children with equal tags keep their current
                        // separation. So does any pair in which one side has the
                        // VariableStatementTag value.
                        if (lastChildTag != nodeTag &&
                            lastChildTag != VariableStatementTag &&
                            nodeTag != VariableStatementTag)
                        {
                            this.EnsureAtLeastNEmptyRowsBetweenNodes(ast, maintainer, lastChild, childNode, 1);
                        }
                    }

                    lastChild = childNode;
                }

                if (lastChild != Node.None)
                {
                    var lastChildEndLocation = maintainer.GetEndLocation(ast, lastChild);
                    // Each pass joins the empty line below onto the last child's end line and
                    // tells the formatter that one line is gone. The same end line + 1 is then
                    // tested again until it is no longer empty.
                    while (maintainer.IsEmptyLine(lastChildEndLocation.Line + 1, true))
                    {
                        maintainer.ReplaceText(lastChildEndLocation.Line, lastChildEndLocation.Column, lastChildEndLocation.Line + 1, 1, string.Empty);
                        this.formatter.AddLines(lastChildEndLocation.Line, -1);
                    }
                }
            }

            base.Format(ast, maintainer, node);
        }
    }
}
