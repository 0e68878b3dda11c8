/*
 * Formats delegate declarations by handing wrapping and new-line work to two aspect formatters,
 * each built with delegate-specific providers and run against the owning formatter's current
 * FormatOperationContext. UnWrap first lets the base class do its unwrapping, then applies the
 * delegate wrapping rules. NewLine applies new-line rules only when the declaration has a real
 * following sibling that is not a qualified name.
 */
using System;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    internal class DelegateDeclarationFormatter : CSCodeSegmentFormatter
    {
        private readonly WrappingAspectFormatter<CSharpCodeStyleSettings> wrappingFormatter;
        private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> newLineFormatter;

        public DelegateDeclarationFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            // The wrapping aspect gets an interop helper that wraps this segment formatter
            // instance, while the new-line aspect below is given the shared CSCodeFormatter
            // instead.
            wrappingFormatter = new WrappingAspectFormatter<CSharpCodeStyleSettings>(
                new DelegateDeclarationWrappingProvider(), new AspectFormatterInteropHelper(this));
            newLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(
                new DelegateDeclarationNewLinesProvider(), this.formatter, new CSharpNewLinesHelper());
        }

        public override void UnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            // The base unwrap runs before the delegate-specific one.
            base.UnWrap(ast, maintainer, node, indentations, wrapFunction);
            FormatOperationContext<CSharpCodeStyleSettings> context = formatter.FormatOperationContext;
            wrappingFormatter.UnWrap(node, context, indentations);
        }

        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            // Node.None means there is no right sibling. The delegate is left alone when it is
            // last, or when the next node is synthetic or a QualifiedName.
            Node nextNode = ast.GetRightSisterNode(node);
            if (nextNode != Node.None && !ast.IsSyntheticNode(nextNode) && ast.GetSyntaxTag(nextNode) != SyntaxType.QualifiedName)
                this.newLineFormatter.Format(node, this.formatter.FormatOperationContext, false);
        }
    }
}
