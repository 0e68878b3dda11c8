/*
 * Gives LessKeyword underlinings a classification tag and returns null for any other kind. The
 * filter tests the same kind as GetClassificationTag, so every underlining it passes gets a tag.
 * GetTag just forwards, the file is never used, and TagType names the classification tag
 * interface.
 */
using System;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.VS10Integration.Editor.Tagging;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders
{
    [Export(typeof(IJustCodeTagProvider))]
    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    public class LessKeywordTagProvider : IJustCodeClassificationTagProvider
    {
        public IJustCodeTag GetTag(Telerik.JustCode.Services.EditorUnderlining underlining, Telerik.JustCode.CommonLanguageModel.FilePath file)
        {
            return this.GetClassificationTag(underlining, file);
        }

        public IJustCodeClassificationTag GetClassificationTag(Telerik.JustCode.Services.EditorUnderlining underlining, Telerik.JustCode.CommonLanguageModel.FilePath file)
        {
            if (underlining.Kind == Telerik.JustCode.Services.EditorUnderliningKind.LessKeyword)
            {
                // Fetched from the tagger's static registry on each call; where no type is
                // registered under the name the result is null and is still passed to the tag.
                var classificationType = JustCodeClassificationTagger.ClassificationTypeRegistryService.GetClassificationType("JustCode Less Keyword");
                JustCodeClassificationTag justCodeClassificationTag
                    = new JustCodeClassificationTag(classificationType);
                return justCodeClassificationTag;
            }

            return null;
        }

        public Func<FilePath, Telerik.JustCode.Services.EditorUnderlining, bool> UnderliningFilter
        {
            // Kept identical to the kind test above so filter and tag agree.
            get { return (f, u) => u.Kind == Telerik.JustCode.Services.EditorUnderliningKind.LessKeyword; }
        }

        public Type TagType
        {
            get
            {
                return typeof(IJustCodeClassificationTag);
            }
        }
    }
}
