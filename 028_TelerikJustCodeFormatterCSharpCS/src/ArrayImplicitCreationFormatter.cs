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
    /// <summary>   Format implicit array creation expressions. For example var array = new[] {1,2,3} </summary>
    /// <seealso cref="Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatter"/>
    [Export(typeof(ICSCodeSegmentFormatter))]
    [NodeSyntax(Tag.ArrayInitializerImpicitCreationExpr)] // operator[]
    [ExportMetadata(MetadataKeys.TargetMonitoringLevelMetadataName, TargetMonitoringLevel.Verbatim)]
    [ExportMetadata(MetadataKeys.FormatCodeSchemeMetadataName, CodeFormatScheme.Default)]
    internal class ArrayImplicitCreationFormatter : CSCodeSegmentFormatter
    {
        /// <summary>   The spacing formatter. </summary>
        private readonly SpacingAspectFormatter<CSharpCodeStyleSettings> spacingFormatter;

        /// <summary>   Initializes a new instance of the <see cref="ArrayImplicitCreationFormatter"/> class. </summary>
        /// <param name="model">    The model. </param>
        /// <param name="formatter">The formatter. </param>
        public ArrayImplicitCreationFormatter(Model model, CSCodeFormatter formatter)
            : base(model, formatter)
        {
            this.spacingFormatter = new SpacingAspectFormatter<CSharpCodeStyleSettings>(new ArrayImplicitCreationSpacesProvider(), new CSharpSpacesHelper());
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
