/*
 * Applies the region declaration new-line rules to a node through one new-line aspect formatter.
 * That formatter is built against the preprocessor formatter rather than the C# code formatter.
 * NewLine runs it twice on the same node, first with the flag set to true and then with it set to
 * false.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.CodeStyleSettings.CSharp;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.Formatter.Common.NewLines;
using Telerik.JustCode.Formatter.Common.Spacing;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.NewLines;
using Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters.AspectProviders.Spacing;

namespace Telerik.JustCode.Formatter.CSharp.CSCodeSegmentFormatters
{
    /// <summary>
    /// Represents a RegionFormatter class which can format Region code segments.
    /// </summary>
    internal class RegionFormatter : CSCodeSegmentFormatter
    {
        private readonly NewLineAspectFormatter<CSharpCodeStyleSettings> regionDeclarationsNewLineFormatter;

        public RegionFormatter(Model model, CSPreprocessorCodeFormatter formatter)
            : base(model, formatter)
        {
            this.regionDeclarationsNewLineFormatter = new NewLineAspectFormatter<CSharpCodeStyleSettings>(
                new RegionDeclarationNewLinesProvider(), 
                this.formatter, 
                new CSharpNewLinesHelper()
                );
        }

        /// <summary>
        /// The true pass always runs before the false pass, and both read the same format operation
        /// context from the formatter.
        /// </summary>
        public override void NewLine(Node node, SyntaxTree ast, FormatModificationsMaintainer maintainer)
        {
            this.regionDeclarationsNewLineFormatter.Format(node, this.formatter.FormatOperationContext, true);
            this.regionDeclarationsNewLineFormatter.Format(node, this.formatter.FormatOperationContext, false);
        }
    }
}
