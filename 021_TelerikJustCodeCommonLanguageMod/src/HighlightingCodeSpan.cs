/*
 * Pairs a span with a highlighting kind and sorts by span start alone, so the kind and the span's
 * end never affect the order.
 */
namespace Telerik.JustCode.CommonLanguageModel
{
    public class HighlightingCodeSpan : System.IComparable<HighlightingCodeSpan>
    {
        public CodeSpan CodeSpan { get; set; }

        public HighlightingKind HighlightingKind { get; set; }

        public int CompareTo(HighlightingCodeSpan other)
        {
            return CodeSpan.StartLocation.CompareTo(other.CodeSpan.StartLocation);
        }
    }
}
