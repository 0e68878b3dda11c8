/*
 * Builds the segment formatters once, when constructed, and hands them out by syntax tag; the
 * Razor code formatter asks it for the formatter of each node it formats, places on lines or
 * indents.
 */
using System.Collections.Generic;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonLanguageModel.Core;
using Telerik.JustCode.Formatter.Razor.RazorCodeSegmentFormatters;

namespace Telerik.JustCode.Formatter.Razor
{
    /// <summary>
    /// The segment formatter of each node type of the Razor tree; the default one for the others.
    /// </summary>
    internal class RazorCodeSegmentFormatterRepository
    {
        private readonly Model model;
        private readonly RazorCodeFormatter formatter;
        private RazorCodeSegmentFormatter defaultFormatter;
        private readonly Dictionary<int, RazorCodeSegmentFormatter> formatters = new Dictionary<int, RazorCodeSegmentFormatter>();

        public RazorCodeSegmentFormatterRepository(Model model, RazorCodeFormatter formatter)
        {
            this.model = model;
            this.formatter = formatter;
            this.InitializeFormatters();
        }

        public RazorCodeSegmentFormatter GetCodeSegmentFormatter(int segmentSyntaxTag)
        {
            // A tag without an entry, such as text or a member declaration, gets the shared
            // default formatter, so the result is not null.
            RazorCodeSegmentFormatter segmentFormatter;
            if (this.formatters.TryGetValue(segmentSyntaxTag, out segmentFormatter))
            {
                return segmentFormatter;
            }

            return this.defaultFormatter;
        }

        private void InitializeFormatters()
        {
            // One instance of each formatter serves all nodes; Clear lets a repeated call start
            // empty, where Add would otherwise throw on the existing BLOCK key.
            this.defaultFormatter = new RazorCodeSegmentDefaultFormatter(this.model, this.formatter);
            this.formatters.Clear();
            this.formatters.Add(RazorSyntaxTag.BLOCK, new BlockFormatter(this.model, this.formatter));
        }
    }
}
