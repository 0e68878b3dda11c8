/*
 * Overrides nothing, so try statements get all their formatting from the inherited
 * JavaScriptCodeSegmentFormatter behaviour for the given model and formatter.
 */
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.CommonLanguageModel.Core;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    internal class TryStatementFormatter : JavaScriptCodeSegmentFormatter
    {
        public TryStatementFormatter(Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
        }
    }
}
