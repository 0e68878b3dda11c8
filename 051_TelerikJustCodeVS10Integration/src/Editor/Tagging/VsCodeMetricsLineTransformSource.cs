/*
 * Reserves blank space above each editor line that holds a code-metrics tag and draws the matching
 * adornment there. The editor calls GetLineTransform for every formatted line. That call moves
 * stored tag positions onto the newest snapshot, re-reads the tags on changed lines, and returns
 * the top space. OnLayoutChanged then creates, places or removes the adornments. When tags change
 * or an edit is still settling, PerformLayout marks the view for another layout without scrolling
 * it. The shared suspendTagChanges flag keeps tags that are still being re-checked after an edit
 * holding their space until a later layout pass settles them.
 */
namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Threading;
    using Telerik.JustCode.Common;
    using Editor;
    using Editor.Tagging.TagProviders;
    using Microsoft.VisualStudio.Text;
    using Microsoft.VisualStudio.Text.Editor;
    using Microsoft.VisualStudio.Text.Formatting;
    using Microsoft.VisualStudio.Text.Tagging;
    using Telerik.JustCode;

    /// <summary>
    /// Created once per view by the provider and owned by it, so OnTextViewClosed must run before
    /// the view goes away.
    /// </summary>
    public class VSCodeMetricsLineTransformSource : ILineTransformSource
    {
        public const string LayerName = "CodeMetricsLineTransformerAdornmentLayer";

        /// <summary>
        /// When false, lines get no extra space, and the list of tags is emptied.
        /// </summary>
        private bool isActive;
        /// <summary>
        /// Text height of the first visible line at the last refresh; a line whose height differs
        /// causes its adornment to be rebuilt at the new size.
        /// </summary>
        private double textHeight;
        private readonly IAdornmentLayer adornmentLayer;
        private ITagAggregator<IJustCodeCodeMetricsAdornmentTag> tagAggregator;
        private readonly IWpfTextView textView;
        /// <summary>
        /// One entry per tag the view has seen, in no particular order; each Position is an offset
        /// into currentSnapshot.
        /// </summary>
        private readonly List<VisibleTag> adornmentTags = new List<VisibleTag>();
        /// <summary>
        /// Non-null only while OnTagsChanged runs PerformLayout, so only lines formatted during
        /// that call are forced to re-read their tags.
        /// </summary>
        private NormalizedSpanCollection changedTagsSpans;
        /// <summary>
        /// Set when a layout pass finds tags still suspended or pending deletion, so another pass
        /// is needed.
        /// </summary>
        private bool updateLayout;
        /// <summary>
        /// Set from the moment GetLineTransform sees a new snapshot until PerformLayout or a
        /// settled OnLayoutChanged clears it.
        /// </summary>
        private bool suspendTagChanges;
        private IEnumerable<IJustCodeCodeMetricsAdornmentFactory> adornmentFactories;
        /// <summary>
        /// Snapshot that every VisibleTag.Position refers to; positions are mapped forward whenever
        /// this changes.
        /// </summary>
        private ITextSnapshot currentSnapshot;

        /// <summary>
        /// Subscribes to layout and tag events; OnTextViewClosed undoes both and disposes the
        /// aggregator.
        /// </summary>
        public VSCodeMetricsLineTransformSource(IWpfTextView textView, IViewTagAggregatorFactoryService factory)
        {
            this.textView = textView;
            this.adornmentLayer = this.textView.GetAdornmentLayer(VSCodeMetricsLineTransformSource.LayerName);
            this.textView.LayoutChanged += this.OnLayoutChanged;
            this.tagAggregator = factory.CreateTagAggregator<IJustCodeCodeMetricsAdornmentTag>(textView);
            this.tagAggregator.BatchedTagsChanged += this.OnTagsChanged;
            this.currentSnapshot = textView.TextSnapshot;
            // Leaves textHeight at 0 when the view has no formatted lines yet; the first real line
            // then just counts as a height change.
            this.RefreshLayoutInfo();
        }

        #region Properties

        public bool IsActive
        {
            get
            {
                return this.isActive;
            }

            set
            {
                // Acts only on a real change. Turning off removes every tag and adornment. Turning
                // on adds nothing here: tags come back as the editor formats lines and calls
                // GetLineTransform.
                if (this.isActive != value)
                {
                    this.isActive = value;
                    if (!this.isActive)
                    {
                        this.RemoveAdornments();
                    }
                }
            }
        }

        public Color CurrentFontColor { get; set; }

        #endregion

        public LineTransform GetLineTransform(ITextViewLine line, double yPosition, ViewRelativePosition placement)
        {
            if (!this.IsActive)
            {
                // No top or bottom space and a vertical scale of 1, so the line is laid out
                // unchanged.
                return new LineTransform(0, 0, 1);
            }

            // An edit produced a new snapshot. Each stored position is mapped forward, and a tag
            // whose point cannot be mapped is marked for deletion. With the suspend flag set,
            // marked tags still reserve their space until a layout pass settles them.
            if (this.currentSnapshot != line.Snapshot)
            {
                this.suspendTagChanges = true;

                foreach (VisibleTag visTag in this.adornmentTags)
                {
                    var newSnapshotPoint = this.textView.BufferGraph.MapUpToSnapshot(
                        new SnapshotPoint(this.currentSnapshot, visTag.Position),
                        PointTrackingMode.Negative,
                        PositionAffinity.Predecessor,
                        line.Snapshot);

                    if (newSnapshotPoint.HasValue)
                    {
                        visTag.Position = newSnapshotPoint.Value.Position;
                    }
                    else
                    {
                        visTag.NeedsToBeDeleted = true;
                    }
                }

                this.currentSnapshot = line.Snapshot;
            }

            // The line's extent in the current snapshot, used to query the aggregator for this
            // line's tags.
            var lineSpans = line.ExtentAsMappingSpan.GetSpans(this.currentSnapshot);

            // Only reformatted lines, or lines touching spans whose tags changed, re-read their
            // tags. Every tag on the line is first marked for deletion, and the renew step unmarks
            // the ones still reported, so tags that disappeared stay marked and are removed later.
            if (line.Change == TextViewLineChange.NewOrReformatted ||
                this.changedTagsSpans != null && this.IntersectsWith(this.changedTagsSpans, line.Extent))
            {
                this.MarkTagsForDeletion(line);

                this.RenewCurrentlyVisibleAdornmentTags(line, lineSpans);
            }

            return this.GetLineTransform(line);
        }

        /// <summary>
        /// Runs when the view closes. Exceptions are logged rather than thrown, so closing
        /// continues even if cleanup fails.
        /// </summary>
        internal void OnTextViewClosed()
        {
            try
            {
                this.tagAggregator.BatchedTagsChanged -= this.OnTagsChanged;
                this.textView.LayoutChanged -= this.OnLayoutChanged;

                this.RemoveAdornments();

                this.tagAggregator.Dispose();
                this.tagAggregator = null;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        private void RefreshLayoutInfo()
        {
            // Returns without changing textHeight while the view has no lines or no visible line.
            var viewLines = this.textView.TextViewLines;
            if (viewLines == null)
            {
                return;
            }

            var firstVisibleLine = viewLines.FirstVisibleLine;
            if (firstVisibleLine == null)
            {
                return;
            }

            this.textHeight = firstVisibleLine.TextHeight;
        }

        private void EnsureAdronmentFactories()
        {
            // Looked up once and cached, even if the sequence is empty.
            if (this.adornmentFactories == null)
            {
                this.adornmentFactories = JustCodeApplication.Instance.ServiceContainer.GetServices<IJustCodeCodeMetricsAdornmentFactory>();
            }
        }

        /// <summary>
        /// Linear scan; returns on the first span that overlaps.
        /// </summary>
        private bool IntersectsWith(NormalizedSpanCollection invalidatedSpans, SnapshotSpan span)
        {
            for (var i = 0; i < invalidatedSpans.Count; i++)
            {
                if (invalidatedSpans[i].IntersectsWith(span))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Asks each factory in turn and returns the first non-null adornment; returns null when
        /// none produces one.
        /// </summary>
        private UIElement GetAdornment(IJustCodeCodeMetricsAdornmentTag tag, double textHeight)
        {
            this.EnsureAdronmentFactories();

            foreach (var factory in this.adornmentFactories)
            {
                var adornment = factory.GenerateAdornment(tag, textHeight, this.CurrentFontColor);
                if (adornment != null)
                {
                    return adornment;
                }
            }

            return null;
        }

        /// <summary>
        /// The top space is the largest height among the line's counted tags, not their sum. For
        /// example, two tags on a line of text height 15 give 15. A tag counts unless it is
        /// suspended, or unless it is marked for deletion while no edit is settling. Each counted
        /// tag's Height is set here, and OnLayoutChanged later uses it to size and place the
        /// adornment.
        /// </summary>
        private LineTransform GetLineTransform(ITextViewLine line)
        {
            var verticalTranslation = 0.0;
            foreach (var visTag in this.adornmentTags)
            {
                if (!visTag.SuspendCreation && (this.suspendTagChanges || !visTag.NeedsToBeDeleted) &&
                    line.ContainsBufferPosition(new SnapshotPoint(this.currentSnapshot, visTag.Position)))
                {
                    visTag.Height = line.TextHeight;
                    verticalTranslation = Math.Max(verticalTranslation, visTag.Height);
                }
            }

            return new LineTransform(verticalTranslation, 0, 1);
        }

        /// <summary>
        /// Matches aggregator tags to stored ones by == on the tag object and iterates over a copy.
        /// A new tag created during an edit is suspended, so it reserves no space until
        /// PerformLayout releases it. A known tag is unmarked and moved to the start of its first
        /// span.
        /// </summary>
        private void RenewCurrentlyVisibleAdornmentTags(ITextViewLine line, NormalizedSnapshotSpanCollection spans)
        {
            foreach (var tag in this.tagAggregator.GetTags(spans))
            {
                var tagSpans = tag.Span.GetSpans(line.Snapshot);

                if (tagSpans.Count > 0)
                {
                    var startSpan = tagSpans[0];
                    var start = (int)startSpan.Start;
                    var visibleTag = this.adornmentTags.ToList().Find(t => tag.Tag == t.Tag);
                    if (visibleTag == null)
                    {
                        visibleTag = new VisibleTag(start, tag.Tag)
                        {
                            SuspendCreation = this.suspendTagChanges
                        };

                        this.adornmentTags.Add(visibleTag);
                    }
                    else
                    {
                        visibleTag.NeedsToBeDeleted = false;
                        visibleTag.Position = start;
                    }
                }
            }
        }

        /// <summary>
        /// Marks every stored tag whose position lies on this line in the current snapshot.
        /// </summary>
        private void MarkTagsForDeletion(ITextViewLine line)
        {
            foreach (VisibleTag visTag in this.adornmentTags)
            {
                if (line.ContainsBufferPosition(new SnapshotPoint(this.currentSnapshot, visTag.Position)))
                {
                    visTag.NeedsToBeDeleted = true;
                }
            }
        }

        /// <summary>
        /// ExistsInAdornmentLayer is set even when no factory produced an adornment, so creation is
        /// not retried on every layout.
        /// </summary>
        internal class VisibleTag
        {
            public VisibleTag(int position, IJustCodeCodeMetricsAdornmentTag tag)
            {
                this.Position = position;
                this.Tag = tag;
            }

            public IJustCodeCodeMetricsAdornmentTag Tag { get; private set; }

            public bool SuspendCreation { get; set; }

            public UIElement Adornment { get; set; }

            public int Position { get; set; }

            public double Height { get; set; }

            public bool ExistsInAdornmentLayer { get; set; }

            public bool NeedsToBeDeleted { get; set; }
        }

        /// <summary>
        /// Maps every changed span onto the view's current snapshot, stores them for
        /// GetLineTransform, and forces a layout. The finally block clears the spans even if layout
        /// throws.
        /// </summary>
        private void OnTagsChanged(object sender, BatchedTagsChangedEventArgs e)
        {
            if (this.textView.IsClosed || !this.IsActive)
            {
                return;
            }

            if (e.Spans.Count > 0)
            {
                this.currentSnapshot = this.textView.TextSnapshot;

                List<Span> spans = new List<Span>();
                foreach (IMappingSpan span in e.Spans)
                {
                    foreach (var sSpan in span.GetSpans(this.currentSnapshot))
                    {
                        spans.Add(sSpan);
                    }
                }

                try
                {
                    this.updateLayout = true;

                    this.changedTagsSpans = new NormalizedSpanCollection(spans);

                    this.PerformLayout();
                }
                finally
                {
                    this.changedTagsSpans = null;
                }
            }
        }

        /// <summary>
        /// Runs only when a pass was requested. If an edit was settling, tags marked for deletion
        /// are dropped and suspended tags are released; the loop goes backwards because RemoveTagAt
        /// shifts later indices.
        /// </summary>
        private void PerformLayout()
        {
            if (!this.textView.IsClosed && this.updateLayout && this.IsActive)
            {
                this.updateLayout = false;

                if (this.suspendTagChanges)
                {
                    this.suspendTagChanges = false;

                    for (var i = this.adornmentTags.Count - 1; i >= 0; i--)
                    {
                        if (!this.adornmentTags[i].NeedsToBeDeleted)
                        {
                            this.adornmentTags[i].SuspendCreation = false;
                        }
                        else
                        {
                            this.RemoveTagAt(i);
                        }
                    }
                }

                // Re-displays the first visible line at its current offset, which forces a new
                // layout without scrolling. For example, a line top of 95 with a viewport top of
                // 100 gives -5, so the line stays 5 pixels above the viewport.
                var firstVisibleLine = this.textView.TextViewLines.FirstVisibleLine;
                var difference = firstVisibleLine.TextTop - this.textView.ViewportTop;
                this.textView.DisplayTextLineContainingBufferPosition(firstVisibleLine.Start, difference, ViewRelativePosition.Top);
            }
        }

        /// <summary>
        /// Goes backwards so removal does not skip entries.
        /// </summary>
        private void RemoveAdornments()
        {
            for (var i = this.adornmentTags.Count - 1; i >= 0; i--)
            {
                this.RemoveTagAt(i);
            }
        }

        /// <summary>
        /// Walks the tags backwards. A tag whose line is off screen is dropped entirely and is
        /// found again when its line is formatted. A tag that is suspended, or marked while an edit
        /// is settling, defers work to another pass. Otherwise the adornment is created once,
        /// rebuilt when the line height differs from textHeight, and placed on its line.
        /// </summary>
        private void OnLayoutChanged(object sender, TextViewLayoutChangedEventArgs e)
        {
            if (!this.IsActive)
            {
                return;
            }

            this.updateLayout = false;
            this.currentSnapshot = this.textView.TextSnapshot;

            for (var i = this.adornmentTags.Count - 1; i >= 0; i--)
            {
                var visibleTag = this.adornmentTags[i];
                if (!visibleTag.NeedsToBeDeleted)
                {
                    var position = new SnapshotPoint(this.currentSnapshot, visibleTag.Position);
                    var line = this.textView.TextViewLines.GetTextViewLineContainingBufferPosition(position);
                    if (line == null)
                    {
                        this.RemoveTagAt(i);
                        continue;
                    }

                    if (visibleTag.SuspendCreation)
                    {
                        this.updateLayout = true;
                        continue;
                    }

                    if (this.IsLayoutPrimeInfoChanged(line.TextHeight))
                    {
                        this.RemoveAdornment(visibleTag);
                    }

                    if (!visibleTag.ExistsInAdornmentLayer)
                    {
                        visibleTag.ExistsInAdornmentLayer = true;
                        var adornment = this.GetAdornment(visibleTag.Tag, visibleTag.Height);
                        if (adornment != null)
                        {
                            visibleTag.Adornment = adornment;

                            this.adornmentLayer.AddAdornment(AdornmentPositioningBehavior.OwnerControlled, null, null, visibleTag.Adornment, null);
                        }
                    }

                    if (visibleTag.Adornment != null)
                    {
                        this.PositionAndScaleTag(line, position, visibleTag);
                    }
                }
                else if (!this.suspendTagChanges)
                {
                    this.RemoveTagAt(i);
                }
                else
                {
                    this.updateLayout = true;
                }
            }

            // Nothing was deferred, so the edit has settled and the suspend flag can be cleared.
            if (!this.updateLayout)
            {
                this.suspendTagChanges = false;
                return;
            }

            // Queues PerformLayout on the view's dispatcher so it runs after this layout finishes;
            // textHeight is refreshed only on this path and in the constructor.
            Dispatcher dispatcher = this.textView.VisualElement.Dispatcher;
            dispatcher.BeginInvoke(new Action(() =>
                {
                    this.PerformLayout();
                }), DispatcherPriority.Normal);

            this.RefreshLayoutInfo();
        }

        private bool IsLayoutPrimeInfoChanged(double textHeight)
        {
            // Exact comparison, so any change in text height counts.
            return !(this.textHeight == textHeight);
        }

        private void PositionAndScaleTag(IWpfTextViewLine line, SnapshotPoint position, VisibleTag tag)
        {
            var horizontalOffset = this.GetHorizontalOffset(line, position);
            var verticalOffset = this.GetVerticalOffset(line, tag.Height);

            // X scale 1, Y scale taken from the line's transform, translated to the character's
            // left edge and to a point above the text.
            tag.Adornment.RenderTransform = new MatrixTransform(1, 0, 0, line.LineTransform.VerticalScale, horizontalOffset, verticalOffset);
            tag.Adornment.RenderTransform.Freeze();
        }

        private double GetHorizontalOffset(ITextViewLine line, SnapshotPoint position)
        {
            return line.GetCharacterBounds(position).Left;
        }

        private double GetVerticalOffset(ITextViewLine line, double tagHeight)
        {
            var originalAdornmentHeight = tagHeight;
            // For example, a TextTop of 200, a tag height of 15 and a scale of 1 give 185, which
            // is the top of the space reserved above the text.
            var verticalOffset = line.TextTop - originalAdornmentHeight * line.LineTransform.VerticalScale;
            return verticalOffset;
        }

        /// <summary>
        /// Drops the list entry first, then the adornment, if any.
        /// </summary>
        private void RemoveTagAt(int i)
        {
            var visibleTag = this.adornmentTags[i];
            this.adornmentTags.RemoveAt(i);
            this.RemoveAdornment(visibleTag);
        }

        /// <summary>
        /// Clears ExistsInAdornmentLayer even when no adornment was made, so a later layout can try
        /// to create it again.
        /// </summary>
        private void RemoveAdornment(VisibleTag tag)
        {
            if (tag.ExistsInAdornmentLayer)
            {
                if (tag.Adornment != null)
                {
                    this.adornmentLayer.RemoveAdornment(tag.Adornment);

                    // Also passes the removed adornment to the tag's own Remove method.
                    tag.Tag.Remove(tag.Tag, tag.Adornment);
                }

                tag.ExistsInAdornmentLayer = false;
            }
        }
    }
}
