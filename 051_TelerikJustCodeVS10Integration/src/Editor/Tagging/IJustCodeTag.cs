/*
 * Base editor tag: a settable snapshot span plus the tracking mode for carrying that span across
 * edits.
 */
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using System;
namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    public interface IJustCodeTag : ITag
    {
        SnapshotSpan Span { get; set; }
        SpanTrackingMode SpanTrackingMode { get; }
    }
}
