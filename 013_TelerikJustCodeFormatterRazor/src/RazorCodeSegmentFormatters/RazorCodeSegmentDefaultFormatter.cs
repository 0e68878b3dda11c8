/*
 * Passes the model and formatter to the base class and adds nothing else. Every formatting,
 * indenting and newline call uses the RazorCodeSegmentFormatter behavior unchanged.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Common;

namespace Telerik.JustCode.Formatter.Razor.RazorCodeSegmentFormatters
{
    internal class RazorCodeSegmentDefaultFormatter : RazorCodeSegmentFormatter {
        public RazorCodeSegmentDefaultFormatter(Model model, RazorCodeFormatter formatter)
            : base(model, formatter) {
        }
    }
}
