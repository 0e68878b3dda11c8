/*
 * Formats a bounds constraint clause node with two aspect formatters: a spacing formatter driven
 * by a constraint-clause spaces provider with C# spacing helpers, and a wrapping formatter driven
 * by a constraint-clause wrapping provider. Space hands the node straight to the spacing formatter
 * with the current format operation context. Wrap runs pre-wrap and indent, then the base wrap,
 * then wrap and indent again. For unwrapping, the base pass runs before the aspect formatter's
 * UnWrap.
 */
using System;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Common.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    class BoundsConstraintClauseFormatter : CSCodeSegmentFormatter
    {
        private readonly WrappingAspectFormatter<CSharpCodeStyleSettings> wrappingFormatter;

        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;
        public BoundsConstraintClauseFormatter(Model model, CSCodeFormatter formatter) 
            : base(model, formatter)
        {
            this.spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new BoundsConstraintClauseSpacesProvider(),
                                                                             new CSharpSpacesHelper());
            this.wrappingFormatter = new WrappingAspectFormatter<CSharpCodeStyleSettings>(new BoundsConstraintClauseWrappingProvider(),
                                                                                          new AspectFormatterInteropHelper(this));
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            // The context is read from the owning formatter on each call rather than stored in a
            // field, so spacing uses the context of the operation in progress.
            var context = this.formatter.FormatOperationContext;
            spacingFormatter.Format(node, context);
        }

        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            var context = this.formatter.FormatOperationContext;

            wrappingFormatter.PreWrap(node, context);
            wrappingFormatter.Indent(node, context);

            base.Wrap(ast, maintainer, node, indentations, wrapFunction);

            wrappingFormatter.Wrap(node, context);
            wrappingFormatter.Indent(node, context);
        }

        public override void UnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            // Base unwrapping runs before the aspect formatter's UnWrap, the reverse of Wrap,
            // where the aspect steps surround the base call; the indentation maintainer goes only
            // to this final step.
            base.UnWrap(ast, maintainer, node, indentations, wrapFunction);

            var context = this.formatter.FormatOperationContext;
            wrappingFormatter.UnWrap(node, context, indentations);
        }
    }
}
