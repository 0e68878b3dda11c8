/*
 * Formats a JavaScript member access segment with a wrapping aspect formatter only, built once
 * from MemberAccessFormatterWrappingProvider and reading the owning formatter's shared
 * FormatOperationContext. Unlike AssignmentFormatter, Wrap applies this segment's own wrap, and
 * its indentation when the wrap returns true, before calling the base class wrap; Indent likewise
 * runs the wrapping indentation ahead of the base step.
 */
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;

using JavaScriptAspectFormatterInteropHelper = Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectFormatters.JavaScriptAspectFormatterInteropHelper;
using MemberAccessFormatterWrappingProvider = Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Wrapping.MemberAccessFormatterWrappingProvider;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    internal class MemberAccessFormatter : JavaScriptCodeSegmentFormatter
    {
        private readonly Telerik.JustCode.Formatter.Common.Wrapping.WrappingAspectFormatter<JavaScriptCodeStyleSettings> wrappingFormatter;

        public MemberAccessFormatter(Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
            this.wrappingFormatter = new Common.Wrapping.WrappingAspectFormatter<JavaScriptCodeStyleSettings>(new MemberAccessFormatterWrappingProvider(), new JavaScriptAspectFormatterInteropHelper(this));
        }

        public override void Wrap(SyntaxTree ast, Common.FormatModificationsMaintainer maintainer, Node node, Common.IndentationMaintainer indentations, System.Action<Node, Common.IndentationMaintainer> wrapFunction)
        {
            // No spacing formatter exists here and Space is not overridden, so spacing is left to
            // the base class.
            if (this.wrappingFormatter.Wrap(node, this.formatter.FormatOperationContext))
            {
                this.wrappingFormatter.Indent(node, this.formatter.FormatOperationContext);
            }

            base.Wrap(ast, maintainer, node, indentations, wrapFunction);
        }

        public override void Indent(SyntaxTree ast, Common.FormatModificationsMaintainer maintainer, Node node, System.Action<int, int, int> updateIndentation)
        {
            // This indentation runs both in Wrap after a successful wrap and again during the
            // indent pass.
            this.wrappingFormatter.Indent(node, this.formatter.FormatOperationContext);

            base.Indent(ast, maintainer, node, updateIndentation);
        }
    }
}
