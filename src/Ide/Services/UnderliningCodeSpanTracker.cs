using Microsoft.VisualStudio.Text;

namespace Telerik.JustCode.Services
{
    /// <summary>
    /// The span of an underlining in an editor's buffer, followed through the buffer's changes.
    /// </summary>
    public class UnderliningCodeSpanTracker
    {
        public UnderliningCodeSpanTracker(EditorUnderlining underlining, ITextBuffer textBuffer, SnapshotSpan span)
        {
            this.Underlining = underlining;
            this.TrackingSpan = span.Snapshot.CreateTrackingSpan(span.Span, SpanTrackingMode.EdgeExclusive);
        }

        public EditorUnderlining Underlining { get; private set; }

        public ITrackingSpan TrackingSpan { get; private set; }
    }
}
