/*
 * Supplies tooltip content for one text buffer: at the session's trigger point it asks a tag
 * aggregator for tooltip tags and adds each tag's content to the session. When no earlier source
 * has contributed, it also reports the span the tooltip applies to, narrowed to the overlap of all
 * tag spans. Dispose sets a flag and disposes the aggregator; augmenting afterwards only logs an
 * error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.Language.Intellisense;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.QuickInfoProvider
{
    internal class JustCodeQuickInfoSource : IQuickInfoSource
    {
        private readonly ITextBuffer textBuffer;
        private readonly ITagAggregator<IJustCodeToolTipTag> aggregator;
        private bool disposed;

        public JustCodeQuickInfoSource(ITextBuffer textBuffer, ITagAggregator<IJustCodeToolTipTag> aggregator)
        {
            this.aggregator = aggregator;
            this.textBuffer = textBuffer;
        }

        public void AugmentQuickInfoSession(IQuickInfoSession session, IList<object> quickInfoContent, out ITrackingSpan applicableToSpan)
        {
            // Counted before this source adds anything, so only earlier sources' content
            // suppresses the span.
            bool preventUnderliningTooltip = quickInfoContent.Count > 0; // if another provider (smart tag provider) has added the toolip, we don't need to add the underlined span for it

            if (this.disposed)
            {
                Logger.LogError("Trying to access JustCodeQuickInfoSource after it is disposed");
                applicableToSpan = null;
                return;
            }

            SnapshotPoint? triggerPoint = (SnapshotPoint?)session.GetTriggerPoint(this.textBuffer.CurrentSnapshot);
            if (!triggerPoint.HasValue)
            {
                applicableToSpan = null;
                return;
            }

            Span? applicableSpan = null;
            foreach (IMappingTagSpan<IJustCodeToolTipTag> tag in this.aggregator.GetTags(new SnapshotSpan(triggerPoint.Value, triggerPoint.Value)))
            {
                if (!preventUnderliningTooltip)
                {
                    foreach (SnapshotSpan span in tag.Span.GetSpans(this.textBuffer))
                    {
                        // combine all span tags into one
                        applicableSpan = this.ChangeApplicableSpan(applicableSpan, span);
                    }
                }

                // Content goes in for every tag even when the span is not being built.
                quickInfoContent.Add(tag.Tag.ToolTipContent);
            }

            // With no tags the span stays null and the session gets no applicable span.
            if(!preventUnderliningTooltip && applicableSpan.HasValue)
            {
                applicableToSpan = this.textBuffer.CurrentSnapshot.CreateTrackingSpan(applicableSpan.Value, SpanTrackingMode.EdgeInclusive);
            }
            else
            {
                applicableToSpan = null;
            }
        }

        /// <summary>
        /// Narrows the running span to its overlap with the next: [10,20) then [15,30) gives
        /// [15,20); a disjoint [25,30) leaves [15,20); the first span is taken as is.
        /// </summary>
        private Span? ChangeApplicableSpan(Span? applicableSpan, SnapshotSpan span)
        {
            if (!applicableSpan.HasValue)
            {
                return span;
            }

            var start = Math.Max(applicableSpan.Value.Start, span.Start);
            var end = Math.Min(applicableSpan.Value.End, span.End);
            if (start <= end)
            {
                return Span.FromBounds(start, end);
            }
            else
            {
                return applicableSpan;
            }
        }

        public void Dispose()
        {
            // Set first so later calls return before touching the disposed aggregator.
            this.disposed = true;
            this.aggregator.Dispose();
        }
    }
}
