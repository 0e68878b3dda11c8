using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data.Core;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.BracePositions;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.Common.Wrapping;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.BracePositions;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Wrapping;
using Telerik.JustCode.CodeStyleSettings.CSharp.Nodes.ExpressionSyntax;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    [Export(typeof(ICSCodeSegmentFormatter))]
    [NodeSyntax(Tag.ArrayInitializerExpr)]
    [ExportMetadata(MetadataKeys.TargetMonitoringLevelMetadataName, TargetMonitoringLevel.Verbatim)]
    [ExportMetadata(MetadataKeys.FormatCodeSchemeMetadataName, CodeFormatScheme.Default)]
    internal class ArrayInitializerFormatter : CSCodeSegmentFormatter
    {
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;

        private readonly ArrayInitializerBracePositionProvider bracePositionProvider;

        private readonly BracePositionAspectFormatter<CSharpCodeStyleSettings> bracePositionFormatter;

        private readonly WrappingAspectFormatter<CSharpCodeStyleSettings> wrappingFormatter;

        private readonly AspectFormatterInteropHelper aspectFormatterInteropHelper;

        public ArrayInitializerFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            this.aspectFormatterInteropHelper = new AspectFormatterInteropHelper(this);

            this.spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new ArrayInitializerSpacesProvider(), new CSharpSpacesHelper());
            this.bracePositionProvider = new ArrayInitializerBracePositionProvider();
            this.bracePositionFormatter = new BracePositionAspectFormatter<CSharpCodeStyleSettings>(this.bracePositionProvider, this.aspectFormatterInteropHelper);
            this.wrappingFormatter = new WrappingAspectFormatter<CSharpCodeStyleSettings>(new ArrayAndObjectInitializerWrappingProvider(), this.aspectFormatterInteropHelper);
        }

        /// <summary>   Learns the specified node. </summary>
        /// <param name="ast">              Abstract syntax tree object. </param>
        /// <param name="maintainer">       The maintainer. </param>
        /// <param name="node">             The node. </param>
        /// <param name="learnAction">      The learn action. </param>
        /// <param name="lineIndentations"> The line indentations. </param>
        public override void Learn(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<LearnableBoolCodeStyleOption, bool> learnAction, Dictionary<int, int> lineIndentations)
        {
            var learnOperationContext = new LearnOperationContext<CSharpCodeStyleSettings>(ast, maintainer, this.CurrentSettings, lineIndentations, this.IndentationSize);

            var bracePosition = this.bracePositionProvider.InferArrayObjectAndCollectionInitializerBracePosition(node, learnOperationContext);
            if (bracePosition != null)
            {
                this.CurrentSettings.BracePositionSettings.ArrayObjectAndCollectionInitializerBracePosition.Learn(bracePosition.Value);
            }

            // learn indentation at brace initializer
            var indentAtInitializer = this.bracePositionProvider.InferIndentAtInitializer(node, learnOperationContext);
            if (indentAtInitializer != null)
            {
                this.CurrentSettings.BracePositionSettings.IndentAtInitializer.Learn(indentAtInitializer.Value);
            }
        }

        /// <summary>   Indents the specified node. </summary>
        /// <param name="ast">                      Abstract syntax tree object. </param>
        /// <param name="maintainer">               The maintainer. </param>
        /// <param name="node">                     The node. </param>
        /// <param name="increaseIndentaionAtLine"> The increase indentaion at line. </param>
        public override void Indent(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, Action<int, int, int> increaseIndentaionAtLine)
        {
            if (this.formatter.IsInIndentationArea(node))
            {
                var operationContext = this.formatter.FormatOperationContext;
                this.bracePositionFormatter.Indent(node, operationContext, increaseIndentaionAtLine);
            }

            base.Indent(ast, maintainer, node, increaseIndentaionAtLine);
        }

        /// <summary>   Wraps the specified node. </summary>
        /// <param name="ast">          Abstract syntax tree. </param>
        /// <param name="maintainer">   The maintainer. </param>
        /// <param name="node">         The node. </param>
        /// <param name="indentations"> The indentations. </param>
        /// <param name="wrapFunction"> The wrap function. </param>
        public override void Wrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            var opContext = this.formatter.FormatOperationContext;
            if (this.wrappingFormatter.WrappingProvider.GetWrapElements(node, opContext).Count() > MaxWrapElements)
            {
                return;
            }

            if (this.wrappingFormatter.WrappingProvider.DoesSegmentNodeNeedWrapping(node, opContext, this.aspectFormatterInteropHelper.IndentationSize))
            {
                // apply wrapping and braces in one new line
                var provider = new ArrayInitializerBracePositionProvider(useCurrentState: true, forceFormat: true);
                var formatter = new BracePositionAspectFormatter<CSharpCodeStyleSettings>(provider, this.aspectFormatterInteropHelper);
                formatter.Format(node, opContext);
                formatter.Indent(node, opContext, opContext.IndentationsMaintainer.UpdateIndentation);

                // apply wrapping of elements
                this.wrappingFormatter.PreWrap(node, opContext);
                this.wrappingFormatter.Wrap(node, opContext);
            }

            base.Wrap(ast, maintainer, node, indentations, wrapFunction);
        }

        /// <summary>   Un-wraps the specified node. </summary>
        /// <param name="ast">          Abstract syntax tree object. </param>
        /// <param name="maintainer">   The maintainer. </param>
        /// <param name="node">         The node. </param>
        /// <param name="indentations"> The indentations. </param>
        /// <param name="wrapFunction"> The wrap function. </param>
        public override void UnWrap(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node, IndentationMaintainer indentations, Action<Node, IndentationMaintainer> wrapFunction)
        {
            var opContext = this.formatter.FormatOperationContext;
            if (this.wrappingFormatter.WrappingProvider.GetWrapElements(node, opContext).Count() > MaxWrapElements)
            {
                return;
            }

            base.UnWrap(ast, maintainer, node, indentations, wrapFunction);
            this.wrappingFormatter.UnWrap(node, opContext, indentations);
        }

        /// <summary>   Formats the specified node. </summary>
        /// <param name="ast">          Abstract syntax tree object. </param>
        /// <param name="maintainer">   The maintainer. </param>
        /// <param name="node">         The node. </param>
        public override void Format(SyntaxTree ast, FormatModificationsMaintainer maintainer, Node node)
        {
            var operationContext = this.formatter.FormatOperationContext;

            this.bracePositionFormatter.Format(node, operationContext);
        }

        /// <summary>   Places spaces around the specified node. </summary>
        /// <param name="node">         The node. </param>
        /// <param name="ast">          Abstract syntax tree object. </param>
        /// <param name="maintainer">   The maintainer. </param>
        public override void Space(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            var operationContext = this.formatter.FormatOperationContext;

            this.spacingFormatter.Format(node, operationContext);
        }
    }
}
