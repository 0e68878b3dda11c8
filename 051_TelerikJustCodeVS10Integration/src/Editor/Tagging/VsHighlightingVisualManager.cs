/*
 * Draws JustCode adornments for IJustCodeAdornmentTag tags on the view's "JustCodeAdornmentLayer".
 * While IsActive is true, each layout change or batched tag change clears the layer and redraws
 * against the whole snapshot. Each tag in the formatted lines is mapped to view snapshot spans,
 * and each span gets a TagGeometry with corner points, marker geometry, char width and line
 * height. Every registered adornment factory may then add one adornment for it, styled from the
 * editor format map. Turning IsActive off clears the layer, and closing the view removes the
 * handlers and disposes the aggregator.
 */
using System.Collections.Generic;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Classification;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using Telerik.JustCode.Common;
using System.Windows;
using Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    class VsHighlightingVisualManager
    {
        public const string VsHighlightingVisualManagerName = "VsHighlightingVisualManager";
        
        private readonly IAdornmentLayer adornmentLayer;
        private readonly IEditorFormatMap formatMap;
        private ITagAggregator<IJustCodeAdornmentTag> tagAggregator;
        /// <summary>
        /// Fetched from the service container by the first redraw and kept. It is fetched again on
        /// each redraw while it is still null.
        /// </summary>
        private IEnumerable<IJustCodeAdornmentFactory> adornmentFactories;
        private readonly IWpfTextView textView;
        private bool active;

        public bool IsActive
        {
            get
            {
                return this.active;
            }

            // Only a real change acts. Switching to false clears the layer at once; switching to
            // true draws nothing until the next layout or tag change.
            set
            {
                if (this.active != value)
                {
                    this.active = value;

                    if (!this.active)
                    {
                        this.adornmentLayer.RemoveAllAdornments();
                    }
                }
            }
        }

        internal VsHighlightingVisualManager(IWpfTextView textView, IViewTagAggregatorFactoryService tagAggregatorFactoryService, IEditorFormatMapService formatMap)
        {
            this.textView = textView;
            this.formatMap = formatMap.GetEditorFormatMap(this.textView);
            this.adornmentLayer = this.textView.GetAdornmentLayer("JustCodeAdornmentLayer");

            this.textView.LayoutChanged += this.OnLayoutChanged;
            this.textView.Closed += this.OnTextViewClosed;

            tagAggregator = tagAggregatorFactoryService.CreateTagAggregator<IJustCodeAdornmentTag>(textView);
            // The batched event delivers a group of tag changes in one notification, so each
            // notification causes a single full redraw.
            tagAggregator.BatchedTagsChanged += OnTagsChanged;
        }

        private void EnsureAdronmentFactories()
        {
            if (adornmentFactories == null)
            {
                adornmentFactories = JustCodeApplication.Instance.ServiceContainer.GetServices<IJustCodeAdornmentFactory>();
            }
        }

        internal void OnLayoutChanged(object sender, TextViewLayoutChangedEventArgs e)
        {
            if (this.IsActive)
            {
                try
                {
                    this.adornmentLayer.RemoveAllAdornments();
                    // Old adornments are removed first so they don't stack. The whole snapshot is
                    // passed as the redraw set, so every tag in the formatted lines passes the
                    // intersection test in CreateBlockAdornments.
                    this.RedrawAdornments(new NormalizedSnapshotSpanCollection(new SnapshotSpan(textView.TextSnapshot, 0, textView.TextSnapshot.Length)));
                }
                catch (System.Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        private void OnTagsChanged(object sender, BatchedTagsChangedEventArgs e)
        {
            if (IsActive)
            {
                try
                {
                    adornmentLayer.RemoveAllAdornments();
                    RedrawAdornments(new NormalizedSnapshotSpanCollection(new SnapshotSpan(textView.TextSnapshot, 0, textView.TextSnapshot.Length)));
                }
                catch(System.Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        private void RedrawAdornments(NormalizedSnapshotSpanCollection newOrReformattedSpans)
        {
            this.EnsureAdronmentFactories();

            // Nothing is drawn when the view has no formatted lines yet, is closed, or no
            // factories were found.
            if (textView.TextViewLines != null && !this.textView.IsClosed && adornmentFactories != null)
            {
                // Only tags overlapping the formatted lines are requested, so text outside them
                // gets no adornments.
                var tags = tagAggregator.GetTags(textView.TextViewLines.FormattedSpan);

                foreach (var tagSpan in tags)
                {
                    CreateBlockAdornments(tagSpan, newOrReformattedSpans);
                }
            }
        }

        private void CreateBlockAdornments(IMappingTagSpan<IJustCodeAdornmentTag> tag, NormalizedSnapshotSpanCollection newOrReformattedSpans)
        {
            // A mapping span can map to zero, one or several spans in the view snapshot; zero
            // means nothing is drawn for this tag.
            var tagSpans = tag.Span.GetSpans(textView.TextSnapshot);

            if (tagSpans.Count > 0)
            {
                var bufferStart = textView.BufferGraph.MapUpToSnapshot(tag.Tag.Span.Start, PointTrackingMode.Positive, PositionAffinity.Predecessor, textView.TextSnapshot);
                var bufferEnd = textView.BufferGraph.MapUpToSnapshot(tag.Tag.Span.End, PointTrackingMode.Positive, PositionAffinity.Predecessor, textView.TextSnapshot);

                // If either end of the tag's own Span cannot be mapped up to the view snapshot,
                // the whole tag is skipped.
                if (bufferStart.HasValue && bufferEnd.HasValue)
                {
                    foreach (var snapshotSpan in tagSpans)
                    {
                        // Keeps only the spans that touch the redraw set.
                        if (newOrReformattedSpans.IntersectsWith(new NormalizedSnapshotSpanCollection(snapshotSpan)))
                        {
                            var startPoint = new SnapshotPoint(textView.TextSnapshot, snapshotSpan.Start.Position);
                            var endPoint = new SnapshotPoint(textView.TextSnapshot, snapshotSpan.End.Position);

                            var topLine = textView.TextViewLines.GetTextViewLineContainingBufferPosition(startPoint);
                            var bottomLine = textView.TextViewLines.GetTextViewLineContainingBufferPosition(endPoint);

                            double top = 0.0;

                            // A start outside the formatted lines puts top one line above the
                            // viewport, so the block runs past the visible edge. For example,
                            // ViewportTop 200 and LineHeight 16 give 184. The bottom works the
                            // same way: ViewportBottom 800 gives 816.
                            if (topLine == null)
                            {
                                top = textView.ViewportTop - textView.LineHeight;
                            }
                            else
                            {
                                var bounds = topLine.GetCharacterBounds(startPoint);
                                top = bounds.Top;
                            }

                            double bottom = 0.0;

                            if (bottomLine == null)
                            {
                                bottom = textView.ViewportBottom + textView.LineHeight;
                            }
                            else
                            {
                                var bounds = bottomLine.GetCharacterBounds(endPoint);
                                bottom = bounds.Bottom;
                            }

                            // Horizontal bounds use the view's own line lookup; when a line is not
                            // found, that coordinate stays 0.
                            var lastCollapsedLine = textView.GetTextViewLineContainingBufferPosition(endPoint);
                            var firstCollapsedLine = textView.GetTextViewLineContainingBufferPosition(startPoint);
                            double minLeft = 0.0;
                            if (firstCollapsedLine != null)
                            {
                                var bounds = firstCollapsedLine.GetCharacterBounds(startPoint);
                                minLeft = bounds.Left;
                            }

                            double maxRight = 0.0;
                            if (lastCollapsedLine != null)
                            {
                                var bounds = lastCollapsedLine.GetCharacterBounds(endPoint);
                                // maxRight is the left edge of the character at the span end,
                                // which is the x where that end position lies.
                                maxRight = bounds.Left;
                            }

                            // LineHeight is truncated by the int cast, so 15.96 becomes 15.
                            // CharWidth falls back to 10.0 when the start line is not found.
                            var geometry = new TagGeometry { 
                                Tag = tag.Tag, 
                                StartPoint = new Point(minLeft, top), 
                                EndPoint = new Point(maxRight, bottom),
                                BufferSpan = snapshotSpan,
                                // Setting the width of the char because of the compatibility with the indentation
                                // where the base indentation is the width of the char sent by the tag
                                CharWidth = firstCollapsedLine != null ? firstCollapsedLine.VirtualSpaceWidth : 10.0,
                                Geometry = textView.TextViewLines.GetMarkerGeometry(snapshotSpan),
                                LineHeight = (int)this.textView.LineHeight
                            };

                            
                            // Every factory receives the same geometry, and each non-null result
                            // becomes a separate adornment.
                            foreach (var adornmentFactory in this.adornmentFactories)
                            {
                                CodeFormatDefinition format = null;

                                // Factories without a FormatDefinition receive a null format.
                                if (adornmentFactory.FormatDefinition != null)
                                {
                                    format = GetFormatDefinition(formatMap, adornmentFactory.FormatDefinition.Name);
                                }

                                var adornment = adornmentFactory.GenerateAdornment(geometry, format);

                                if (adornment != null)
                                    adornmentLayer.AddAdornment(AdornmentPositioningBehavior.OwnerControlled, geometry.BufferSpan, geometry.Tag, adornment, null);                                
                            }
                        }
                    }
                }
            }
        }        

        /// <summary>
        /// After this runs, tagAggregator is null and the view's layout and close events no longer
        /// reach this manager.
        /// </summary>
        private void OnTextViewClosed(object sender, System.EventArgs e)
        {
            try
            {
                this.textView.LayoutChanged -= this.OnLayoutChanged;
                this.textView.Closed -= this.OnTextViewClosed;

                tagAggregator.Dispose();
                tagAggregator.BatchedTagsChanged -= OnTagsChanged;
                tagAggregator = null;
            }
            catch(System.Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        private CodeFormatDefinition GetFormatDefinition(IEditorFormatMap formatMap, string name)
        {
            // Only colors present in the map entry are copied, so a name with neither key yields a
            // definition with both colors unset. A stored value that is not a Color makes the cast
            // throw.
            CodeFormatDefinition def = new CodeFormatDefinition(name);
            ResourceDictionary properties = formatMap.GetProperties(name);
            if (properties.Contains("ForegroundColor"))
            {
                def.ForegroundColor = (System.Windows.Media.Color?)properties["ForegroundColor"];
            }
            if (properties.Contains("BackgroundColor"))
            {                
                def.BackgroundColor = (System.Windows.Media.Color?)properties["BackgroundColor"];
            }
            return def;
        }
    }
}
