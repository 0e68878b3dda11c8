/*
 * Turns local variable identifier underlinings into classification tags of the "JustCode Local
 * Variable Identifier" type, exported through MEF as a tag provider. GetTag forwards to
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
    public class LocalVariableIdentifierTagProvider : IJustCodeClassificationTagProvider
    {
        public IJustCodeTag GetTag(EditorUnderlining underlining, FilePath file)
        {
            return GetClassificationTag(underlining, file);
        }

        public IJustCodeClassificationTag GetClassificationTag(EditorUnderlining underlining, FilePath file)
        {
            if (underlining.Kind == EditorUnderliningKind.LocalVariableIdentifier)
            {
                // The classification type comes by name from the registry held statically on
                // JustCodeClassificationTagger; any other kind returns null.
                var classification = JustCodeClassificationTagger.ClassificationTypeRegistryService.GetClassificationType("JustCode Local Variable Identifier");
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
                return (f, u) => u.Kind == EditorUnderliningKind.LocalVariableIdentifier;
            }
        }

        public Type TagType
        {
            // Callers are told to expect plain classification tags.
            get { return typeof(IJustCodeClassificationTag); }
        }
    }
}
