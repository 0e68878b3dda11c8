/*
 * Turns extension method identifier underlinings into classification tags of the "JustCode
 * Extension Method Identifier" type, exported through MEF as a tag provider. GetTag forwards to
 * GetClassificationTag, and UnderliningFilter accepts exactly the kind that method handles.
 */
namespace Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders
{
    using System;
    using System.ComponentModel.Composition;

    using Telerik.JustCode.CommonLanguageModel;
    using Telerik.JustCode.Services;

    [Export(typeof(IJustCodeTagProvider))]
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    public class ExtensionMethodIdentifierTagProvider : IJustCodeClassificationTagProvider
    {
        public IJustCodeTag GetTag(EditorUnderlining underlining, FilePath file)
        {
            return this.GetClassificationTag(underlining, file);
        }

        public IJustCodeClassificationTag GetClassificationTag(EditorUnderlining underlining, FilePath file)
        {
            if (underlining.Kind == EditorUnderliningKind.ExtensionMethodIdentifier)
            {
                // The classification type is looked up by name in the registry held statically on
                // JustCodeClassificationTagger; any other kind returns null, so no tag.
                var classification = JustCodeClassificationTagger.ClassificationTypeRegistryService.GetClassificationType("JustCode Extension Method Identifier");
                var tag = new JustCodeClassificationTag(classification);
                return tag;
            }

            return null;
        }

        public Func<FilePath, EditorUnderlining, bool> UnderliningFilter
        {
            get
            {
                // Only the kind matters; the file path argument is ignored.
                return (f, u) => u.Kind == EditorUnderliningKind.ExtensionMethodIdentifier;
            }
        }

        public Type TagType
        {
            // Callers are told to expect plain classification tags.
            get { return typeof(IJustCodeClassificationTag); }
        }
    }
}
