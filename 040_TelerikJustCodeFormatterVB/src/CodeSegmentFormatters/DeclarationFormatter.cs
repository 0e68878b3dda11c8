/*
 * Applies declaration line-break rules through a NewLineAspectFormatter built with the declaration
 * provider. NewLine acts only on a node that has a left sister, and only when ExistsRegionLine
 * returns false; a null or true result leaves the node untouched. The field is protected, so
 * derived formatters can reuse the same aspect formatter.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.VB.CodeSegmentFormatters.AspectProviders.NewLines;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters
{
    internal class DeclarationFormatter : VBCodeSegmentFormatter
    {
        protected readonly NewLineAspectFormatter<CodeStyleSettings.VB.VBCodeStyleSettings> newLinesFormatter;

        public DeclarationFormatter(CommonLanguageModel.Core.Model model, VBCodeFormatter formatter)
            : base(model, formatter)
        {
            this.newLinesFormatter = new Common.NewLines.NewLineAspectFormatter<CodeStyleSettings.VB.VBCodeStyleSettings>(new VB.CodeSegmentFormatters.AspectProviders.NewLines.DeclarationFormatterProvider(), this.formatter, new VB.CodeSegmentFormatters.AspectProviders.NewLines.VBNewLinesHelper());
        }

        public override void NewLine(CommonLanguageModel.Core.Node node, CommonLanguageModel.Core.SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            Node leftSister = ast.GetLeftSisterNode(node);
            if (leftSister != Node.None)
            {
                bool? existsRegionLine = ExistsRegionLine(leftSister, node, ast, maintainer);
                // A null result from ExistsRegionLine is handled the same as true: no new-line
                // formatting is applied.
                if (existsRegionLine.HasValue && !existsRegionLine.Value)
                {
                    newLinesFormatter.Format(node, formatter.FormatOperationContext, true);
                }
            }
        }
    }
}
