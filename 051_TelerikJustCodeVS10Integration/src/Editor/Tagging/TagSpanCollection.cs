/*
 * Stores tag spans in an interval tree keyed by their start and end positions at the time they are
 * added, keeps a separate count, and answers range queries for requested spans.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using Telerik.JustCode.BaseClassLibraryExtensions;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    public class TagSpanCollection<T> : IDisposable where T : IJustCodeTag
    {
        private IntervalTree<ITagSpan<T>> tagSpans;
        private int count;

        public TagSpanCollection()
        {
            this.tagSpans = new IntervalTree<ITagSpan<T>>();
            this.count = 0;
        }

        public int Count
        {
            get { return this.count; }
        }

        public void Add(ITagSpan<T> tagSpan)
        {
            int start, end;
            start = tagSpan.Span.Start.Position;
            end = tagSpan.Span.End.Position;

            // Positions come from the tag's own snapshot and are never updated; later edits are
            // handled only by translation at query time.
            tagSpans.Add(start, end, tagSpan);
            this.count++;
        }

        public void Clear()
        {
            tagSpans.Clear();
            this.count = 0;
        }

        public IEnumerable<ITagSpan<T>> IntersectWith(NormalizedSnapshotSpanCollection spans)
        {
            foreach (var span in spans)
            {
                foreach (var val in this.tagSpans.GetValuesOfIntervalsIntersectingWith(new Interval(span.Start.Position, span.End.Position)))
                {
                    // Matching uses the stored positions. For example, a tag added at 10..20 and
                    // matched by a query span 15..30 in another snapshot is translated with its
                    // own tracking mode into that snapshot. A tag that intersects several
                    // requested spans is yielded once for each span.
                    if (val.Span.Snapshot != span.Snapshot)
                    {
                        yield return new TagSpan<T>(val.Span.TranslateTo(span.Snapshot, val.Tag.SpanTrackingMode), val.Tag);
                    }
                    else
                    {
                        yield return val;
                    }
                }
            }
        }

        public void Dispose()
        {
            // After Dispose the tree is null, so the collection must not be used again.
            this.tagSpans = null;
        }
    }
}
