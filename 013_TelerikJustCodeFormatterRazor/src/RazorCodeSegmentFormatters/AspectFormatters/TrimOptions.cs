/*
 * Chooses which side of a node's content a trim applies to.
 */
namespace Telerik.JustCode.Formatter.Razor.RazorCodeSegmentFormatters.AspectFormatters {
    internal enum TrimOptions {
        TrimLeft,
        TrimRight,
        TrimAll
    }
}
