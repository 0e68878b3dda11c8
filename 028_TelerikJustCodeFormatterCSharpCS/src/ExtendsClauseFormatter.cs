/*
 * Formats the base-type clause of a type declaration through two aspect formatters: one wraps it
 * with ExtendsClauseWrappingProvider, the other spaces it with ClassDeclarationSpacesProvider.
 * Every override works on the formatter's current FormatOperationContext rather than on the ast
 * and maintainer arguments. Wrap surrounds the base class wrapping with aspect steps, and UnWrap
 * runs the base unwrapping before the aspect's own.
 */
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    using System;
    using Telerik.JustCode.CodeStyleSettings.CSharp;
    using Telerik.JustCode.CommonLanguageModel.Core;
    using Telerik.JustCode.Formatter.Common;
    using Telerik.JustCode.Formatter.Common.Spacing;
    using Telerik.JustCode.Formatter.Common.Wrapping;
    using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
    using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
    using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;

    internal class ExtendsClauseFormatter : CSCodeSegmentFormatter
    {
        private readonly WrappingAspectFormatter<CSharpCodeStyleSettings> wrappingFormatter;
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;

        public ExtendsClauseFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            wrappingFormatter = new WrappingAspectFormatter<CSharpCodeStyleSettings>(new ExtendsClauseWrappingProvider(), new AspectFormatterInteropHelper(this));
            spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new ClassDeclarationSpacesProvider(), new CSharpSpacesHelper());
        }

        /// <summary>
        /// PreWrap and Indent run before the base class processes the node. Wrap then runs after
        /// it, followed by a second Indent, so indentation is applied once more after the wrap
        /// decisions are made.
        /// </summary>
        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            var context = formatter.FormatOperationContext;

            wrappingFormatter.PreWrap(node, context);
            wrappingFormatter.Indent(node, context);

            base.Wrap(ast, maintainer, node, indentations, wrapFunction);

            wrappingFormatter.Wrap(node, context);
            wrappingFormatter.Indent(node, context);
        }

        public override void UnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            // This is the reverse of the Wrap order: the base unwrap comes first, then the aspect
            // unwraps using the given indentations.
            base.UnWrap(ast, maintainer, node, indentations, wrapFunction);
            var context = formatter.FormatOperationContext;
            wrappingFormatter.UnWrap(node, context, indentations);
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var context = formatter.FormatOperationContext;
            spacingFormatter.Format(node, context);
        }
    }
}
