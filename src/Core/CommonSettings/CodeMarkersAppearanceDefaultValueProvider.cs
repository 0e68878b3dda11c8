/*
 * Builds the default CodeMarkersAppearanceOption for the settings system, which finds the provider
 * through the MEF export and matches it by TargetType. The composition container fills
 * ModuleCodeMarkerGroupDefinitions with every exported definition before GetDefaultValue runs.
 * Groups whose appearance is neither an error nor a warning get no entry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.CommonSettings
{
    /// <summary>
    /// The default <see cref="CodeMarkersAppearanceOption"/>: one entry per error or warning code marker group,
    /// shown as its appearance when the group is visible by default, skipped otherwise.
    /// </summary>
    [Export(typeof(IDefaultValueProvider))]
    internal class CodeMarkersAppearanceDefaultValueProvider : IDefaultValueProvider
    {
        [ImportMany]
        public List<ICodeMarkerGroupDefinition> ModuleCodeMarkerGroupDefinitions { get; set; }

        public Type TargetType
        {
            get { return typeof(CodeMarkersAppearanceOption); }
        }

        public object GetDefaultValue()
        {
            var option = new CodeMarkersAppearanceOption();
            foreach (var provider in ModuleCodeMarkerGroupDefinitions)
            {
                foreach (var codeMarkerGroup in provider.CodeMarkerGroups)
                {
                    if (codeMarkerGroup.Appearance.IsErrorOrWarning())
                    {
                        // Visibility is checked first, so a hidden error group is Skip. A visible
                        // group with an error appearance becomes Error, and any other visible
                        // group becomes Warn.
                        var display = !codeMarkerGroup.VisibleByDefault
                            ? WarningDisplayOption.Skip
                            : codeMarkerGroup.Appearance.IsError() ? WarningDisplayOption.Error : WarningDisplayOption.Warn;
                        // The entry is keyed by the group's DisplaySettingKey and keeps the
                        // group's language with its display choice.
                        option.Value.Add(codeMarkerGroup.DisplaySettingKey, new DisplayOption(codeMarkerGroup.Language, display));
                    }
                }
            }

            return option;
        }
    }
}
