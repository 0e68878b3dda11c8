/*
 * Sets line breaks around using declarations. NewLine hands the node and the owning formatter's
 * current FormatOperationContext to an aspect formatter built from
 * UsingDeclarationNewLinesProvider and the C# new-lines helper. Only new-line handling is
 * overridden; the rest comes from the base segment formatter.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Indentation;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class UsingFormatter : CSCodeSegmentFormatter
    {
        public UsingFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            // The aspect formatter is built once and kept for the formatter's lifetime; it
            // receives the owning formatter directly.
            this.newLineFormatter =
                new NewLineAspectFormatter<Telerik.JustCode.CodeStyleSettings.CSharp.CSharpCodeStyleSettings>(
                    new UsingDeclarationNewLinesProvider(),
                    this.formatter,
                    new CSharpNewLinesHelper());
        }

        private readonly NewLineAspectFormatter<Telerik.JustCode.CodeStyleSettings.CSharp.CSharpCodeStyleSettings> newLineFormatter;

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            // The context is fetched on each call, so it always reflects the operation in
            // progress.
            this.newLineFormatter.Format(node, this.formatter.FormatOperationContext, false);
        }
    }
}
