/*
 * Reports whether the cyclomatic complexity settings have changed since the last check. The
 * constructor snapshots three values from the settings service: the enable flag, the adornment
 * position and the font color. Each AreOwnSettingsChanged call reads them again, stores any new
 * value, and returns true if at least one differed. A second call with no change in between
 * therefore returns false.
 */
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.ModuleSettings;
using Telerik.JustCode.Services;
using Telerik.JustCode.Services.Obfusaction;
using Telerik.JustCode.Settings;
using System.Windows.Media;

namespace Telerik.JustCode.VisualFeaturesUI.VS2010.CyclomaticComplexity
{   
    [System.ComponentModel.Composition.Export(typeof(IOwnSettingsWatcher))]
    [DoNotObfuscate]
    [System.ComponentModel.Composition.PartMetadata("JustCodeCreationTimeMetadata", 2)]
    internal class CyclomaticComplexityOwnSettingsWatcher : IOwnSettingsWatcher
    {
        private readonly ISettingsService settingsService;
        private bool currentSettingsValue = false;
        private AdornmentPosition currentAdornmentPosition;
        private Color currentColor;

        /// <summary>
        /// MEF calls this constructor with the settings service, so the first snapshot is taken
        /// when the part is composed.
        /// </summary>
        [System.ComponentModel.Composition.ImportingConstructor]
        public CyclomaticComplexityOwnSettingsWatcher(ISettingsService settingsService)
        {
            this.settingsService = settingsService;
            this.currentSettingsValue = this.settingsService.Get<CyclomaticComplexitySettings>().EnableCyclomaticComplexity.Value;
            this.currentAdornmentPosition = this.settingsService.Get<CyclomaticComplexityUISettings>().AdornmentPosition;
            this.currentColor = this.settingsService.Get<CyclomaticComplexityUISettings>().FontColor;
        }

        public bool AreOwnSettingsChanged()
        {
            // All three comparisons run before returning, so every snapshot is refreshed even when
            // the first one already differs.
            var changed = false;
            var settingsValue = this.settingsService.Get<CyclomaticComplexitySettings>().EnableCyclomaticComplexity.Value;
            if (this.currentSettingsValue != settingsValue)
            {
                this.currentSettingsValue = settingsValue;
                changed = true;
            }

            var adornmentPosition = this.settingsService.Get<CyclomaticComplexityUISettings>().AdornmentPosition;
            if (this.currentAdornmentPosition != adornmentPosition)
            {
                this.currentAdornmentPosition = adornmentPosition;
                changed = true;
            }

            var fontColor = this.settingsService.Get<CyclomaticComplexityUISettings>().FontColor;
            // Color is a struct compared by value, so only a different color counts as a change,
            // not a new settings object holding the same color.
            if (this.currentColor != fontColor)
            {
                this.currentColor = fontColor;
                changed = true;
            }

            return changed;
        }
    }
}
