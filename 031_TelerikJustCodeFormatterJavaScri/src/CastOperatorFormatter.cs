/*
 * A JavaScript code segment formatter with no members of its own; the constructor only passes the
 * model and owning formatter to the base class, so every behavior is inherited.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.CodeStyleSettings.JavaScript;
using Telerik.JustCode.Formatter.Common;
using Telerik.JustCode.CodeStyleSettings.General;

namespace Telerik.JustCode.Formatter.JavaScript.JavaScriptCodeSegmentFormatters
{
    class CastOperatorFormatter : JavaScriptCodeSegmentFormatter
    {
        public CastOperatorFormatter(Model model, JavaScriptCodeFormatter formatter)
            : base(model, formatter)
        {
        }
    }
}
