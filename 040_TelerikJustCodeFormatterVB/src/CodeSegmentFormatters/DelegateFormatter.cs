/*
 * Formats line breaks for VB delegate declarations. The constructor builds one
 * NewLineAspectFormatter from the delegate-specific provider, the owning VBCodeFormatter and the
 * VB new-lines helper. NewLine then hands each node to it with the formatter's current operation
 * context, ignoring its own tree and maintainer parameters.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.VB.CodeSegmentFormatters.AspectProviders.NewLines;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters
{
    internal class DelegateFormatter : VBCodeSegmentFormatter
    {
        private readonly NewLineAspectFormatter<CodeStyleSettings.VB.VBCodeStyleSettings> newLinesFormatter;

        public DelegateFormatter(CommonLanguageModel.Core.Model model, VBCodeFormatter formatter)
            : base(model, formatter)
        {
            this.newLinesFormatter = new Common.NewLines.NewLineAspectFormatter<CodeStyleSettings.VB.VBCodeStyleSettings>(new VB.CodeSegmentFormatters.AspectProviders.NewLines.DelegateFormatterProvider(), this.formatter, new VB.CodeSegmentFormatters.AspectProviders.NewLines.VBNewLinesHelper());
        }

        public override void NewLine(CommonLanguageModel.Core.Node node, CommonLanguageModel.Core.SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            this.newLinesFormatter.Format(node, this.formatter.FormatOperationContext);
        }
    }
}
