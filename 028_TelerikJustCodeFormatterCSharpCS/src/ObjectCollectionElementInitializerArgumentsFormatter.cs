/*
 * Formats the argument list of an element initializer by combining brace-position, spacing and
 * wrapping aspect formatters, all built once in the constructor. Each override first checks
 * whether the node is synthetic and, if so, skips its own aspect work. Wrap, UnWrap and Indent
 * still always call the base class. Wrap surrounds the base call: it optionally repositions braces
 * and pre-wraps before the base wraps the children, then applies its own wrapping afterwards.
 */
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    using Telerik.JustCode.CodeStyleSettings.CSharp;
    using Telerik.JustCode.CommonLanguageModel.Core;
    using Telerik.JustCode.Formatter.Common;
    using Telerik.JustCode.Formatter.Common.BracePositions;
    using Telerik.JustCode.Formatter.Common.Spacing;
    using Telerik.JustCode.Formatter.Common.Wrapping;
    using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
    using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions;
    using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
    using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;

    internal class ObjectCollectionElementInitializerArgumentsFormatter : CSCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;
        private readonly WrappingAspectFormatter<CSharpCodeStyleSettings> wrappingFormatter;
        private readonly ObjectCollectionElementInitializerArgumentsBracePositionProvider bracePositionProvider;
        private readonly BracePositionAspectFormatter<CSharpCodeStyleSettings> bracePositionFormatter;
        /// <summary>
        /// Shared by the brace-position and wrapping formatters; Wrap also reads its
        /// IndentationSize.
        /// </summary>
        private readonly AspectFormatterInteropHelper aspectFormatterInteropHelper;

        public ObjectCollectionElementInitializerArgumentsFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            // Created first because the brace-position and wrapping formatters below take it as a
            // constructor argument.
            this.aspectFormatterInteropHelper = new AspectFormatterInteropHelper(this);
            this.bracePositionProvider = new ObjectCollectionElementInitializerArgumentsBracePositionProvider();
            this.bracePositionFormatter = new BracePositionAspectFormatter<CSharpCodeStyleSettings>(this.bracePositionProvider, this.aspectFormatterInteropHelper);
            this.spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new ObjectInitializerSpacesProvider(), new CSharpSpacesHelper());
            this.wrappingFormatter = new WrappingAspectFormatter<CSharpCodeStyleSettings>(new ArrayAndObjectInitializerWrappingProvider(), this.aspectFormatterInteropHelper);
        }

        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, System.Action<Node, IndentationMaintainer> wrapFunction)
        {
            var context = this.formatter.FormatOperationContext;
            // Computed once so the steps before and after base.Wrap agree on whether to skip the
            // aspect work.
            bool isSynthetic = this.IsSynthetic(ast, node);
            if (!isSynthetic)
            {
                if (this.wrappingFormatter.WrappingProvider.DoesSegmentNodeNeedWrapping(node, context, this.aspectFormatterInteropHelper.IndentationSize))
                {
                    // Built on each call with a provider given (true, true) instead of the stored
                    // default provider, so brace placement here can differ from what Format
                    // applies.
                    var alwaysWrapBracesFormatter =
                        new ObjectCollectionElementInitializerArgumentsBracePositionProvider(true, true);

                    var alwaysBracePositionFormatter = new BracePositionAspectFormatter<CSharpCodeStyleSettings>(
                        alwaysWrapBracesFormatter, this.aspectFormatterInteropHelper);

                    alwaysBracePositionFormatter.Format(node, context);
                    // Indentation changes go to the context's IndentationsMaintainer rather than
                    // to the indentations parameter of this method.
                    alwaysBracePositionFormatter.Indent(node, context, context.IndentationsMaintainer.UpdateIndentation);
                }

                // PreWrap runs before base.Wrap and Wrap after it, so the base class wraps the
                // children between these two steps.
                this.wrappingFormatter.PreWrap(node, context);
            }

            base.Wrap(ast, maintainer, node, indentations, wrapFunction);

            if (!isSynthetic)
            {
                this.wrappingFormatter.Wrap(node, context);
            }
        }

        public override void UnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, System.Action<Node, IndentationMaintainer> wrapFunction)
        {
            var context = this.formatter.FormatOperationContext;
            // The order is the reverse of Wrap: the base unwraps the children first, then this
            // node's wrapping is undone.
            base.UnWrap(ast, maintainer, node, indentations, wrapFunction);
            if (!this.IsSynthetic(ast, node))
            {
                this.wrappingFormatter.UnWrap(node, context, indentations);
            }
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            if (!this.IsSynthetic(ast, node))
            {
                var context = this.formatter.FormatOperationContext;
                this.spacingFormatter.Format(node, context);
            }
        }

        public override void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer, Telerik.JustCode.CommonLanguageModel.Core.Node node)
        {
            if (!this.IsSynthetic(ast, node))
            {
                var context = this.formatter.FormatOperationContext;
                this.bracePositionFormatter.Format(node, context);
            }
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, System.Action<int, int, int> increaseIndentaionAtLine)
        {
            // Brace indentation applies only to non-synthetic nodes inside the indentation area,
            // but base.Indent runs in every case.
            if (this.formatter.IsInIndentationArea(node) && !this.IsSynthetic(ast, node))
            {
                var context = this.formatter.FormatOperationContext;
                this.bracePositionFormatter.Indent(node, context, increaseIndentaionAtLine);
            }

            base.Indent(ast, maintainer, node, increaseIndentaionAtLine);
        }

        private bool IsSynthetic(SyntaxTree ast, Node node)
        {
            // Short-circuit order matters: Node.None is rejected before the tree is queried, and
            // the child count is checked before GetFirstChildNode. A node with zero children
            // therefore counts as synthetic without any child being fetched.
            return node == Node.None || ast.GetChildCount(node) <= 0 || ast.IsSyntheticNode(ast.GetFirstChildNode(node));
        }
    }
}
