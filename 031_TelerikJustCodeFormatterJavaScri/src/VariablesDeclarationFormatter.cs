/*
 * Formats a JavaScript variable declaration segment through a spacing aspect formatter and a
 * wrapping aspect formatter built from declaration-specific providers, both created once in the
 * constructor. Every step reads the owning formatter's shared FormatOperationContext. Space
 * delegates entirely to the spacing formatter, and Wrap runs this segment's own wrap before the
 * base class wrap, as MemberAccessFormatter does and AssignmentFormatter does not.
 */
using System;

using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Common.Wrapping;

using JavaScriptAspectFormatterInteropHelper = Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectFormatters.JavaScriptAspectFormatterInteropHelper;
using JavaScriptSpacesHelper = Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing.JavaScriptSpacesHelper;
using VariablesDeclarationFormatterSpacesProvider = Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Spacing.VariablesDeclarationFormatterSpacesProvider;
using VariablesDeclarationFormatterWrappingProvider = Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Wrapping.VariablesDeclarationFormatterWrappingProvider;

using Telerik.JustCode.CodeStyleSettings.JavaScript;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    internal class VariablesDeclarationFormatter : JavaScriptCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<JavaScriptCodeStyleSettings> spacingFormatter;
        private readonly WrappingAspectFormatter<JavaScriptCodeStyleSettings> wrappingFormatter;

        public VariablesDeclarationFormatter(Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
            this.spacingFormatter = new SpacingAspectFormatter<JavaScriptCodeStyleSettings>(new VariablesDeclarationFormatterSpacesProvider(), new JavaScriptSpacesHelper());
            // The interop helper receives this instance, matching the construction in
            // AssignmentFormatter and MemberAccessFormatter.
            this.wrappingFormatter = new WrappingAspectFormatter<JavaScriptCodeStyleSettings>(new VariablesDeclarationFormatterWrappingProvider(), new JavaScriptAspectFormatterInteropHelper(this));
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            // The ast and maintainer parameters are not used; all data comes from the shared
            // context.
            this.spacingFormatter.Format(node, this.formatter.FormatOperationContext);
        }

        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            FormatOperationContext<JavaScriptCodeStyleSettings> operationContext = this.formatter.FormatOperationContext;

            // When Wrap returns true, the segment is indented right away, before the base class
            // wrapping runs.
            if (this.wrappingFormatter.Wrap(node, operationContext))
            {
                this.wrappingFormatter.Indent(node, operationContext);
            }

            base.Wrap(ast, maintainer, node, indentations, wrapFunction);
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> updateIndentation)
        {
            // Same order as in the other segment formatters: wrapping indentation first, then the
            // base step.
            this.wrappingFormatter.Indent(node, this.formatter.FormatOperationContext);

            base.Indent(ast, maintainer, node, updateIndentation);
        }
    }
}
