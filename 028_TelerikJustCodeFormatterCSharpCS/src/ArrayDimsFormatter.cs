using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CommonLanguageModel.Data.Core;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectFormatters;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;
using Telerik.JustCode.CodeStyleSettings.CSharp.Nodes.ExpressionSyntax;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    /// <summary>   Formats Array Dims (e.g. <c>new int[<paramref name=" width    "/>][<paramref name=" height    "/>]</c>), which serves as the second part of the formatting of an Array Creations. </summary>
    /// <seealso cref="Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatter"/>
    [Export(typeof(ICSCodeSegmentFormatter))]
    [NodeSyntax(Tag.ArrayInitRank)] // operator[]
    [ExportMetadata(MetadataKeys.TargetMonitoringLevelMetadataName, TargetMonitoringLevel.Verbatim)]
    [ExportMetadata(MetadataKeys.FormatCodeSchemeMetadataName, CodeFormatScheme.Default)]
    internal class ArrayDimsFormatter : CSCodeSegmentFormatter
    {
        /// <summary>   The spacing formatter. </summary>
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;

        /// <summary>   Initializes a new instance of the <see cref="ArrayDimsFormatter"/> class. </summary>
        /// <param name="model">    The model. </param>
        /// <param name="formatter">The formatter. </param>
        public ArrayDimsFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            this.spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new ArrayArgumentsSpacesProvider(), new CSharpSpacesHelper());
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
