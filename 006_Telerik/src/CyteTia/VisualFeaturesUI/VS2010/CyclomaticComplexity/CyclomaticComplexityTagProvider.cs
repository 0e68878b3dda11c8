using System;
using Telerik.CyteTia.CommonLanguageModel;
using Telerik.CyteTia.ModuleSettings;
using Telerik.CyteTia.Services;
using Telerik.CyteTia.Settings;
using Telerik.CyteTia.UserInterface;
using Telerik.CyteTia.VS10Integration.Editor;
using Telerik.CyteTia.VS10Integration.Editor.Tagging;

namespace Telerik.CyteTia.VisualFeaturesUI.VS2010.CyclomaticComplexity
{
    [System.ComponentModel.Composition.Export(typeof(ICyteTiaTagProvider))]
    [System.ComponentModel.Composition.PartMetadata("CyteTiaCreationTimeMetadata", 2)]
    public class CyclomaticComplexityTagProvider :
        ICyteTiaTagProvider
    {
        private ISettingsService settingsService;
        
        [System.ComponentModel.Composition.Import]
        private ISettingsService SettingsService
        {
            get
            {
                return settingsService;
            }
            set
            {
                settingsService = value;
            }
        }

        public ICyteTiaTag GetTag(EditorUnderlining underlining, FilePath file)
        {
            var cyclomaticUnderlining = underlining as CyclomaticComplexityUnderlining;

            var cyclomaticComplexityTag = new CyclomaticComplexityTag
            {
                FilePath = file,
                CodeSpan = underlining.CodeSpan,
                CyclomaticComplexityHashString =  cyclomaticUnderlining.AppearanceData
            };

            return cyclomaticComplexityTag;
        }

        public Type TagType
        {
            get
            {
                return typeof(ICyteTiaCodeMetricsAdornmentTag);
            }
        }

        public Func<FilePath, EditorUnderlining, bool> UnderliningFilter
        {
            get
            {
                return (f, u) => u.Kind == EditorUnderliningKind.CyclomaticComplexity;
            }
        }
    }
}
