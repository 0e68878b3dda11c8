/*
 * Formats object initializers through brace-position, spacing and wrapping aspect formatters that
 * are built once in the constructor. It also learns brace settings from existing code. Learn
 * infers the initializer brace position and the indent-at-initializer option from the node and
 * records each on CurrentSettings only when a value is inferred. Wrap and UnWrap give up entirely,
 * including the base call, when the node has more wrap elements than MaxWrapElements. None of the
 * overrides check for synthetic nodes.
 */
namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    using System.Linq;
    using Telerik.JustCode.CodeStyleSettings.Common;
    using Telerik.JustCode.CodeStyleSettings.CSharp;
    using Telerik.JustCode.CodeStyleSettings.General;
    using Telerik.JustCode.CommonLanguageModel.Core;
    using Telerik.JustCode.Formatter.Common;
    using Telerik.JustCode.Formatter.Common.BracePositions;
    using Telerik.JustCode.Formatter.Common.Spacing;
    using Telerik.JustCode.Formatter.Common.Wrapping;
    using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
    using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions;
    using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
    using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;

    internal class ObjectInitializerFormatter : CSCodeSegmentFormatter
    {
        private readonly ObjectInitializerBracePositionProvider bracePositionProvider;
        private readonly BracePositionAspectFormatter<CSharpCodeStyleSettings> bracePositionFormatter;
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;
       private readonly WrappingAspectFormatter<CSharpCodeStyleSettings> wrappingFormatter;
        private readonly AspectFormatterInteropHelper aspectFormatterInteropHelper;

        public ObjectInitializerFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            this.aspectFormatterInteropHelper = new AspectFormatterInteropHelper(this);
            this.bracePositionProvider = new ObjectInitializerBracePositionProvider();
            this.bracePositionFormatter = new BracePositionAspectFormatter<CSharpCodeStyleSettings>(this.bracePositionProvider, this.aspectFormatterInteropHelper);
            this.spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new ObjectInitializerSpacesProvider(), new CSharpSpacesHelper());            
            this.wrappingFormatter = new WrappingAspectFormatter<CSharpCodeStyleSettings>(new ArrayAndObjectInitializerWrappingProvider(), this.aspectFormatterInteropHelper);            
        }
        
        public override void Learn(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, System.Action<LearnableBoolCodeStyleOption, bool> learnAction, System.Collections.Generic.Dictionary<int, int> lineIndentations)
        {
            // Learning uses its own context, built from the tree, the maintainer, the current
            // settings, the supplied line indentations and the indentation size, instead of the
            // formatter's FormatOperationContext.
            var context = new LearnOperationContext<CSharpCodeStyleSettings>(ast, maintainer, this.CurrentSettings, lineIndentations, this.IndentationSize);
            var inferredNewBracePositionSetting = this.bracePositionProvider.InferArrayObjectAndCollectionInitializerBracePosition(node, context);
            // A null result means nothing could be inferred, so the setting is left as it is.
            // Otherwise the value is cast to BracePosition and fed to the setting's Learn method.
            if (inferredNewBracePositionSetting != null)
            {
                this.CurrentSettings.BracePositionSettings.ArrayObjectAndCollectionInitializerBracePosition.Learn((BracePosition)inferredNewBracePositionSetting);
            }

            var inferredNewLineStartIndentSetting = this.bracePositionProvider.InferIndentAtInitializer(node, context);
            // Same pattern as above: the value is cast to bool and learned only when inference
            // returns something.
            if (inferredNewLineStartIndentSetting != null)
            {
                this.CurrentSettings.BracePositionSettings.IndentAtInitializer.Learn((bool)inferredNewLineStartIndentSetting);
            }
        }

        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, System.Action<int, int, int> increaseIndentaionAtLine)
        {
            // Brace indentation applies only inside the indentation area, but base.Indent always
            // runs.
            if (this.formatter.IsInIndentationArea(node))
            {
                var context = this.formatter.FormatOperationContext;
                this.bracePositionFormatter.Indent(node, context, increaseIndentaionAtLine);
            }
            base.Indent(ast, maintainer, node, increaseIndentaionAtLine);
        }

        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, System.Action<Node, IndentationMaintainer> wrapFunction)
        {
            var context = this.formatter.FormatOperationContext;
            // Count() enumerates every wrap element. When the count exceeds MaxWrapElements, the
            // method returns before base.Wrap, so the children are not wrapped through this call
            // either.
            if (this.wrappingFormatter.WrappingProvider.GetWrapElements(node, context).Count() > MaxWrapElements)
            {
                return;
            }

            // Brace repositioning, PreWrap and Wrap all run before base.Wrap, and only when the
            // provider reports that the segment needs wrapping at the current indentation size.
            if (this.wrappingFormatter.WrappingProvider.DoesSegmentNodeNeedWrapping(node, context, this.aspectFormatterInteropHelper.IndentationSize))
            {               
                // A per-call provider given (true, true) replaces the stored default one for this
                // wrapping pass.
                var alwaysWrapBracesFormatter =
                    new ObjectInitializerBracePositionProvider(true, true);

                var alwaysBracePositionFormatter = new BracePositionAspectFormatter<CSharpCodeStyleSettings>(
                    alwaysWrapBracesFormatter, this.aspectFormatterInteropHelper);

                alwaysBracePositionFormatter.Format(node, context);
                // Indentation updates are sent to the context's IndentationsMaintainer, not to the
                // indentations parameter.
                alwaysBracePositionFormatter.Indent(node, context, context.IndentationsMaintainer.UpdateIndentation);
                
                this.wrappingFormatter.PreWrap(node, context);
                this.wrappingFormatter.Wrap(node, context);
            }
   
            base.Wrap(ast, maintainer, node, indentations, wrapFunction);
        }

        public override void UnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, System.Action<Node, IndentationMaintainer> wrapFunction)
        {
            var context = this.formatter.FormatOperationContext;
            // Same element-count guard as Wrap, so a node that was never wrapped is also never
            // unwrapped. The early return skips base.UnWrap.
            if (this.wrappingFormatter.WrappingProvider.GetWrapElements(node, context).Count() > MaxWrapElements)
            {
                return;
            }

            // The children are unwrapped by the base before this node's own wrapping is undone.
            base.UnWrap(ast, maintainer, node, indentations, wrapFunction);
            this.wrappingFormatter.UnWrap(node, context, indentations);
        }

        public override void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            var context = this.formatter.FormatOperationContext;
            // Always uses the stored default brace provider, whether or not Wrap later repositions
            // the braces.
            this.bracePositionFormatter.Format(node, context);            
        }

        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var context = this.formatter.FormatOperationContext;
            // Spacing is applied to every node passed in, with no synthetic-node or element-count
            // check.
            this.spacingFormatter.Format(node, context);            
        }
    }
}
