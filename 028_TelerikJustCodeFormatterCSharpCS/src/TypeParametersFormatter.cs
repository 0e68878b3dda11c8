/*
 * Formats type parameter lists by handing spacing and wrapping to aspect formatters built from
 * type-parameter-specific providers. Each of these is created once, in the constructor. Each call
 * reads the owning formatter's FormatOperationContext at that moment rather than caching it. Wrap
 * brackets the base wrapping step between aspect passes. UnWrap runs the base step first and the
 * aspect unwrap after it.
 */
using System;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Common.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class TypeParametersFormatter : CSCodeSegmentFormatter
    {
        public TypeParametersFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            this.wrappingFormatter =
                new WrappingAspectFormatter<Telerik.JustCode.CodeStyleSettings.CSharp.CSharpCodeStyleSettings>(
                    new TypeParametersWrappingProvider(),
                    new AspectFormatterInteropHelper(this));

            this.spacingFormatter =
                new SpacingAspectFormatter<Telerik.JustCode.CodeStyleSettings.CSharp.CSharpCodeStyleSettings>(
                    new TypeParametersSpacesProvider(),
                    new CSharpSpacesHelper());
        }

        private readonly SpacingAspectFormatter<Telerik.JustCode.CodeStyleSettings.CSharp.CSharpCodeStyleSettings> spacingFormatter;

        private readonly WrappingAspectFormatter<Telerik.JustCode.CodeStyleSettings.CSharp.CSharpCodeStyleSettings> wrappingFormatter;

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            // Spacing uses only the aspect formatter and the context; the ast and maintainer
            // arguments go unused here.
            var context = this.formatter.FormatOperationContext;
            this.spacingFormatter.Format(node, context);
        }

        public override void Wrap(
            SyntaxTree ast,
            FormatModificationsMaintainer maintainer,
            Node node,
            IndentationMaintainer indentations,
            Action<Node, IndentationMaintainer> wrapFunction)
        {
            var context = this.formatter.FormatOperationContext;
            // PreWrap and Indent run before the base wrap, and Wrap and Indent run after it. The
            // second Indent recomputes indentation once the aspect wrap has changed the lines.
            this.wrappingFormatter.PreWrap(node, context);
            this.wrappingFormatter.Indent(node, context);
            base.Wrap(ast, maintainer, node, indentations, wrapFunction);
            this.wrappingFormatter.Wrap(node, context);
            this.wrappingFormatter.Indent(node, context);
        }

        public override void UnWrap(
            SyntaxTree ast,
            FormatModificationsMaintainer maintainer,
            Node node,
            IndentationMaintainer indentations,
            Action<Node, IndentationMaintainer> wrapFunction)
        {
            // The base unwrap runs before the aspect unwrap, which also receives the indentation
            // maintainer.
            base.UnWrap(ast, maintainer, node, indentations, wrapFunction);

            var context = this.formatter.FormatOperationContext;
            this.wrappingFormatter.UnWrap(node, context, indentations);
        }
    }
}
