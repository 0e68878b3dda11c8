/*
 * Supplies JustCode custom classification tags for one text buffer on top of the lazy setup in
 * JcTaggerBase. Only providers that declare IJustCodeCustomClassificationTag are used. On each
 * refresh, every provider's underlinings in the file are mapped to snapshot spans and become tags,
 * and a span tracker is attached to each underlining. The spans from the last refresh are kept, so
 * an underlining change raises TagsChanged only for the old and new regions instead of the whole
 * buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using Microsoft.VisualStudio.Utilities;
using System.ComponentModel.Composition;
using Telerik.JustCode.BaseClassLibraryExtensions;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    public class JustCodeCustomClassificationTagger : JcTaggerBase, ITagger<IJustCodeCustomClassificationTag>
    {
        private TagSpanCollection<IJustCodeCustomClassificationTag> allTags;
        /// <summary>
        /// Holds the snapshot spans of the tags built by the most recent RefreshAllTags; the change
        /// handler uses it to find regions to redraw.
        /// </summary>
        private HashSet<SnapshotSpan> spans = new HashSet<SnapshotSpan>();

        #region .ctor
        public JustCodeCustomClassificationTagger(ITextBuffer textBuffer)
            : base(textBuffer)
        {
            Argument.MustNotBeNull(textBuffer, "textBuffer");

            allTags = new TagSpanCollection<IJustCodeCustomClassificationTag>();

            // Tries to set up right away; if JustCode is not started yet, each GetTags call
            // retries.
            this.EnsureInitializedAndJcRunning();
        }
        #endregion

        #region ITagger<IJustCodeCustomClassificationTag> implementation
        /// <summary>
        /// Uses the same checks as the base GetTags but returns the stored tag spans directly, with
        /// no cast.
        /// </summary>
        IEnumerable<ITagSpan<IJustCodeCustomClassificationTag>> ITagger<IJustCodeCustomClassificationTag>.GetTags(NormalizedSnapshotSpanCollection spans)
        {
            if (this.cleaned)
            {
                Logger.LogVerbose("Trying to get tags after JcTagger was disposed.");
                yield break;
            }

            var isJustCodeRunning = this.EnsureInitializedAndJcRunning();

            if (!isJustCodeRunning || this.tagProviders == null)
            {
                yield break;
            }

            foreach (var tag in this.allTags.IntersectWith(spans))
            {
                yield return tag;
            }
        }
        #endregion

        #region Private methods
        protected override IEnumerable<IJustCodeTagProvider> InitializeTagProviders(IJustCodeServiceContainer serviceContainer)
        {
            var taggers = serviceContainer.GetServices<IJustCodeTagProvider>();

            if (taggers != null)
            {
                // RefreshAllTags casts every provider kept here to
                // IJustCodeCustomClassificationTagProvider, so a provider declaring this tag type
                // without implementing that interface makes the cast throw.
                return taggers.Where(p => p.TagType.Equals(typeof(IJustCodeCustomClassificationTag)));
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Both collections are rebuilt from scratch. Underlinings with no convertible span, or
        /// whose provider returns a null tag, are skipped.
        /// </summary>
        protected override void RefreshAllTags()
        {
            allTags.Clear();
            this.spans.Clear();

            foreach (IJustCodeCustomClassificationTagProvider tagger in tagProviders.Cast<IJustCodeCustomClassificationTagProvider>())
            {
                var underliningsInFile = GetUnderlinings(tagger.UnderliningFilter);

                if (underliningsInFile != null)
                {
                    foreach (var underlining in underliningsInFile)
                    {
                        var snapshotSpan = GetSnapshotSpanForUnderlining(underlining);

                        if (snapshotSpan != null)
                        {
                            var tag = tagger.GetClassificationTag(underlining, openFile.FilePath);

                            if (tag != null)
                            {
                                tag.Span = snapshotSpan.Value;

                                // The tracker is created from the snapshot span that was just
                                // resolved for this underlining.
                                underlining.CodeSpanTracker = new UnderliningCodeSpanTracker(underlining, textBuffer, snapshotSpan.Value);

                                var tagSpan = new TagSpan<IJustCodeCustomClassificationTag>(snapshotSpan.Value, tag);

                                allTags.Add(tagSpan);

                                this.spans.Add(snapshotSpan.Value);
                            }
                        }
                    }
                }
            }
        }

        protected override void EditorServiceUnderliningsChanged(object sender, UnderliningsChangedEventArgs e)
        {
            if (string.Equals(e.FilePath.Path, this.GetFilePath(), StringComparison.OrdinalIgnoreCase) && this.initialized && this.tagProviders != null)
            {
                // The old spans are translated to the current snapshot before the refresh replaces
                // them. The union then covers regions that lost tags and regions that gained them.
                // For example, an old span 10–20 after five characters are inserted in front of it
                // becomes 15–25; together with a new span 40–50, that gives two events.
                var changedSpans = new HashSet<SnapshotSpan>(spans.Select(s => s.TranslateTo(textBuffer.CurrentSnapshot, SpanTrackingMode.EdgeExclusive)));
                RefreshAllTags();
                changedSpans.UnionWith(spans);
                if (changedSpans.Count != 0)
                {
                    OnTagsChanged(changedSpans);
                }
            }
        }

        #region CleanUp
        /// <summary>
        /// Releases the tag collection before the base teardown. After the base sets the cleaned
        /// flag, GetTags returns before touching the nulled fields.
        /// </summary>
        public override void CleanResources()
        {
            allTags.Dispose();
            allTags = null;
            spans = null;

            base.CleanResources();
        }
        #endregion
    }
}
