/*
 * Maps underlinings to JcErrorTag markers, choosing the warning or error marker name. Warnings and
 * errors always get a marker. Dead-code warnings and errors get one only when the
 * ShowUnderliningsForDeadCode setting is on, and that setting is read from the imported settings
 * service on every call.
 */
using System;

using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Services;
using Telerik.JustCode.VS10Integration.Editor.Tagging;

namespace Telerik.JustCode.VS10Integration.Editor.Tagging.TagProviders
{
    using System.ComponentModel.Composition;
    using Telerik.JustCode.Settings;

    [PartMetadata("JustCodeCreationTimeMetadata", 2)]
    [Export(typeof(IJustCodeTagProvider))]
    public class ErrorTagProvider : IJustCodeTagProvider
    {
        [Import]
        public ISettingsService SettingsService { get; set; }
        
        public IJustCodeTag GetTag(EditorUnderlining underlining, FilePath file)
        {
            // Warning is tested first, so an underlining flagged as both warning and error gets
            // the warning marker.
            if (this.AddWarningTag(underlining))
            {
                var tag = CreateJcErrorTagSpan(underlining, "JustCode Warning Marker");
                return tag;
            }
            else if (this.AddErrorTag(underlining))
            {
                var tag = CreateJcErrorTagSpan(underlining, "JustCode Error Marker");
                return tag;
            }

            // Reached for a dead-code underlining when the setting is off, even though
            // UnderliningFilter lets it through.
            return null;
        }

        private bool AddWarningTag(EditorUnderlining underlining)
        {
            if (underlining.IsWarning)
            {
                return true;
            }
            else if (underlining.IsDeadCodeWarning && this.SettingsService.Get<VisualFeaturesSettings>().ShowUnderliningsForDeadCode.Value)
            {
                return true;
            }

            return false;
        }

        private bool AddErrorTag(EditorUnderlining underlining)
        {
            if (underlining.IsError)
            {
                return true;
            }
            else if (underlining.IsDeadCodeError && this.SettingsService.Get<VisualFeaturesSettings>().ShowUnderliningsForDeadCode.Value)
            {
                return true;
            }

            return false;
        }

        public Func<FilePath, EditorUnderlining, bool> UnderliningFilter
        {
            get
            {
                // Accepts every kind GetTag may mark, regardless of the dead-code setting.
                return (f, u) => u.IsWarning || u.IsError || u.IsDeadCodeWarning || u.IsDeadCodeError;
            }
        }

        private static IJustCodeTag CreateJcErrorTagSpan(EditorUnderlining underlining, string tagName)
        {
            // Dead-code markers get no tooltip content; other markers show the underlining's text.
            var argument = underlining.IsDeadCodeError || underlining.IsDeadCodeWarning ? null : underlining.Text;

            var tag = new JcErrorTag(tagName, argument);
            return tag;
        }

        public Type TagType
        {
            get { return typeof(IJustCodeErrorTag); }
        }
    }
}
