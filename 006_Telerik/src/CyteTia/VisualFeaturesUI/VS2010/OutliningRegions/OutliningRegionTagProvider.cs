using Telerik.CyteTia.CommonLanguageModel;
using Telerik.CyteTia.Services;
using Telerik.CyteTia.UserInterface;
using Telerik.CyteTia.VS10Integration.Editor;
using Telerik.CyteTia.VS10Integration.Editor.Tagging;
using System;

namespace Telerik.CyteTia.VisualFeaturesUI.VS2010.OutliningRegions
{
    [System.ComponentModel.Composition.Export(typeof(ICyteTiaTagProvider))]
    [System.ComponentModel.Composition.PartMetadata("CyteTiaCreationTimeMetadata", 2)]
    public class OutliningRegionTagProvider :
        ICyteTiaTagProvider
    {
        public ICyteTiaTag GetTag(EditorUnderlining underlining, FilePath file)
        {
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
