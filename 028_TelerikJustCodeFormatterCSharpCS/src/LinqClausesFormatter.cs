/*
 * Wraps query-clause nodes. A wrapping aspect formatter built on LinqClausesWrappingProvider
 * decides which children get wrapped, and Wrap then hands every other child to the caller's wrap
 * callback so that nested nodes are still processed. UnWrap runs the base unwrapping and then the
 * aspect formatter's unwrapping, using the shared FormatOperationContext.
 */
using System;
using System.Ext;
using System.Linq;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Diagnostics;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class LinqClausesFormatter : CSCodeSegmentFormatter
    {
        private readonly WrappingAspectFormatter<CSharpCodeStyleSettings> wrappingFormatter;

        public LinqClausesFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            // The provider supplies the wrap rules, and the interop helper links the aspect
            // formatter back to this segment formatter.
            this.wrappingFormatter = new WrappingAspectFormatter<CSharpCodeStyleSettings>(
                new LinqClausesWrappingProvider(),
                new AspectFormatterInteropHelper(this));
        }

        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            var context = this.formatter.FormatOperationContext;

            // Wraps the elements the provider selects. It passes a true flag, the caller's wrap
            // callback and the formatter's IndentNode for indenting.
            this.wrappingFormatter.Wrap(node, context, true, wrapFunction, ((CSCodeFormatter)this.formatter).IndentNode);

            var children = context.Ast.GetChildNodes(node);
            // Asks the same provider again for its elements so that they can be excluded below.
            var elementsToWrap = this.wrappingFormatter.WrappingProvider.GetWrapElements(node, context);

            // Except gives the distinct children the provider did not select. If the provider
            // selects nothing, every child is recursed into.
            var elementsWoWrap = children.Except(elementsToWrap);

            // Only these children reach wrapFunction here. The provider's elements are left to the
            // aspect-formatter call above, which also received wrapFunction.
            foreach (var elementWoWrap in elementsWoWrap)
            {
                wrapFunction(elementWoWrap, indentations);
            }
        }

        public override void UnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            // Base unwrapping runs before the clause-specific unwrap.
            base.UnWrap(ast, maintainer, node, indentations, wrapFunction);
            var context = this.formatter.FormatOperationContext;
            this.wrappingFormatter.UnWrap(node, context, indentations);
        }
    }
}
