/*
 * Turns dead-code underlinings, of error or warning kind, into custom classification tags,
 * exported through MEF as a tag provider. GetTag simply forwards to GetClassificationTag, and
 * UnderliningFilter accepts exactly the two kinds that method handles.
 */
namespace Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders
{
    using System;
    using System.ComponentModel.Composition;

    using Telerik.JustCode.CommonLanguageModel;
    using Telerik.JustCode.Services;

    [Export(typeof(IJustCodeTagProvider))]
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    public class DeadCodeTagProvider : IJustCodeCustomClassificationTagProvider
    {
        public IJustCodeTag GetTag(EditorUnderlining underlining, FilePath file)
        {
            return this.GetClassificationTag(underlining, file);
        }

        public IJustCodeCustomClassificationTag GetClassificationTag(EditorUnderlining underlining, FilePath file)
        {
            // The classification type is fetched by name from the registry held statically on
            // JustCodeClassificationTagger; any other kind returns null.
            if (underlining.Kind == EditorUnderliningKind.DeadCodeError || underlining.Kind == EditorUnderliningKind.DeadCodeWarning)
            {
                var classification = JustCodeClassificationTagger.ClassificationTypeRegistryService.GetClassificationType("JustCode Dead Code");
                var tag = new JustCodeDeadCodeClassificationTag(classification);
                return tag;
            }

            return null;
        }

        public Func<FilePath, EditorUnderlining, bool> UnderliningFilter
        {
            get
            {
                // The file path argument is ignored; only the underlining's kind decides.
                return (f, u) => u.Kind == EditorUnderliningKind.DeadCodeError || 
                                 u.Kind == EditorUnderliningKind.DeadCodeWarning;
            }
        }

        public Type TagType
        {
            get { return typeof(IJustCodeCustomClassificationTag); }
        }
    }
}
