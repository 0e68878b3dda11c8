/*
 * Marks read-usage underlinings with a text marker tag, exported through MEF as a tag provider;
 * each match gets a new JustCodeReadUsageMarkerTag and other kinds get null.
 */
namespace Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders
{
    using System;
    using System.ComponentModel.Composition;

    using Telerik.JustCode.CommonLanguageModel;
    using Telerik.JustCode.Services;

    [Export(typeof(IJustCodeTagProvider))]
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    public class ReadUsageTagProvider : IJustCodeTagProvider
    {
        public IJustCodeTag GetTag(EditorUnderlining underlining, FilePath file)
        {
            if (underlining.Kind == EditorUnderliningKind.ReadUsage)
            {
                return new JustCodeReadUsageMarkerTag();
            }

            return null;
        }

        public Func<FilePath, EditorUnderlining, bool> UnderliningFilter
        {
            get
            {
                // Accepts the same single kind GetTag handles, ignoring the file path.
                return (f, u) => u.Kind == EditorUnderliningKind.ReadUsage;
            }
        }

        public Type TagType
        {
            // Consumers see the marker through the text marker tag interface.
            get { return typeof(IJustCodeTextMarkerTag); }
        }
    }
}
