/*
 * Exports a tag provider for underlinings of kind Chain only: the filter admits just that kind,
 * and GetTag returns a new chain text-marker tag for it and null otherwise, never reading the
 * file. TagType reports the text-marker tag interface rather than the classification one.
 */
using System;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.VS10Integration.Editor.Tagging;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders
{
    [Export(typeof(IJustCodeTagProvider))]
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    public class ChainTagProvider : IJustCodeTagProvider
    {
        public IJustCodeTag GetTag(Telerik.JustCode.Services.EditorUnderlining underlining, Telerik.JustCode.CommonLanguageModel.FilePath file)
        {
            if (underlining.Kind == Telerik.JustCode.Services.EditorUnderliningKind.Chain)
            {
                return new JustCodeChainTextMarkerTag();
            }
            return null;
        }

        public Func<FilePath, Telerik.JustCode.Services.EditorUnderlining, bool> UnderliningFilter
        {
            // Same test as GetTag, so admitted underlinings always get a tag.
            get { return (f, u) => u.Kind == Telerik.JustCode.Services.EditorUnderliningKind.Chain; }
        }

        public Type TagType
        {
            get
            {
                return typeof(IJustCodeTextMarkerTag);
            }
        }
    }
}
