/*
 * Hands new-line formatting of a property node to a NewLineAspectFormatter, configured by a
 * PropertyFormatterProvider and VB new-line helpers.
 */
using Telerik.JustCode.CodeStyleSettings.VB;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.VB.CodeSegmentFormatters;
using Telerik.JustCode.Formatter.VB.CodeSegmentFormatters.AspectProviders.NewLines;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters
{
    internal class PropertyFormatter : VBCodeSegmentFormatter
    {
        /// <summary>
        /// Built once in the constructor and reused for every NewLine call on this instance.
        /// </summary>
        private readonly Common.NewLines.NewLineAspectFormatter<VBCodeStyleSettings> newLinesFormatter;

        public PropertyFormatter(CommonLanguageModel.Core.Model model, VBCodeFormatter formatter)
            : base(model, formatter)
        {
            newLinesFormatter = new Common.NewLines.NewLineAspectFormatter<VBCodeStyleSettings>(
                new PropertyFormatterProvider(),
                this.formatter,
                new VBNewLinesHelper());
        }

        /// <summary>
        /// Formatting works from the node and the owning VBCodeFormatter's FormatOperationContext,
        /// not from the ast and maintainer arguments.
        /// </summary>
        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            this.newLinesFormatter.Format(node, formatter.FormatOperationContext, false);
        }
    }
}
