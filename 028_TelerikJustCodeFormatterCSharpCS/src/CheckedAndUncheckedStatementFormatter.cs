/*
 * Indents and breaks lines for checked and unchecked statements. Indent treats the last child as
 * the governed statement and the child before it as the keyword. It pushes a non-block statement
 * on its own line one indentation step past the keyword's line. NewLine hands the node to a
 * new-line aspect formatter built on the checked/unchecked provider.
 */
using System;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    class CheckedAndUncheckedStatementFormatter : CSCodeSegmentFormatter
    {
        private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> newLineFormatter;

        public CheckedAndUncheckedStatementFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            this.newLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(new CheckedUncheckedNewLinesProvider(),
                                                                                     this.formatter,
                                                                                     new CSharpNewLinesHelper());
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentationAtLine)
        {
            if (formatter.IsInIndentationArea(node))
            {
                var childCount = ast.GetChildCount(node);
                var statement = ast.GetChildNode(node, childCount - 1);
                var keyword = ast.GetChildNode(node, childCount - 2);

                var childStart = maintainer.GetStartLine(ast, statement);
                var childEnd = maintainer.GetEndLine(ast, statement);

                // Blocks are left alone, as is a statement that starts on the keyword's last line;
                // only a statement on separate lines is shifted.
                if (!ast.IsBlockNode(statement) && maintainer.GetEndLine(ast, keyword) != childStart)
                {
                    var startLine = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(maintainer.GetStartLine(ast, keyword));
                    var currentIndentation = this.formatter.FormatOperationContext.IndentationsMaintainer.GetIndentationForLineFixed(childStart);
                    // With the keyword line at 4, a step of 4 and the statement starting at 4, by
                    // is 4 + 4 - 4 = 4, which moves the statement's lines from start to end to 8.
                    var by = startLine + this.IndentationSize - currentIndentation;

                    updateIndentationAtLine(childStart, childEnd, by);
                }
            }

            // The base Indent runs whether or not the statement was shifted.
            base.Indent(ast, maintainer, node, updateIndentationAtLine);
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var context = formatter.FormatOperationContext;
            newLineFormatter.Format(node, context, false);
        }
    }
}
