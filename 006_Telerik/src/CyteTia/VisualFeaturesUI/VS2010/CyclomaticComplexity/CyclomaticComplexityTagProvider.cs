/*
 * Turns cyclomatic complexity underlinings into CyclomaticComplexityTag objects. UnderliningFilter
 * admits only underlinings of kind CyclomaticComplexity. GetTag copies the file, code span and
 * AppearanceData into a new tag, which CyclomaticComplexityAdornmentFactory later renders.
 */
using System;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.ModuleSettings;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface;
using Telerik.JustCode.VS10Integration.Editor;
using Telerik.JustCode.VS10Integration.Editor.Tagging;

namespace Telerik.JustCode.VisualFeaturesUI.VS2010.CyclomaticComplexity
{
    [System.ComponentModel.Composition.Export(typeof(IJustCodeTagProvider))]
    [System.ComponentModel.Composition.PartMetadata("JustCodeCreationTimeMetadata", 2)]
    public class CyclomaticComplexityTagProvider :
        IJustCodeTagProvider
    {
        private ISettingsService settingsService;
        
        /// <summary>
        /// MEF fills this import even though the property is private.
        /// </summary>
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

        public IJustCodeTag GetTag(EditorUnderlining underlining, FilePath file)
        {
            // GetTag expects a CyclomaticComplexityUnderlining. For any other type the cast yields
            // null, and reading AppearanceData then throws a NullReferenceException.
            var cyclomaticUnderlining = underlining as CyclomaticComplexityUnderlining;

            var cyclomaticComplexityTag = new CyclomaticComplexityTag
            {
                FilePath = file,
                CodeSpan = underlining.CodeSpan,
                CyclomaticComplexityHashString =  cyclomaticUnderlining.AppearanceData
            };

            return cyclomaticComplexityTag;
        }

        /// <summary>
        /// Reported as IJustCodeCodeMetricsAdornmentTag, the interface that
        /// CyclomaticComplexityAdornmentFactory.GenerateAdornment accepts.
        /// </summary>
        public Type TagType
        {
            get
            {
                return typeof(IJustCodeCodeMetricsAdornmentTag);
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
