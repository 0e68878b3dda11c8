/*
 * Collects JustCode tags of six kinds for one text buffer and serves each kind through its own
 * ITagger interface. On refresh, each tag provider's underlinings are mapped to snapshot spans and
 * turned into tags by that provider. Each tag is stored in the bucket keyed by the provider's
 * TagType, and each GetTags call hands that bucket to the base class. After CleanResources the
 * buckets are gone and every GetTags returns an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Tagging;
using Telerik.JustCode.BaseClassLibraryExtensions;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging
{
    public class JcBatchedTagger :
        JcTaggerBase,
        ITagger<IJustCodeAdornmentTag>,
        ITagger<IJustCodeGlyphTag>,
        ITagger<IJustCodeErrorTag>,
        ITagger<IJCOutliningRegionTag>,
        ITagger<IJustCodeTextMarkerTag>,
        ITagger<IJustCodeCodeMetricsAdornmentTag>
    {
        /// <summary>
        /// There is one interval-indexed bucket for each served tag interface. A provider's TagType
        /// selects its bucket, so it must be one of the six keys added in the constructor, or the
        /// indexer throws KeyNotFoundException.
        /// </summary>
        private Dictionary<Type, TagSpanCollection<IJustCodeTag>> tagTypeToTags;

        public JcBatchedTagger(ITextBuffer buffer)
            : base(buffer)
        {
            this.tagTypeToTags = new Dictionary<Type, TagSpanCollection<IJustCodeTag>>();
            this.tagTypeToTags.Add(typeof(IJustCodeGlyphTag), new TagSpanCollection<IJustCodeTag>());
            this.tagTypeToTags.Add(typeof(IJustCodeErrorTag), new TagSpanCollection<IJustCodeTag>());
            this.tagTypeToTags.Add(typeof(IJCOutliningRegionTag), new TagSpanCollection<IJustCodeTag>());
            this.tagTypeToTags.Add(typeof(IJustCodeTextMarkerTag), new TagSpanCollection<IJustCodeTag>());
            this.tagTypeToTags.Add(typeof(IJustCodeAdornmentTag), new TagSpanCollection<IJustCodeTag>());
            this.tagTypeToTags.Add(typeof(IJustCodeCodeMetricsAdornmentTag), new TagSpanCollection<IJustCodeTag>());

            // All six buckets exist before the base initialization call, so anything reached from
            // it that indexes them by type finds every key.
            base.EnsureInitializedAndJcRunning();
        }

        /// <summary>
        /// Takes every registered tag provider except those whose TagType is the classification,
        /// custom classification or tool-tip tag type, since none of these has a bucket here. If
        /// the container returns null, null is returned too.
        /// </summary>
        protected override IEnumerable<IJustCodeTagProvider> InitializeTagProviders(IJustCodeServiceContainer serviceContainer)
        {
            var providers = serviceContainer.GetServices<IJustCodeTagProvider>();
            if (providers != null)
            {
                return providers.Where(p => !p.TagType.Equals(typeof(IJustCodeClassificationTag)) && !p.TagType.Equals(typeof(IJustCodeCustomClassificationTag)) && !p.TagType.Equals(typeof(IJustCodeToolTipTag)));
            }

            return null;
        }

        IEnumerable<ITagSpan<IJustCodeGlyphTag>> ITagger<IJustCodeGlyphTag>.GetTags(NormalizedSnapshotSpanCollection spans)
        {
            // The dictionary is null only after CleanResources, so a query on a cleaned-up tagger
            // gets no tags instead of a NullReferenceException.
            if (this.tagTypeToTags == null)
            {
                return Enumerable.Empty<ITagSpan<IJustCodeGlyphTag>>();
            }

            return this.GetTags<IJustCodeGlyphTag>(spans, this.tagTypeToTags[typeof(IJustCodeGlyphTag)]);
        }

        IEnumerable<ITagSpan<IJustCodeErrorTag>> ITagger<IJustCodeErrorTag>.GetTags(NormalizedSnapshotSpanCollection spans)
        {
            if (this.tagTypeToTags == null)
            {
                return Enumerable.Empty<ITagSpan<IJustCodeErrorTag>>();
            }

            return this.GetTags<IJustCodeErrorTag>(spans, this.tagTypeToTags[typeof(IJustCodeErrorTag)]);
        }

        IEnumerable<ITagSpan<IJCOutliningRegionTag>> ITagger<IJCOutliningRegionTag>.GetTags(NormalizedSnapshotSpanCollection spans)
        {
            if (this.tagTypeToTags == null)
            {
                return Enumerable.Empty<ITagSpan<IJCOutliningRegionTag>>();
            }

            return this.GetTags<IJCOutliningRegionTag>(spans, this.tagTypeToTags[typeof(IJCOutliningRegionTag)]);
        }

        IEnumerable<ITagSpan<IJustCodeTextMarkerTag>> ITagger<IJustCodeTextMarkerTag>.GetTags(NormalizedSnapshotSpanCollection spans)
        {
            if (this.tagTypeToTags == null)
            {
                return Enumerable.Empty<ITagSpan<IJustCodeTextMarkerTag>>();
            }

            return this.GetTags<IJustCodeTextMarkerTag>(spans, this.tagTypeToTags[typeof(IJustCodeTextMarkerTag)]);
        }

        /// <summary>
        /// Adornment tags are the one kind exposed through a public GetTags. The other kinds are
        /// reachable only through their explicit interface implementations, so calling GetTags on a
        /// JcBatchedTagger reference returns adornment tags.
        /// </summary>
        public IEnumerable<ITagSpan<IJustCodeAdornmentTag>> GetTags(NormalizedSnapshotSpanCollection spans)
        {
            if (this.tagTypeToTags == null)
            {
                return Enumerable.Empty<ITagSpan<IJustCodeAdornmentTag>>();
            }

            return this.GetTags<IJustCodeAdornmentTag>(spans, this.tagTypeToTags[typeof(IJustCodeAdornmentTag)]);
        }

        IEnumerable<ITagSpan<IJustCodeCodeMetricsAdornmentTag>> ITagger<IJustCodeCodeMetricsAdornmentTag>.GetTags(NormalizedSnapshotSpanCollection spans)
        {
            if (this.tagTypeToTags == null)
            {
                return Enumerable.Empty<ITagSpan<IJustCodeCodeMetricsAdornmentTag>>();
            }

            return this.GetTags<IJustCodeCodeMetricsAdornmentTag>(spans, this.tagTypeToTags[typeof(IJustCodeCodeMetricsAdornmentTag)]);
        }

        protected override void RefreshAllTags()
        {
            // Every bucket is emptied first, so a refresh rebuilds all tags from scratch, and tags
            // of underlinings that no longer exist disappear.
            foreach (var type in this.tagTypeToTags.Keys)
            {
                this.tagTypeToTags[type].Clear();
            }

            foreach (var tagProvider in this.tagProviders)
            {
                var underlinings = this.GetUnderlinings(tagProvider.UnderliningFilter);

                if (underlinings == null)
                {
                    continue;
                }

                if (Logger.IsVerboseEnabled)
                {
                    // Counting enumerates the underlinings a second time, so it happens only when
                    // verbose logging is on.
                    int structuralHighlightingCount = underlinings.Count(underlining => underlining.Kind == EditorUnderliningKind.StructuralHighlighting);
                    Logger.LogVerbose("JcTagger RefreshAllTags: StructuralHighlightings count {0}", structuralHighlightingCount);
                }

                foreach (var underlining in underlinings)
                {
                    SnapshotSpan? span = GetSnapshotSpanForUnderlining(underlining);
                    if (!span.HasValue)
                    {
                        // Underlinings that cannot be mapped to a span in the buffer are skipped,
                        // as are those for which the provider returns no tag.
                        continue;
                    }

                    IJustCodeTag tag = tagProvider.GetTag(underlining, openFile.FilePath);
                    if (tag == null)
                    {
                        continue;
                    }

                    tag.Span = span.Value;
                    // The tag's span and the underlining's new tracker both come from the same
                    // resolved span, which ties the underlining to this buffer.
                    underlining.CodeSpanTracker = new UnderliningCodeSpanTracker(underlining, this.textBuffer, span.Value);
                    // For example, a provider whose TagType is IJustCodeTextMarkerTag puts its tag
                    // in the text-marker bucket, and ITagger<IJustCodeTextMarkerTag>.GetTags reads
                    // that bucket.
                    this.tagTypeToTags[tagProvider.TagType].Add(new TagSpan<IJustCodeTag>(span.Value, tag));
                }
            }

        }

        public override void CleanResources()
        {
            // Each bucket drops its interval tree. Setting the dictionary to null afterwards is
            // what makes later GetTags calls return empty sequences.
            foreach (var type in this.tagTypeToTags.Keys)
            {
                this.tagTypeToTags[type].Dispose();
            }

            this.tagTypeToTags = null;
            base.CleanResources();
        }
    }
}
