/*
 * Moves a user's options from a legacy settings file in the roaming user directory into the
 * current settings service and application state service. ConvertSettings gathers code marker
 * groups from the frontend and from module definitions, loads the legacy file with descriptors
 * that cover them, then runs one converter per feature area. Each converter runs in isolation, so
 * a failure is logged and the remaining areas still run. After that, both services are saved and
 * the legacy file is renamed aside, which makes ShouldConvert return false from then on. The
 * internal *FromFile methods load only one area's descriptors from a given file and reuse the same
 * converter, without saving or renaming anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Telerik.JustCode.CodeNavigation.Data;
using Telerik.JustCode.CodeNavigation.Options;
using Telerik.JustCode.CodeTemplates.Options;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Common;
using Telerik.JustCode.LegacySettingsConverter.LegacySettings;
using Telerik.JustCode.Settings;
using Telerik.JustCode.StructuralHighlighting;
using Telerik.JustCode.StructuralHighlighting.Options;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.TestRunner.UserInterface.Options;
using System.Windows.Media;

namespace Telerik.JustCode.LegacySettingsConverter
{
    /// <summary>
    /// Stateless apart from the legacy file on disk, which ShouldConvert, LoadLegacySettings,
    /// RenameOldFile and GetUserSettingsFile all locate through the same path.
    /// </summary>
    public sealed class LegacySettingsConverter
    {
        /// <summary>
        /// True only while the legacy file is still at its original path. A successful
        /// ConvertSettings renames it, so this returns false afterwards. If loading failed, the
        /// file is left in place and this keeps returning true.
        /// </summary>
        public bool ShouldConvert()
        {
            FileInfo settingsFile = GetUserSettingsFile();
            return File.Exists(settingsFile.FullName);
        }

        /// <summary>
        /// Orchestrates the whole migration: load, convert area by area, save both services, then
        /// rename the legacy file. Exceptions from the area converters are swallowed and logged.
        /// Exceptions from the save calls or the rename propagate to the caller.
        /// </summary>
        public void ConvertSettings(ISettingsService settingsService, IApplicationStateService applicationStateService, List<ICodeMarkerGroupDefinition> moduleCodeMarkerGroupDefinitions, IEnumerable<CodeMarkerGroup> frontendCodeMarkerGroups)
        {
            // Frontend groups come first and module groups are appended. The combined list is used
            // twice: to register per-group descriptors when loading, and to rebuild the code
            // marker and hint options.
            List<CodeMarkerGroup> allGroupMarkers = new List<CodeMarkerGroup>(frontendCodeMarkerGroups);
            allGroupMarkers.AddRange(GetAllCodeMarkerGroups(moduleCodeMarkerGroupDefinitions));

            // Null means the file could not be read. In that case nothing is converted, nothing is
            // saved and the file keeps its name, so the next ShouldConvert call still reports work
            // to do.
            LegacySettings.WritableSettings oldSettings = this.LoadLegacySettings(allGroupMarkers);
            if (oldSettings != null)
            {
                // Each area runs inside SafeConvertSetting, so a throw stops only that area.
                // Assignments made earlier within the same area stay on the settings object and
                // are saved with everything else.
                SafeConvertSetting(() => ConvertTemplates(oldSettings, settingsService), "templates");
                SafeConvertSetting(() => ConvertNavigationSettings(oldSettings, settingsService), "navigation");
                SafeConvertSetting(() => ConvertRefactoringSettings(oldSettings, settingsService), "refactorings");
                SafeConvertSetting(() => ConvertVisualFeaturesSettings(oldSettings, settingsService), "visual features");
                SafeConvertSetting(() => ConvertCodeAnalysisSettings(oldSettings, settingsService, allGroupMarkers), "code analysis");
                SafeConvertSetting(() => ConvertQuickFixedSettings(oldSettings, settingsService), "quick fixes");
                SafeConvertSetting(() => ConvertTypingAssistanceSettings(oldSettings, settingsService), "typing assistance");
                SafeConvertSetting(() => ConvertStructuralHighlitingSettings(oldSettings, settingsService), "structural highlighting");
                SafeConvertSetting(() => ConvertToDoItemsSettings(oldSettings, settingsService), "todo items");
                SafeConvertSetting(() => ConvertUnitTestingSettings(oldSettings, settingsService), "unit testing");
                SafeConvertSetting(() => ConvertVisualAidSettings(oldSettings, settingsService), "visual aid");
                // Application state goes to a different service than the other areas. It is
                // persisted by the separate Save call below.
                SafeConvertSetting(() => ConvertApplicationState(oldSettings, applicationStateService), "application state settings");
                SafeConvertSetting(() => ConvertUpdateSettings(oldSettings, settingsService), "update settings");

                // Saving happens once, after every area has run, and it happens even if some areas
                // failed and only logged.
                settingsService.SaveSettings();
                applicationStateService.Save();

                // The rename comes last. If either save throws, the legacy file keeps its name and
                // conversion will be attempted again.
                RenameOldFile();
            }
        }

        /// <summary>
        /// Keeps the legacy file as a backup by inserting ".old" before its extension. For example,
        /// settings.xml becomes settings.old.xml.
        /// </summary>
        private void RenameOldFile()
        {
            FileInfo oldFile = GetUserSettingsFile();
            string oldFileFullName = oldFile.FullName;

            // FileInfo.Extension includes the leading dot, so the stem is cut just before it. If
            // the name has no extension, Extension is empty and ".old" is simply appended to the
            // end.
            string newFileFullName = oldFileFullName.Substring(0, oldFileFullName.Length - oldFile.Extension.Length) + ".old" + oldFile.Extension;
            // File.Move throws when the destination already exists, so an earlier backup is
            // deleted and replaced by this one.
            if (File.Exists(newFileFullName))
            {
                File.Delete(newFileFullName);
            }

            File.Move(oldFileFullName, newFileFullName);
        }

        /// <summary>
        /// Runs one area converter and catches every exception. Each failure is logged together
        /// with the area name, and the caller continues with the next area.
        /// </summary>
        private void SafeConvertSetting(Action converterMethod, string settingsToConvert)
        {
            try
            {
                converterMethod();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, "Could not convert setting " + settingsToConvert);
            }
        }

        /// <summary>
        /// Replaces all current code templates with the legacy templates for C#, VB.NET and
        /// JavaScript, appended in that order, and copies the three template expansion flags.
        /// </summary>
        private void ConvertTemplates(LegacySettings.WritableSettings oldSettings, ISettingsService settingsService)
        {
            // May be null when the legacy file holds no template options.
            // AddAvailabilityToOldTemplates then yields nothing and the template list simply stays
            // empty.
            LegacySettings.TemplateOptions oldTemplates = oldSettings.GetSettingValue<LegacySettings.TemplateOptions>(LegacySettingsDescriptors.CodeTemplatesDescriptor);
            var templates = settingsService.Get<TemplateSettings>();

            // Both lists are emptied, but only CodeTemplates is refilled. FileTemplates therefore
            // ends up empty after conversion.
            templates.CodeTemplates.Value.Clear();
            templates.FileTemplates.Value.Clear();

            // The sequence is lazy. The Availability changes happen while AddRange enumerates it,
            // not at this line.
            var csharpTemplates = AddAvailabilityToOldTemplates(oldTemplates, "C#");
            templates.CodeTemplates.Value.AddRange(csharpTemplates);

            var vbTemplates = AddAvailabilityToOldTemplates(oldTemplates, "VB.NET");
            templates.CodeTemplates.Value.AddRange(vbTemplates);

            var jsTemplates = AddAvailabilityToOldTemplates(oldTemplates, "JavaScript");
            templates.CodeTemplates.Value.AddRange(jsTemplates);

            // The scalar template options are copied last. If a language's templates throw during
            // enumeration, these flags are not set for this run.
            templates.TemplateAcronymExpansionTrigger = oldSettings.GetSettingValue<TemplateExpansionShortcut>(LegacySettingsDescriptors.TemplateAcronymExpansionTriggerDescriptor);
            templates.ShowSuggestionsInTemplates = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.ShowSuggestionsInTemplatesDescriptor);
            templates.EnableAcronymExpansion = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.EnableAcronymExpansionDescriptor);
        }

        /// <summary>
        /// Yields the legacy templates for one language, giving each a single availability scope
        /// for that language that covers all scopes. It yields nothing when either the options or
        /// that language's list is null.
        /// </summary>
        private IEnumerable<TemplateDefinition> AddAvailabilityToOldTemplates(LegacySettings.TemplateOptions oldTemplates, string language)
        {
            if (oldTemplates != null)
            {
                TemplateDefinitionList<TemplateDefinition> templates = oldTemplates.GetTemplates(language);
                if (templates != null)
                {
                    foreach (TemplateDefinition template in templates)
                    {
                        // Overwrites any Availability the template already had on the instance
                        // being yielded. For example, a template taken from the "VB.NET" list ends
                        // up with exactly one scope: VB.NET, All.
                        template.Availability = new List<TemplateScope>(1);
                        template.Availability.Add(new TemplateScope(language, TemplateScopes.All));

                        yield return template;
                    }
                }
            }
        }
        /// <summary>
        /// Copies the legacy navigation flags and the find-results tab count field by field.
        /// </summary>
        private void ConvertNavigationSettings(LegacySettings.WritableSettings oldSettings, ISettingsService settingsService)
        {
            var navigationSettings = settingsService.Get<NavigationSettings>();

            navigationSettings.GoToUsageNavigateOnOneResult = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.GoToUsageNavigateOnOneResultDescriptor);
            navigationSettings.GoToInheritorNavigateOnOneResult = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.GoToInheritorNavigateOnOneResultDescriptor);
            navigationSettings.OverrideMiddleMouseButton = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.OverrideMiddleMouseButtonDescriptor);
            navigationSettings.AutomaticDecompileForMetadataMembers = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.AutomaticDecompileForMetadataMembersDescriptor);
            navigationSettings.OverrideCtrlLeftMouseButton = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.OverrideCtrlLeftMouseButtonDescriptor);
            // The tab count is copied as stored, with no range check.
            navigationSettings.FindResultsTabsCount = oldSettings.GetSettingValue<int>(LegacySettingsDescriptors.FindResultsTabsCountDescriptor);
        }

        /// <summary>
        /// Copies the legacy refactoring flags one to one into the current refactoring settings.
        /// </summary>
        private void ConvertRefactoringSettings(LegacySettings.WritableSettings oldSettings, ISettingsService settingsService)
        {
            var refactoringSettings = settingsService.Get<RefactoringsSettings>();

            refactoringSettings.GenerateNotImplementedException = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.GenerateNotImplementedExceptionDescriptor);
            refactoringSettings.AddAutoImplPropertiesWhenAddingStubs = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.AddAutoImplPropertiesWhenAddingStubsDescriptor);
            refactoringSettings.OverrideVirtualMembersWhenCreateDerivedType = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.OverrideVirtualMembersWhenCreateDerivedTypeDescriptor);
            refactoringSettings.ConfirmRefactoring = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.ConfirmRefactoringDescriptor);
            refactoringSettings.OpenAllFilesWithChanges = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.RefactoringOpenAllFilesWithChangesDescriptor);
            refactoringSettings.ShowHelpPopup = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.ShowHelpPopupDescriptor);
            refactoringSettings.ShowNameSuggestions = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.ShowNameSuggestionsDescriptor);
            refactoringSettings.UpdateInvocations = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.UpdateInvocationsDescriptor);
        }

        /// <summary>
        /// Legacy visual feature flags are split across two settings objects. The identifier
        /// coloring flag belongs to VisualAnalyzerSettings, and the rest belong to
        /// VisualFeaturesSettings.
        /// </summary>
        private void ConvertVisualFeaturesSettings(LegacySettings.WritableSettings oldSettings, ISettingsService settingsService)
        {
            var visualFeaturesSettings = settingsService.Get<VisualFeaturesSettings>();
            var visualAnalyzerSettings = settingsService.Get<VisualAnalyzerSettings>();

            visualFeaturesSettings.ShowAnalysisReportPopup = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.ShowAnalysisReportPopupDescriptor);
            visualFeaturesSettings.ShowBusyIndicator = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.ShowBusyIndicatorDescriptor);
            visualAnalyzerSettings.ColorIdentifiers = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.ColorIdentifiersDescriptor);
            visualFeaturesSettings.HideVisualStudioSmartTags = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.HideVisualStudioSmartTagsDescriptor);
        }

        /// <summary>
        /// Copies the two update check flags.
        /// </summary>
        private void ConvertUpdateSettings(LegacySettings.WritableSettings oldSettings, ISettingsService settingsService)
        {
            var updaterSettings = settingsService.Get<UpdaterSettings>();

            updaterSettings.AutomaticallyCheckForUpdates = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.AutomaticallyCheckForUpdatesDescriptor);
            updaterSettings.IncludeInternalBuildsWhenCheckForUpdates = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.IncludeInternalBuildsWhenCheckUpdateDescriptor);
        }

        /// <summary>
        /// Copies the analysis filters, the process and delay options, and the ignored languages.
        /// It then rebuilds the error/warning display options and the hint options from the legacy
        /// per-group values.
        /// </summary>
        private void ConvertCodeAnalysisSettings(LegacySettings.WritableSettings oldSettings, ISettingsService settingsService, List<CodeMarkerGroup> allGroupMarkers)
        {
            var codeAnalysisSettings = settingsService.Get<CodeAnalysisSettings>();
            var analysisSettings = settingsService.Get<AnalysisSettings>();
            var hintsSettings = settingsService.Get<HintsSettings>();
            
            // Filters are carried over as raw strings, without parsing.
            codeAnalysisSettings.FileFilters = oldSettings.GetSettingValue<string>(LegacySettingsDescriptors.FileFiltersDescriptor);
            codeAnalysisSettings.ProjectFilters = oldSettings.GetSettingValue<string>(LegacySettingsDescriptors.ProjectFiltersDescriptor);
            analysisSettings.Use64BitAnalysisProcess = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.Use64BitAnalysisProcessDescriptor);
            analysisSettings.RecheckDelayMilliseconds = oldSettings.GetSettingValue<int>(LegacySettingsDescriptors.RecheckDelayMillisecondsDescriptor);

            // Cleared before copying so the result is exactly the legacy list. If the legacy list
            // comes back null, ForEach throws. That ends this area after the filters and delay
            // have already been assigned.
            codeAnalysisSettings.IgnoredLanguages.Value.Clear();
            oldSettings.GetSettingValue<List<string>>(LegacySettingsDescriptors.IgnoredLanguagesDescriptor).ForEach(l => codeAnalysisSettings.IgnoredLanguages.Value.Add(l));

            CodeMarkersAppearanceOption codeMarkersAppearance = settingsService.Get<CodeAnalysisProblemsSettings>().CodeMarkersAppearance;
            // Only groups whose appearance counts as error or warning feed the display options.
            // Hint groups go to the hints below. A group that is neither contributes to neither.
            this.ConvertCodeMarkersAppearance(oldSettings, codeMarkersAppearance, allGroupMarkers.Where(m => CodeMarkerAppearanceExtensions.IsErrorOrWarning(m.Appearance)));

            HintsOption hintsAppearance = hintsSettings.Hints;
            this.ConvertHintsOptions(oldSettings, hintsAppearance, allGroupMarkers.Where(m => CodeMarkerAppearanceExtensions.IsHint(m.Appearance)));
        }

        /// <summary>
        /// Rebuilds the display option collection from scratch, adding one entry per group keyed by
        /// the group's DisplaySettingKey and tagged with the group's language.
        /// </summary>
        private void ConvertCodeMarkersAppearance(LegacySettings.WritableSettings oldSettings, CodeMarkersAppearanceOption codeMarkersAppearance, IEnumerable<CodeMarkerGroup> codeMarkerGroups)
        {
            codeMarkersAppearance.Value.Clear();

            foreach (CodeMarkerGroup codeMarkerGroup in codeMarkerGroups)
            {
                WarningDisplayOption setting = oldSettings.GetSettingValue<WarningDisplayOption>(codeMarkerGroup.DisplaySettingKey);
                // Starts at the enum's zero value, and only Warn and Skip are carried over
                // explicitly. For example, a stored Warn stays Warn, while any other stored value
                // becomes 0.
                WarningDisplayOption settingNeed = 0;
                if (setting == WarningDisplayOption.Warn)
                {
                    settingNeed = WarningDisplayOption.Warn;
                }
                else if (setting == WarningDisplayOption.Skip)
                {
                    settingNeed = WarningDisplayOption.Skip;
                }

                // The key is the same DisplaySettingKey that was used to read the legacy value.
                // Each group therefore maps to its own entry.
                codeMarkersAppearance.Value.Add(codeMarkerGroup.DisplaySettingKey, new DisplayOption(codeMarkerGroup.Language, settingNeed));
            }
        }

        /// <summary>
        /// Rebuilds the hint options from scratch, adding one boolean option per hint group, keyed
        /// by DisplaySettingKey and carrying the group's language.
        /// </summary>
        private void ConvertHintsOptions(LegacySettings.WritableSettings oldSettings, HintsOption codeMarkersAppearance, IEnumerable<CodeMarkerGroup> codeMarkerGroups)
        {
            codeMarkersAppearance.Value.Clear();

            foreach (CodeMarkerGroup codeMarkerGroup in codeMarkerGroups)
            {
                // Reads the whole Setting<bool> object rather than just its value, and then uses
                // its Value.
                Setting<bool> setting = oldSettings.GetSetting<bool>(codeMarkerGroup.DisplaySettingKey);
                codeMarkersAppearance.Value.Add(codeMarkerGroup.DisplaySettingKey, new HintBoolOption(codeMarkerGroup.Language, setting.Value));
            }
        }

        /// <summary>
        /// Copies the single quick fix option.
        /// </summary>
        private void ConvertQuickFixedSettings(LegacySettings.WritableSettings oldSettings, ISettingsService settingsService)
        {
            var quickFixedSettings = settingsService.Get<QuickFixesSettings>();

            quickFixedSettings.NavigateToGeneratedCode = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.NavigateToGeneratedCodeDescriptor);
        }

        /// <summary>
        /// The legacy file had a single set of typing assistance flags. The same three values are
        /// copied to every language: C#, JavaScript, VB and Less.
        /// </summary>
        private void ConvertTypingAssistanceSettings(LegacySettings.WritableSettings oldSettings, ISettingsService settingsService)
        {
            var typingAssistanceSettings = settingsService.Get<TypingAssistanceSettings>();

            typingAssistanceSettings.CSharpUseTypingAssistance = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.UseTypingAssistanceDescriptor);
            typingAssistanceSettings.CSharpFormatOnClosingBrace = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.FormatOnClosingBraceDescriptor);
            typingAssistanceSettings.CSharpFormatOnSemicolon = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.FormatOnSemicolonDescriptor);

            typingAssistanceSettings.JsUseTypingAssistance = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.UseTypingAssistanceDescriptor);
            typingAssistanceSettings.JsFormatOnClosingBrace = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.FormatOnClosingBraceDescriptor);
            typingAssistanceSettings.JsFormatOnSemicolon = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.FormatOnSemicolonDescriptor);

            // VB receives only two of the three flags, with no semicolon formatting option.
            typingAssistanceSettings.VbUseTypingAssistance = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.UseTypingAssistanceDescriptor);
            typingAssistanceSettings.VbFormatOnClosingBrace = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.FormatOnClosingBraceDescriptor);

            typingAssistanceSettings.LessUseTypingAssistance = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.UseTypingAssistanceDescriptor);
            typingAssistanceSettings.LessFormatOnClosingBrace = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.FormatOnClosingBraceDescriptor);
            typingAssistanceSettings.LessFormatOnSemicolon = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.FormatOnSemicolonDescriptor);
        }

        /// <summary>
        /// Converts the structural highlighting color, the enable flag, the item list and the line
        /// type. The color and line type are stored as strings in the legacy file.
        /// </summary>
        private void ConvertStructuralHighlitingSettings(LegacySettings.WritableSettings oldSettings, ISettingsService settingsService)
        {
            var structuralHighlightingSettings = settingsService.Get<StructuralHighlightingSettings>();

            // Parsed with the WPF ColorConverter, which accepts forms such as "#FF0000" or a named
            // color like "Red". An unparseable string throws, and the remaining three properties
            // of this area are then not set.
            structuralHighlightingSettings.DefaultColor = (Color)ColorConverter.ConvertFromString(oldSettings.GetSettingValue<string>(LegacySettingsDescriptors.DefaultColorDescriptor));
            structuralHighlightingSettings.EnableStructuralHighlighting = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.EnableStructuralHighlightingDescriptor);
            // Each legacy item is wrapped in a HighlightingItemSubOption. The resulting list
            // replaces whatever list was there before.
            structuralHighlightingSettings.HighlightingItems = new HighlitingItemsList(oldSettings.GetSettingValue<List<HighlightingItem>>(LegacySettingsDescriptors.HighlightingItemsDescriptor).Select(i => new HighlightingItemSubOption(i)));

            // Enum.Parse is case-sensitive here, accepts a member name or a numeric string, and
            // throws on an unknown name. Because this runs last, the color, flag and items are
            // already applied when it fails.
            structuralHighlightingSettings.LineType = (LineType)Enum.Parse(typeof(LineType), oldSettings.GetSettingValue<string>(LegacySettingsDescriptors.LineTypeDescriptor));
        }

        /// <summary>
        /// Assigns the list object returned by the legacy settings directly, without building a new
        /// list.
        /// </summary>
        private void ConvertToDoItemsSettings(LegacySettings.WritableSettings oldSettings, ISettingsService settingsService)
        {
            var todoItemSettigns = settingsService.Get<ToDoItemPatternSettings>();

            todoItemSettigns.ToDoItemPatterns = oldSettings.GetSettingValue<List<ToDoItemPattern>>(LegacySettingsDescriptors.ToDoItemPatternDescriptor);
        }

        /// <summary>
        /// Copies the shadow copy flag and the browser path string.
        /// </summary>
        private void ConvertUnitTestingSettings(LegacySettings.WritableSettings oldSettings, ISettingsService settingsService)
        {
            var unitTestingSettings = settingsService.Get<UnitTestingSettings>();

            unitTestingSettings.ShadowCopyAssemblies = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.ShadowCopyAssembliesDescriptor);
            unitTestingSettings.PreferedBrowserPathTests = oldSettings.GetSettingValue<string>(LegacySettingsDescriptors.PreferedBrowserPathTestsDescriptor);
        }

        /// <summary>
        /// Copies the visual aid behaviour flags, the size and the keyboard shortcut flag.
        /// </summary>
        private void ConvertVisualAidSettings(LegacySettings.WritableSettings oldSettings, ISettingsService settingsService)
        {
            var visualAidSettings = settingsService.Get<VisualAidSettings>();

            visualAidSettings.EnableKeyboardModeOnHeaderMouseClick = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.EnableKeyboardModeOnHeaderMouseClickDescriptor);
            visualAidSettings.HideHeaderOnMouseLeave = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.HideHeaderOnMouseLeaveDescriptor);
            visualAidSettings.ShowHeaderOnMouseHover = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.ShowHeaderOnMouseHoverDescriptor);
            visualAidSettings.ShowMenusOnMouseHover = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.ShowMenusOnMouseHoverDescriptor);
            visualAidSettings.ShowVisualAidTag = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.ShowVisualAidTagDescriptor);
            visualAidSettings.SwitchMenusOnMouseHover = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.SwitchMenusOnMouseHoverDescriptor);
            // The legacy double is wrapped in a DoubleSettingsOption, which is the type the
            // current settings expect.
            visualAidSettings.VisualAidSize = new DoubleSettingsOption(oldSettings.GetSettingValue<double>(LegacySettingsDescriptors.VisualAidSizeDescriptor));
            // The new ShowKeyboardShortcuts option is fed from the legacy key bindings descriptor.
            visualAidSettings.ShowKeyboardShortcuts = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.ShowKeyBindingsDescriptor);
        }

        /// <summary>
        /// Fills ApplicationState, which belongs to the application state service. That service is
        /// saved by its own Save call in ConvertSettings.
        /// </summary>
        private void ConvertApplicationState(LegacySettings.WritableSettings oldSettings, IApplicationStateService applicationStateService)
        {
            var state = applicationStateService.Get<ApplicationState>();

            state.CurrentProductVersion = oldSettings.GetSettingValue<string>(LegacySettingsDescriptors.CurrentProductVersionDescriptor);
            state.LastFoundVersion = oldSettings.GetSettingValue<string>(LegacySettingsDescriptors.LastFoundVersionDescriptor);
            state.ReportingEmail = oldSettings.GetSettingValue<string>(LegacySettingsDescriptors.ReportingEmailDescriptor);
            state.ReportingUseTelerikAccount = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.ReportingUseTelerikAccountDescriptor);
            // The field types follow the legacy descriptors: this one is read as a string, while
            // the status bar flag below is a bool.
            state.VS2010ErrorCheckingHasBeenDisabled = oldSettings.GetSettingValue<string>(LegacySettingsDescriptors.VS2010ErrorCheckingHasBeenDisabledDescriptor);
            state.VS2010StatusBarHasBeenEnabled = oldSettings.GetSettingValue<bool>(LegacySettingsDescriptors.VS2010StatusBarHasBeenEnabledDescriptor);
        }

        /// <summary>
        /// Builds the legacy file path fresh on every call. FileInfo does not require the file to
        /// exist, so callers check existence themselves.
        /// </summary>
        private static FileInfo GetUserSettingsFile()
        {
            string settingsFileName = Path.Combine(JustCodeConfig.JustCodeRoamingUserDirectory, LegacySettings.Settings.UserSettingsFileName);
            FileInfo settingsFile = new FileInfo(settingsFileName);

            return settingsFile;
        }

        /// <summary>
        /// Reads the legacy file using both the descriptors declared on LegacySettingsDescriptors
        /// and descriptors produced for the given marker groups. It returns null instead of
        /// throwing on any failure.
        /// </summary>
        private WritableSettings LoadLegacySettings(List<CodeMarkerGroup> allGroupMarkers)
        {
            try
            {
                var descriptorsCollection = SettingsHelper.GetSettingDescriptorsFromType(typeof(LegacySettingsDescriptors));
                // Adds descriptors built from the marker groups to the collection, so that values
                // keyed by each group's DisplaySettingKey can be read during the code analysis
                // conversion.
                LegacySettingsDescriptors.GetAllSettingDescriptors(allGroupMarkers).ToList().ForEach(d => descriptorsCollection.Add(d));

                var legacySettings = new WritableSettings(GetUserSettingsFile(), descriptorsCollection, null);
                // Values are read here. Failures in reading or parsing the file surface as
                // exceptions caught below.
                legacySettings.FillValues();
                return legacySettings;
            }
            catch (Exception ex)
            {
                // Returning null makes ConvertSettings skip the conversion, the saves and the
                // rename.
                Logger.LogException(ex, "Could not load legacy settings for converting. Using default settings");
                return null;
            }

        }

        /// <summary>
        /// Lazily flattens the groups of every definition, in definition order. It is enumerated
        /// once by AddRange in ConvertSettings.
        /// </summary>
        private static IEnumerable<CodeMarkerGroup> GetAllCodeMarkerGroups(IEnumerable<ICodeMarkerGroupDefinition> codeMarkeGroupProviders)
        {
            foreach (var provider in codeMarkeGroupProviders)
            {
                foreach (var codeMarkerGroup in provider.CodeMarkerGroups)
                {
                    yield return codeMarkerGroup;
                }
            }
        }

        #region Methods used for a manual convert

        /// <summary>
        /// Loads only the template descriptors from the given file and runs the template converter.
        /// Exceptions are not caught, and nothing is saved, so the caller must save the settings
        /// service.
        /// </summary>
        internal void ConvertTemplatesFromFile(FileInfo file, ISettingsService settingsService)
        {
            var templatesDescriptors = new SettingDescriptorCollection();
            templatesDescriptors.Add(LegacySettingsDescriptors.CodeTemplatesDescriptor);
            templatesDescriptors.Add(LegacySettingsDescriptors.TemplateAcronymExpansionTriggerDescriptor);
            templatesDescriptors.Add(LegacySettingsDescriptors.EnableAcronymExpansionDescriptor);
            templatesDescriptors.Add(LegacySettingsDescriptors.ShowSuggestionsInTemplatesDescriptor);

            // Same loading pattern as LoadLegacySettings, but restricted to this area's
            // descriptors and reading whichever file the caller passes in.
            var oldSettings = new WritableSettings(file, templatesDescriptors, null);
            oldSettings.FillValues();

            ConvertTemplates(oldSettings, settingsService);
        }

        /// <summary>
        /// Loads only the navigation descriptors from the given file and converts them. Exceptions
        /// propagate, and saving is left to the caller.
        /// </summary>
        internal void ConvertNavigationSettingsFromFile(FileInfo file, ISettingsService settingsService)
        {
            var navigationDescriptors = new SettingDescriptorCollection();
            navigationDescriptors.Add(LegacySettingsDescriptors.GoToUsageNavigateOnOneResultDescriptor);
            navigationDescriptors.Add(LegacySettingsDescriptors.GoToInheritorNavigateOnOneResultDescriptor);
            navigationDescriptors.Add(LegacySettingsDescriptors.OverrideMiddleMouseButtonDescriptor);
            navigationDescriptors.Add(LegacySettingsDescriptors.AutomaticDecompileForMetadataMembersDescriptor);
            navigationDescriptors.Add(LegacySettingsDescriptors.OverrideCtrlLeftMouseButtonDescriptor);
            navigationDescriptors.Add(LegacySettingsDescriptors.FindResultsTabsCountDescriptor);

            var oldSettings = new WritableSettings(file, navigationDescriptors, null);
            oldSettings.FillValues();

            ConvertNavigationSettings(oldSettings, settingsService);
        }

        /// <summary>
        /// Loads only the refactoring descriptors from the given file and converts them. Exceptions
        /// propagate, and saving is left to the caller.
        /// </summary>
        internal void ConvertRefactoringSettingsFromFile(FileInfo file, ISettingsService settingsService)
        {
            var refactoringDescriptors = new SettingDescriptorCollection();
            refactoringDescriptors.Add(LegacySettingsDescriptors.GenerateNotImplementedExceptionDescriptor);
            refactoringDescriptors.Add(LegacySettingsDescriptors.AddAutoImplPropertiesWhenAddingStubsDescriptor);
            refactoringDescriptors.Add(LegacySettingsDescriptors.OverrideVirtualMembersWhenCreateDerivedTypeDescriptor);
            refactoringDescriptors.Add(LegacySettingsDescriptors.ConfirmRefactoringDescriptor);
            refactoringDescriptors.Add(LegacySettingsDescriptors.RefactoringOpenAllFilesWithChangesDescriptor);
            refactoringDescriptors.Add(LegacySettingsDescriptors.ShowHelpPopupDescriptor);
            refactoringDescriptors.Add(LegacySettingsDescriptors.ShowNameSuggestionsDescriptor);
            refactoringDescriptors.Add(LegacySettingsDescriptors.UpdateInvocationsDescriptor);

            var oldSettings = new WritableSettings(file, refactoringDescriptors, null);
            oldSettings.FillValues();

            ConvertRefactoringSettings(oldSettings, settingsService);
        }

        /// <summary>
        /// Loads the visual feature descriptors from the given file and runs the visual features
        /// converter. Nothing is saved here.
        /// </summary>
        internal void ConvertVisualFeaturesSettingsFromFile(FileInfo file, ISettingsService settingsService)
        {
            var visualFeaturesDescriptors = new SettingDescriptorCollection();
            visualFeaturesDescriptors.Add(LegacySettingsDescriptors.ShowAnalysisReportPopupDescriptor);
            visualFeaturesDescriptors.Add(LegacySettingsDescriptors.ShowBusyIndicatorDescriptor);
            visualFeaturesDescriptors.Add(LegacySettingsDescriptors.ColorIdentifiersDescriptor);
            visualFeaturesDescriptors.Add(LegacySettingsDescriptors.ShowKeyBindingsDescriptor);
            visualFeaturesDescriptors.Add(LegacySettingsDescriptors.HideVisualStudioSmartTagsDescriptor);

            var oldSettings = new WritableSettings(file, visualFeaturesDescriptors, null);
            oldSettings.FillValues();

            ConvertVisualFeaturesSettings(oldSettings, settingsService);
        }

        /// <summary>
        /// Loads the two update descriptors from the given file and converts them. Saving is left
        /// to the caller.
        /// </summary>
        internal void ConvertUpdateSettingsFromFile(FileInfo file, ISettingsService settingsService)
        {
            var updateDescriptors = new SettingDescriptorCollection();
            updateDescriptors.Add(LegacySettingsDescriptors.AutomaticallyCheckForUpdatesDescriptor);
            updateDescriptors.Add(LegacySettingsDescriptors.IncludeInternalBuildsWhenCheckUpdateDescriptor);

            var oldSettings = new WritableSettings(file, updateDescriptors, null);
            oldSettings.FillValues();

            ConvertUpdateSettings(oldSettings, settingsService);
        }

        /// <summary>
        /// Loads the code analysis descriptors from the given file and converts them.
        /// </summary>
        internal void ConvertCodeAnalysisSettingsFromFile(FileInfo file, ISettingsService settingsService)
        {
            var codeAnalysisDescriptors = new SettingDescriptorCollection();
            codeAnalysisDescriptors.Add(LegacySettingsDescriptors.Use64BitAnalysisProcessDescriptor);
            codeAnalysisDescriptors.Add(LegacySettingsDescriptors.FileFiltersDescriptor);
            codeAnalysisDescriptors.Add(LegacySettingsDescriptors.ProjectFiltersDescriptor);
            codeAnalysisDescriptors.Add(LegacySettingsDescriptors.RecheckDelayMillisecondsDescriptor);
            codeAnalysisDescriptors.Add(LegacySettingsDescriptors.IgnoredLanguagesDescriptor);
            codeAnalysisDescriptors.Add(LegacySettingsDescriptors.IgnoredErrorsDescriptor);

            var oldSettings = new WritableSettings(file, codeAnalysisDescriptors, null);
            oldSettings.FillValues();

            // An empty group list is passed. Both the display options and the hint options are
            // therefore cleared and left empty.
            ConvertCodeAnalysisSettings(oldSettings, settingsService, new List<CodeMarkerGroup>());
        }

        /// <summary>
        /// Loads the quick fix descriptor from the given file and converts it.
        /// </summary>
        internal void ConvertQuickFixedSettingsFromFile(FileInfo file, ISettingsService settingsService)
        {
            var quickFixDescriptors = new SettingDescriptorCollection();
            quickFixDescriptors.Add(LegacySettingsDescriptors.NavigateToGeneratedCodeDescriptor);

            var oldSettings = new WritableSettings(file, quickFixDescriptors, null);
            oldSettings.FillValues();

            ConvertQuickFixedSettings(oldSettings, settingsService);
        }

        /// <summary>
        /// Loads the three shared typing assistance descriptors. The converter then fans them out
        /// to every language.
        /// </summary>
        internal void ConvertTypingAssistanceSettingsFromFile(FileInfo file, ISettingsService settingsService)
        {
            var typingAssistanceDescriptors = new SettingDescriptorCollection();
            typingAssistanceDescriptors.Add(LegacySettingsDescriptors.UseTypingAssistanceDescriptor);
            typingAssistanceDescriptors.Add(LegacySettingsDescriptors.FormatOnClosingBraceDescriptor);
            typingAssistanceDescriptors.Add(LegacySettingsDescriptors.FormatOnSemicolonDescriptor);

            var oldSettings = new WritableSettings(file, typingAssistanceDescriptors, null);
            oldSettings.FillValues();

            ConvertTypingAssistanceSettings(oldSettings, settingsService);
        }

        /// <summary>
        /// Loads the structural highlighting descriptors. The color and line type strings must
        /// parse, or the converter throws to the caller.
        /// </summary>
        internal void ConvertStructuralHighlitingSettingsFromFile(FileInfo file, ISettingsService settingsService)
        {
            var structuralHighlitingDescriptors = new SettingDescriptorCollection();
            structuralHighlitingDescriptors.Add(LegacySettingsDescriptors.DefaultColorDescriptor);
            structuralHighlitingDescriptors.Add(LegacySettingsDescriptors.EnableStructuralHighlightingDescriptor);
            structuralHighlitingDescriptors.Add(LegacySettingsDescriptors.HighlightingItemsDescriptor);
            structuralHighlitingDescriptors.Add(LegacySettingsDescriptors.LineTypeDescriptor);

            var oldSettings = new WritableSettings(file, structuralHighlitingDescriptors, null);
            oldSettings.FillValues();

            ConvertStructuralHighlitingSettings(oldSettings, settingsService);
        }

        /// <summary>
        /// Loads the to-do pattern descriptor and assigns the resulting list.
        /// </summary>
        internal void ConvertToDoItemsSettingsFromFile(FileInfo file, ISettingsService settingsService)
        {
            var todoItemDescriptors = new SettingDescriptorCollection();
            todoItemDescriptors.Add(LegacySettingsDescriptors.ToDoItemPatternDescriptor);

            var oldSettings = new WritableSettings(file, todoItemDescriptors, null);
            oldSettings.FillValues();

            ConvertToDoItemsSettings(oldSettings, settingsService);
        }

        /// <summary>
        /// Loads the unit testing descriptors from the given file and converts them.
        /// </summary>
        internal void ConvertUnitTestingSettingsFromFile(FileInfo file, ISettingsService settingsService)
        {
            var unitTestingDescriptors = new SettingDescriptorCollection();
            unitTestingDescriptors.Add(LegacySettingsDescriptors.ShadowCopyAssembliesDescriptor);
            unitTestingDescriptors.Add(LegacySettingsDescriptors.PreferedBrowserPathTestsDescriptor);

            var oldSettings = new WritableSettings(file, unitTestingDescriptors, null);
            oldSettings.FillValues();

            ConvertUnitTestingSettings(oldSettings, settingsService);
        }

        /// <summary>
        /// Loads the visual aid descriptors from the given file and converts them. Saving is left
        /// to the caller.
        /// </summary>
        internal void ConvertVisualAidSettingsFromFile(FileInfo file, ISettingsService settingsService)
        {
            var visualAidDescriptors = new SettingDescriptorCollection();
            visualAidDescriptors.Add(LegacySettingsDescriptors.EnableKeyboardModeOnHeaderMouseClickDescriptor);
            visualAidDescriptors.Add(LegacySettingsDescriptors.HideHeaderOnMouseLeaveDescriptor);
            visualAidDescriptors.Add(LegacySettingsDescriptors.HideMenusOnMouseLeaveDescriptor);
            visualAidDescriptors.Add(LegacySettingsDescriptors.ShowHeaderOnMouseHoverDescriptor);
            visualAidDescriptors.Add(LegacySettingsDescriptors.ShowMenusOnMouseHoverDescriptor);
            visualAidDescriptors.Add(LegacySettingsDescriptors.ShowVisualAidTagDescriptor);
            visualAidDescriptors.Add(LegacySettingsDescriptors.SwitchMenusOnMouseHoverDescriptor);
            visualAidDescriptors.Add(LegacySettingsDescriptors.VisualAidSizeDescriptor);
            visualAidDescriptors.Add(LegacySettingsDescriptors.ShowKeyBindingsDescriptor);

            var oldSettings = new WritableSettings(file, visualAidDescriptors, null);
            oldSettings.FillValues();
            ConvertVisualAidSettings(oldSettings, settingsService);
        }

        /// <summary>
        /// Loads the application state descriptors and converts them into the application state
        /// service. The caller must call Save on that service for the changes to persist.
        /// </summary>
        internal void ConvertApplicationStateFromFile(FileInfo file, IApplicationStateService applicationStateService)
        {
            var applicationStateDescriptors = new SettingDescriptorCollection();
            applicationStateDescriptors.Add(LegacySettingsDescriptors.CurrentProductVersionDescriptor);
            applicationStateDescriptors.Add(LegacySettingsDescriptors.KeybindingProfileDescriptor);
            applicationStateDescriptors.Add(LegacySettingsDescriptors.KeyBindingVersion2008Descriptor);
            applicationStateDescriptors.Add(LegacySettingsDescriptors.KeyBindingVersion2010Descriptor);
            applicationStateDescriptors.Add(LegacySettingsDescriptors.LastFoundVersionDescriptor);
            applicationStateDescriptors.Add(LegacySettingsDescriptors.ReportingEmailDescriptor);
            applicationStateDescriptors.Add(LegacySettingsDescriptors.ReportingEmailSetDescriptor);
            applicationStateDescriptors.Add(LegacySettingsDescriptors.ReportingTelerikKeyDescriptor);
            applicationStateDescriptors.Add(LegacySettingsDescriptors.ReportingUseTelerikAccountDescriptor);
            applicationStateDescriptors.Add(LegacySettingsDescriptors.VS2008ErrorCheckingHasBeenDisabledDescriptor);
            applicationStateDescriptors.Add(LegacySettingsDescriptors.VS2010ErrorCheckingHasBeenDisabledDescriptor);
            applicationStateDescriptors.Add(LegacySettingsDescriptors.VS2010StatusBarHasBeenEnabledDescriptor);

            var oldSettings = new WritableSettings(file, applicationStateDescriptors, null);
            oldSettings.FillValues();

            ConvertApplicationState(oldSettings, applicationStateService);
        }

        #endregion
    }
}
