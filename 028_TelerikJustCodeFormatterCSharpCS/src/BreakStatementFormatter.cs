/*
 * Adds line breaks after a break statement through a new-line aspect formatter built on a
 * break-statement provider. NewLine formats only when the statement has a following sibling that
 * is not synthetic and is not a switch label.
 */
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    class BreakStatementFormatter : CSCodeSegmentFormatter
    {
        private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> newLinesFormatter;

        public BreakStatementFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            this.newLinesFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(new BreakStatementNewLinesProvider(),
                                                                                     this.formatter,
                                                                                     new CSharpNewLinesHelper());
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            Node nextNode = ast.GetRightSisterNode(node);
            // Skipped when the break is the last node in its parent, when the next sibling is
            // synthetic, or when a switch label follows, so a case section ending in break gets no
            // new line added before the next label.
            if (nextNode != Node.None && !ast.IsSyntheticNode(nextNode) && ast.GetSyntaxTag(nextNode) != SyntaxTag.SwitchLabel)
            {
                newLinesFormatter.Format(node, this.formatter.FormatOperationContext, false);
            }
        }
    }
}
