/*
 * Turns Less selector underlinings into classification tags of the "JustCode Less Selector" type,
 * exported through MEF as a tag provider. GetTag forwards to GetClassificationTag, and
 * UnderliningFilter accepts exactly the kind that method handles.
 */
using System;

using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;
using Telerik.JustCode.VS10Integration.Editor.Tagging;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders
{
    using System.ComponentModel.Composition;

    [Export(typeof(IJustCodeTagProvider))]
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    public class LessSelectorTagProvider : IJustCodeClassificationTagProvider
    {
        public IJustCodeTag GetTag(EditorUnderlining underlining, FilePath file)
        {
            return GetClassificationTag(underlining, file);
        }

        public IJustCodeClassificationTag GetClassificationTag(EditorUnderlining underlining, FilePath file)
        {
            if (underlining.Kind == EditorUnderliningKind.LessSelector)
            {
                // The classification type comes by name from the registry held statically on
                // JustCodeClassificationTagger; any other kind returns null, so no tag.
                var classification = JustCodeClassificationTagger.ClassificationTypeRegistryService.GetClassificationType("JustCode Less Selector");
                var tag = new JustCodeClassificationTag(classification);
                return tag;
            }

            return null;
        }

        public Func<FilePath, EditorUnderlining, bool> UnderliningFilter
        {
            get
            {
                // The file path argument is ignored.
                return (f, u) => u.Kind == EditorUnderliningKind.LessSelector;
            }
        }

        public Type TagType
        {
            // Callers are told to expect plain classification tags.
            get { return typeof(IJustCodeClassificationTag); }
        }
    }
}
