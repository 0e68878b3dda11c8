/*
 * Supplies outlining-region tags to the editor's tagging layer. UnderliningFilter admits only
 * underlinings of kind OutliningRegion. For those, GetTag returns a fresh JCOutliningRegionTag
 * with default values, and null otherwise.
 */
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface;
using Telerik.JustCode.VS10Integration.Editor;
using Telerik.JustCode.VS10Integration.Editor.Tagging;
using System;

namespace Telerik.JustCode.VisualFeaturesUI.VS2010.OutliningRegions
{
    [System.ComponentModel.Composition.Export(typeof(IJustCodeTagProvider))]
    [System.ComponentModel.Composition.PartMetadata("JustCodeCreationTimeMetadata", 2)]
    public class OutliningRegionTagProvider :
        IJustCodeTagProvider
    {
        public IJustCodeTag GetTag(EditorUnderlining underlining, FilePath file)
        {
            // Repeats the filter's kind test, so an underlining passed in without filtering still
            // gets null rather than a tag.
            if (underlining.Kind == EditorUnderliningKind.OutliningRegion)
            {
                return new JCOutliningRegionTag();
            }

            return null;
        }

        public Type TagType
        {
            get
            {
                return typeof(IJCOutliningRegionTag);
            }
        }

        public Func<FilePath, EditorUnderlining, bool> UnderliningFilter
        {
            get
            {
                return (f, u) => u.Kind == EditorUnderliningKind.OutliningRegion;
            }
        }
    }
}
