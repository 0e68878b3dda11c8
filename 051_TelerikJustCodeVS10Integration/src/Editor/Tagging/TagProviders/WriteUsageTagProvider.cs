/*
 * Marks write usages: the filter passes only write-usage underlinings, each of which yields a new
 * write-usage marker tag, while other kinds give null.
 */
using System;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders
{
    [Export(typeof(IJustCodeTagProvider))]
    [PartMetadata("JustCodeCreationTimeMetadata", ServicesCreationTime.Low)]
    public class WriteUsageTagProvider : IJustCodeTagProvider
    {
        public IJustCodeTag GetTag(EditorUnderlining underlining, FilePath file)
        {
            if (underlining.Kind == EditorUnderliningKind.WriteUsage)
            {
                var tag = new JustCodeWriteUsageMarkerTag();
                return tag;
            }

            return null;
        }

        public Func<FilePath, EditorUnderlining, bool> UnderliningFilter
        {
            get
            {
                return (f, u) => u.Kind == EditorUnderliningKind.WriteUsage;
            }
        }

        public Type TagType
        {
            get
            {
                // Declaring the text-marker type sends these tags to JcBatchedTagger's text-marker
                // bucket, where ITagger<IJustCodeTextMarkerTag> serves them.
                return typeof(IJustCodeTextMarkerTag);
            }
        }
    }
}
