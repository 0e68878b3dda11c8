/*
 * A concrete segment formatter that adds nothing of its own, so every pass uses the inherited
 * CssCodeSegmentFormatter behavior.
 */
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.General;

namespace Telerik.JustCode.Formatter.Css.CssCodeSegmentFormatters
{
    internal class CssCodeSegmentDefaultFormatter : CssCodeSegmentFormatter
    {
        public CssCodeSegmentDefaultFormatter(Model model, CssCodeFormatter formatter)
            : base(model, formatter) 
        { }
    }
}
