/*
 * Supplies classification tags for stylesheet variable underlinings. UnderliningFilter lets only
 * LessVariable underlinings through, and GetTag or GetClassificationTag turns each one into a tag
 * that carries the classification type registered under the format definition's name, so the
 * variable is drawn in that format's color.
 */
using System;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;
using Telerik.JustCode.Services.Data;
using Telerik.JustCode.VS10Integration.Editor.Tagging;
using Telerik.JustCode.VS10Integration.Editor.Tagging.ClassificationFormatDefinitions;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders
{
    [Export(typeof(IJustCodeTagProvider))]
    [PartMetadata("JustCodeCreationTimeMetadata", JustCodeCreationTimeMetadataValue.JustCodeConfigAndTelerikThemeCreated)]
    public class LessVariableTagProvider : IJustCodeClassificationTagProvider
    {
        public IJustCodeTag GetTag(EditorUnderlining underlining, FilePath file)
        {
            return this.GetClassificationTag(underlining, file);
        }

        public IJustCodeClassificationTag GetClassificationTag(EditorUnderlining underlining, FilePath file)
        {
            // Any other kind yields null, so this provider tags nothing else even when it is
            // called without the filter.
            if (underlining.Kind == EditorUnderliningKind.LessVariable)
            {
                // The name must match the exported classification type definition for the registry
                // lookup to find it.
                var type = JustCodeClassificationTagger.ClassificationTypeRegistryService.GetClassificationType(LessVariableClassificationFormatDefinition.Name);
                var tag = new JustCodeClassificationTag(type);
                return tag;
            }

            return null;
        }

        public Func<FilePath, EditorUnderlining, bool> UnderliningFilter
        {
            get
            {
                return (f, u) => u.Kind == EditorUnderliningKind.LessVariable;
            }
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
