/*
 * Formats type argument lists. Spacing comes from TypeArgumentsSpacesProvider, and wrapping from
 * TypeArgumentsClauseWrappingProvider inside a WrappingAspectFormatter. Wrap and UnWrap skip
 * synthetic nodes. They interleave the aspect formatter's steps with the base formatter's, so the
 * base step runs between them.
 */
using System;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class TypeArgumentsFormatter : CSCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;
        private readonly WrappingAspectFormatter<CSharpCodeStyleSettings> wrappingFormatter;

        public TypeArgumentsFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new TypeArgumentsSpacesProvider(), new CSharpSpacesHelper());
            // The interop helper gives the wrapping aspect access back to this formatter.
            wrappingFormatter = new WrappingAspectFormatter<CSharpCodeStyleSettings>(new TypeArgumentsClauseWrappingProvider(), new AspectFormatterInteropHelper(this));
        }

        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            // Synthetic nodes get neither wrapping nor base handling.
            if (ast.IsSyntheticNode(node))
            {
                return;
            }

            var context = this.formatter.FormatOperationContext;
            // Pre-wrap and indent run before the base step, then wrap and indent run again after
            // it, so the second indent follows the wrap.
            wrappingFormatter.PreWrap(node, context);
            wrappingFormatter.Indent(node, context);
            base.Wrap(ast, maintainer, node, indentations, wrapFunction);
            wrappingFormatter.Wrap(node, context);
            wrappingFormatter.Indent(node, context);
        }

        public override void UnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            if (ast.IsSyntheticNode(node))
            {
                return;
            }

            // Unwrapping runs in the reverse order: the base step first, then the aspect formatter
            // with the caller's indentations.
            base.UnWrap(ast, maintainer, node, indentations, wrapFunction);

            var context = this.formatter.FormatOperationContext;
            wrappingFormatter.UnWrap(node, context, indentations);
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var context = this.formatter.FormatOperationContext;
            this.spacingFormatter.Format(node, context);
        }
    }
}
