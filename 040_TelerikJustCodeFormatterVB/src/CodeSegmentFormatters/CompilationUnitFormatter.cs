/*
 * Formats the top-level compilation-unit node by first asking the maintainer to ensure no empty
 * lines precede it, passing the formatter's AddLines value, and then running the base formatting.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.VB.CodeSegmentFormatters
{
    internal class CompilationUnitFormatter : VBCodeSegmentFormatter
    {
        public CompilationUnitFormatter(CommonLanguageModel.Core.Model model, VBCodeFormatter formatter)
            : base(model, formatter)
        {
        }

        public override void Format(CommonLanguageModel.Core.SyntaxTree ast, FormatModificationsMaintainer maintainer, CommonLanguageModel.Core.Node node)
        {
            maintainer.EnsureNoEmptyLinesBeforeNode(ast, node, this.formatter.AddLines);
            base.Format(ast, maintainer, node);
        }
    }
}
