/*
 * Formats JavaScript array and object literals. It positions their braces and, when a literal
 * needs wrapping, forces a brace layout before wrapping its elements. The brace position formatter
 * and the wrapping formatter share one interop helper, so both act on this instance's wrap, unwrap
 * and indentation size. Format places the braces, and Indent re-indents from the brace positions
 * before calling the base. Wrap does its own work through the owning formatter's shared
 * FormatOperationContext; its maintainer and indentations arguments go only to base.Wrap.
 */
using System;
using System.Collections.Generic;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;
using Telerik.JustCode.Formatter.Common.Indentation;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.BracePositions;
using Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters.AspectProviders.Wrapping;
using Telerik.JustCode.Helpers.CommonLanguageModel;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    internal class ArrayAndObjectInitializerFormatter : JavaScriptCodeSegmentFormatter
    {
        /// <summary>
        /// The default provider behind bracePositionFormatter; Wrap builds a separate provider and
        /// leaves this one unchanged.
        /// </summary>
        private readonly ObjectLiteralsBracePositionProvider bracePositionProvider;
        private readonly BracePositionAspectFormatter<JavaScriptCodeStyleSettings> bracePositionFormatter;
        private readonly WrappingAspectFormatter<JavaScriptCodeStyleSettings> wrappingFormatter;
        private readonly JavaScriptAspectFormatterInteropHelper aspectFormatterInteropHelper;

        public ArrayAndObjectInitializerFormatter(Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
            this.aspectFormatterInteropHelper = new JavaScriptAspectFormatterInteropHelper(this);
            this.bracePositionProvider = new ObjectLiteralsBracePositionProvider();
            this.bracePositionFormatter = new BracePositionAspectFormatter<JavaScriptCodeStyleSettings>(this.bracePositionProvider, this.aspectFormatterInteropHelper);
            this.wrappingFormatter = new WrappingAspectFormatter<JavaScriptCodeStyleSettings>(new ArrayAndObjectInitializerWrappingProvider(), this.aspectFormatterInteropHelper);
        }

        /// <summary>
        /// Learns nothing, so these literals never add votes for NextLineIndent.
        /// </summary>
        protected internal override void LearnIndentaions(SyntaxTree ast, FormatModificationsMaintainer pos, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
            //// Array and ObjectInitializers do not have indents of their own
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer pos, Node node, Action<int, int, int> updateIndentation)
        {
            FormatOperationContext<JavaScriptCodeStyleSettings> operationContext = this.formatter.FormatOperationContext;

            this.bracePositionFormatter.Indent(node, operationContext, updateIndentation);

            base.Indent(ast, pos, node, updateIndentation);
        }

        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer pos, Node node, IndentationMaintainer indentations,
            Action<Node, IndentationMaintainer> wrapFunction)
        {
            FormatOperationContext<JavaScriptCodeStyleSettings> operationContext = this.formatter.FormatOperationContext;

            // Asks the wrapping provider directly, passing the helper's indentation size, so the
            // brace steps below run only for literals that need wrapping.
            if (this.wrappingFormatter.WrappingProvider.DoesSegmentNodeNeedWrapping(node, operationContext, this.aspectFormatterInteropHelper.IndentationSize))
            {
                // A throwaway provider built with both flags set replaces the default brace layout
                // for this one wrap; the shared fields are not touched.
                var tempBracePositionProvider = new ObjectLiteralsBracePositionProvider(true, true);

                var tempBracePositionFormatter = new BracePositionAspectFormatter<JavaScriptCodeStyleSettings>(tempBracePositionProvider, this.aspectFormatterInteropHelper);

                tempBracePositionFormatter.Format(node, operationContext);
                // Indentation changes go straight to the context's IndentationsMaintainer, not to
                // the indentations argument. Braces are formatted and indented before the elements
                // are wrapped.
                tempBracePositionFormatter.Indent(node, operationContext, operationContext.IndentationsMaintainer.UpdateIndentation);

                this.wrappingFormatter.Wrap(node, operationContext);
            }
            
            base.Wrap(ast, pos, node, indentations, wrapFunction);
        }

        /// <summary>
        /// Only brace placement happens here; base Format is not called.
        /// </summary>
        public override void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            FormatOperationContext<JavaScriptCodeStyleSettings> operationContext = this.formatter.FormatOperationContext;

            this.bracePositionFormatter.Format(node, operationContext);
        }
    }
}
