/*
 * Formats VB namespace declarations with two aspect formatters created once per instance. Space
 * passes the node and operation context to a spacing formatter built from the namespace spacing
 * provider and VBSpacesHelper. NewLine reuses the declaration new-line provider and, as
 * DeclarationFormatter does, applies it only to a node that has a left sister, and only when
 * ExistsRegionLine returns false.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.VB.CodeSegmentFormatters.AspectProviders.Spacing;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters
{
    internal class NamespaceDeclarationFormatter : VBCodeSegmentFormatter
    {
        /// <summary>
        /// Spacing and new-line handling each use their own aspect formatter paired with its own
        /// provider; only the new-line formatter is given the owning VBCodeFormatter.
        /// </summary>
        private readonly SpacingAspectFormatter<CodeStyleSettings.VB.VBCodeStyleSettings> spacingFormatter;
        private readonly NewLineAspectFormatter<CodeStyleSettings.VB.VBCodeStyleSettings> newLinesFormatter;

        public NamespaceDeclarationFormatter(CommonLanguageModel.Core.Model model, VBCodeFormatter formatter)
            : base(model, formatter)
        {
            this.spacingFormatter = new Common.Spacing.SpacingAspectFormatter<CodeStyleSettings.VB.VBCodeStyleSettings>(new VB.CodeSegmentFormatters.AspectProviders.Spacing.NamespaceDeclarationSpacesProvider(), new VB.CodeSegmentFormatters.AspectProviders.Spacing.VBSpacesHelper());
            this.newLinesFormatter = new Common.NewLines.NewLineAspectFormatter<CodeStyleSettings.VB.VBCodeStyleSettings>(new VB.CodeSegmentFormatters.AspectProviders.NewLines.DeclarationFormatterProvider(), this.formatter, new VB.CodeSegmentFormatters.AspectProviders.NewLines.VBNewLinesHelper());
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            this.spacingFormatter.Format(node, this.formatter.FormatOperationContext);
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            Node leftSister = ast.GetLeftSisterNode(node);
            if (leftSister != Node.None)
            {
                bool? existsRegionLine = ExistsRegionLine(leftSister, node, ast, maintainer);
                // A null or true result from ExistsRegionLine skips new-line formatting for this
                // node.
                if (existsRegionLine.HasValue && !existsRegionLine.Value)
                {
                    newLinesFormatter.Format(node, formatter.FormatOperationContext, true);
                }
            }
        }
    }
}
