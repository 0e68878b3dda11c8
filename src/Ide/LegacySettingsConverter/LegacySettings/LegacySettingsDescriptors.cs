/*
 * Holds the description of every setting in the older settings file as static descriptors, each
 * made from a key, a category constant and a default value. The descriptor class picks the kind of
 * value: boolean, integer, double, string, serializable string list, or a type of its own for
 * templates, shortcuts, to-do patterns and highlighting items. The highlighting-items descriptor
 * is built through a guarded helper and is null when WPF assemblies cannot be found.
 * GetAllSettingDescriptors lazily adds one descriptor per distinct display key of the code marker
 * groups it is given.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;
using Telerik.JustCode.CodeNavigation.Data;
using Telerik.JustCode.CodeTemplates.Options;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonSettings;

namespace Telerik.JustCode.LegacySettingsConverter.LegacySettings
{
    /// <summary>
    /// The settings of the older version's settings file (userConfiguration.xml): an element's name is
    /// the setting's key, its text the value. The display settings of the code marker groups are keyed
    /// by the groups' display setting keys.
    /// </summary>
    internal static class LegacySettingsDescriptors
    {
        /// <summary>
        /// Category names shared by the descriptors below. Each descriptor takes one of them as its
        /// second constructor argument, so a setting's category follows from the constant it uses.
        /// </summary>
        private const string Templates = "Templates";
        private const string Navigation = "Navigation";
        private const string Refactorings = "Refactorings";
        private const string VisualFeatures = "VisualFeatures";
        private const string Updates = "Updates";
        private const string CodeAnalysis = "CodeAnalysis";
        private const string QuickFixes = "QuickFixes";
        private const string TypingAssistance = "TypingAssistance";
        private const string StructuralHighlighting = "StructuralHighlighting";
        private const string ToDoItems = "ToDoItems";
        private const string UnitTesting = "UnitTesting";
        private const string VisualAid = "VisualAid";
        private const string ApplicationState = "ApplicationState";
        /// <summary>
        /// Serves two defaults: the string default of the DefaultColor setting, and the Color that
        /// the default highlighting items are built from. Because both come from this one constant,
        /// they cannot drift apart.
        /// </summary>
        private const string DefaultColor = "#FFA9A9A9";

        /// <summary>
        /// The default is a fresh TemplateOptions instance, created once when the class is
        /// initialized.
        /// </summary>
        public static readonly SettingDescriptor CodeTemplatesDescriptor = new TemplateOptionsSettingsDescriptor("CodeTemplates", Templates, new TemplateOptions());
        /// <summary>
        /// Unlike its neighbours, this descriptor takes no default argument here.
        /// </summary>
        public static readonly SettingDescriptor TemplateAcronymExpansionTriggerDescriptor = new TemplateExpansionShortcutSettingDescriptor("TemplateAcronymExpansionTrigger", Templates);
        public static readonly SettingDescriptor ShowSuggestionsInTemplatesDescriptor = new BooleanSettingDescriptor("ShowSuggestionsInTemplates", Templates, true);
        public static readonly SettingDescriptor EnableAcronymExpansionDescriptor = new BooleanSettingDescriptor("EnableAcronymExpansion", Templates, true);

        public static readonly SettingDescriptor GoToUsageNavigateOnOneResultDescriptor = new BooleanSettingDescriptor("GoToUsageNavigateOnOneResult", Navigation, true);
        public static readonly SettingDescriptor GoToInheritorNavigateOnOneResultDescriptor = new BooleanSettingDescriptor("GoToInheritorNavigateOnOneResult", Navigation, true);
        public static readonly SettingDescriptor OverrideMiddleMouseButtonDescriptor = new BooleanSettingDescriptor("OverrideMiddleMouseButton", Navigation, true);
        public static readonly SettingDescriptor AutomaticDecompileForMetadataMembersDescriptor = new BooleanSettingDescriptor("AutomaticDecompileForMetadataMembers", Navigation, true);
        public static readonly SettingDescriptor OverrideCtrlLeftMouseButtonDescriptor = new BooleanSettingDescriptor("OverrideCtrlLeftMouseButton", Navigation, true);
        /// <summary>
        /// An integer setting whose default is 5.
        /// </summary>
        public static readonly SettingDescriptor FindResultsTabsCountDescriptor = new IntegerSettingDescriptor("FindResultsTabsCount", Navigation, 5);

        public static readonly SettingDescriptor GenerateNotImplementedExceptionDescriptor = new BooleanSettingDescriptor("GenerateNotImplementedException", Refactorings, true);
        public static readonly SettingDescriptor AddAutoImplPropertiesWhenAddingStubsDescriptor = new BooleanSettingDescriptor("AddAutoImplPropertiesWhenAddingStubs", Refactorings, false);
        public static readonly SettingDescriptor OverrideVirtualMembersWhenCreateDerivedTypeDescriptor = new BooleanSettingDescriptor("OverrideVirtualMembersWhenCreateDerivedType", Refactorings, true);
        public static readonly SettingDescriptor ConfirmRefactoringDescriptor = new BooleanSettingDescriptor("ConfirmRefactoring", Refactorings, true);
        public static readonly SettingDescriptor RefactoringOpenAllFilesWithChangesDescriptor = new BooleanSettingDescriptor("RefactoringOpenAllFilesWithChanges", Refactorings, true);
        public static readonly SettingDescriptor ShowHelpPopupDescriptor = new BooleanSettingDescriptor("ShowHelpPopup", Refactorings, true);
        public static readonly SettingDescriptor ShowNameSuggestionsDescriptor = new BooleanSettingDescriptor("ShowNameSuggestions", Refactorings, true);
        public static readonly SettingDescriptor UpdateInvocationsDescriptor = new BooleanSettingDescriptor("UpdateInvocations", Refactorings, true);

        public static readonly SettingDescriptor ShowAnalysisReportPopupDescriptor = new BooleanSettingDescriptor("ShowAnalysisReportPopup", VisualFeatures, true);
        public static readonly SettingDescriptor ShowBusyIndicatorDescriptor = new BooleanSettingDescriptor("ShowBusyIndicator", VisualFeatures, true);
        public static readonly SettingDescriptor ColorIdentifiersDescriptor = new BooleanSettingDescriptor("ColorIdentifiers", VisualFeatures, false);
        public static readonly SettingDescriptor ShowKeyBindingsDescriptor = new BooleanSettingDescriptor("ShowKeyBindings", VisualFeatures, true);
        public static readonly SettingDescriptor HideVisualStudioSmartTagsDescriptor = new BooleanSettingDescriptor("HideVisualStudioSmartTags", VisualFeatures, false);

        public static readonly SettingDescriptor AutomaticallyCheckForUpdatesDescriptor = new BooleanSettingDescriptor("AutomaticallyCheckForUpdates", Updates, true);
        public static readonly SettingDescriptor IncludeInternalBuildsWhenCheckUpdateDescriptor = new BooleanSettingDescriptor("IncludeInternalBuildsWhenCheckUpdate", Updates, true);

        public static readonly SettingDescriptor FileFiltersDescriptor = new StringSettingDescriptor("FileFilters", CodeAnalysis, string.Empty);
        public static readonly SettingDescriptor ProjectFiltersDescriptor = new StringSettingDescriptor("ProjectFilters", CodeAnalysis, string.Empty);
        public static readonly SettingDescriptor Use64BitAnalysisProcessDescriptor = new BooleanSettingDescriptor("Use64BitAnalysisProcess", CodeAnalysis, false);
        /// <summary>
        /// An integer setting whose default is 50.
        /// </summary>
        public static readonly SettingDescriptor RecheckDelayMillisecondsDescriptor = new IntegerSettingDescriptor("RecheckDelayMilliseconds", CodeAnalysis, 50);
        /// <summary>
        /// This default and the one for IgnoredErrors are separate List&lt;string&gt; instances,
        /// each created once during type initialization.
        /// </summary>
        public static readonly SettingDescriptor IgnoredLanguagesDescriptor = new SerializableSettingDescriptor<List<string>>("IgnoredLanguages", CodeAnalysis, new List<string>());
        public static readonly SettingDescriptor IgnoredErrorsDescriptor = new SerializableSettingDescriptor<List<string>>("IgnoredErrors", CodeAnalysis, new List<string>());

        public static readonly SettingDescriptor NavigateToGeneratedCodeDescriptor = new BooleanSettingDescriptor("NavigateToGeneratedCode", QuickFixes, true);

        public static readonly SettingDescriptor UseTypingAssistanceDescriptor = new BooleanSettingDescriptor("UseTypingAssistance", TypingAssistance, false);
        public static readonly SettingDescriptor FormatOnClosingBraceDescriptor = new BooleanSettingDescriptor("FormatOnClosingBrace", TypingAssistance, false);
        public static readonly SettingDescriptor FormatOnSemicolonDescriptor = new BooleanSettingDescriptor("FormatOnSemicolon", TypingAssistance, false);

        /// <summary>
        /// The default is the DefaultColor constant in its string form, not a parsed colour.
        /// </summary>
        public static readonly SettingDescriptor DefaultColorDescriptor = new StringSettingDescriptor("DefaultColor", StructuralHighlighting, DefaultColor);
        public static readonly SettingDescriptor EnableStructuralHighlightingDescriptor = new BooleanSettingDescriptor("EnableStructuralHighlighting", StructuralHighlighting, true);
        public static readonly SettingDescriptor LineTypeDescriptor = new StringSettingDescriptor("LineType", StructuralHighlighting, "SingleVerticalLine");
        /// <summary>
        /// This field can be null, so any code that reads it has to allow for that.
        /// </summary>
        public static readonly SettingDescriptor HighlightingItemsDescriptor = CreateHighlightingItemsDescriptor();

        /// <summary>
        /// The default patterns are fetched once, when this field is initialized.
        /// </summary>
        public static readonly SettingDescriptor ToDoItemPatternDescriptor = new ToDoItemPatternListSettingDescriptor("ToDoItemPatterns", ToDoItems, ToDoItemPattern.GetDefaultPatterns());

        public static readonly SettingDescriptor ShadowCopyAssembliesDescriptor = new BooleanSettingDescriptor("ShadowCopyAssemblies", UnitTesting, true);
        public static readonly SettingDescriptor PreferedBrowserPathTestsDescriptor = new StringSettingDescriptor("PreferedBrowserPathTests", UnitTesting, string.Empty);

        public static readonly SettingDescriptor EnableKeyboardModeOnHeaderMouseClickDescriptor = new BooleanSettingDescriptor("EnableKeyboardModeOnHeaderMouseClick", VisualAid, true);
        public static readonly SettingDescriptor HideHeaderOnMouseLeaveDescriptor = new BooleanSettingDescriptor("HideHeaderOnMouseLeave", VisualAid, true);
        public static readonly SettingDescriptor HideMenusOnMouseLeaveDescriptor = new BooleanSettingDescriptor("HideMenusOnMouseLeave", VisualAid, true);
        public static readonly SettingDescriptor ShowHeaderOnMouseHoverDescriptor = new BooleanSettingDescriptor("ShowHeaderOnMouseHover", VisualAid, true);
        public static readonly SettingDescriptor ShowMenusOnMouseHoverDescriptor = new BooleanSettingDescriptor("ShowMenusOnMouseHover", VisualAid, false);
        public static readonly SettingDescriptor ShowVisualAidTagDescriptor = new BooleanSettingDescriptor("ShowVisualAidTag", VisualAid, true);
        public static readonly SettingDescriptor SwitchMenusOnMouseHoverDescriptor = new BooleanSettingDescriptor("SwitchMenusOnMouseHover", VisualAid, true);
        /// <summary>
        /// The only double-valued setting, with a default of 1.0.
        /// </summary>
        public static readonly SettingDescriptor VisualAidSizeDescriptor = new DoubleSettingDescriptor("VisualAidSize", VisualAid, 1.0);

        public static readonly SettingDescriptor CurrentProductVersionDescriptor = new StringSettingDescriptor("CurrentProductVersion", ApplicationState, string.Empty);
        public static readonly SettingDescriptor LastFoundVersionDescriptor = new StringSettingDescriptor("LastFoundVersion", ApplicationState, "1.0.0.0");
        public static readonly SettingDescriptor KeybindingProfileDescriptor = new StringSettingDescriptor("KeybindingProfile", ApplicationState, string.Empty);
        public static readonly SettingDescriptor KeyBindingVersion2008Descriptor = new StringSettingDescriptor("KeyBindingVersion2008", ApplicationState, string.Empty);
        public static readonly SettingDescriptor KeyBindingVersion2010Descriptor = new StringSettingDescriptor("KeyBindingVersion2010", ApplicationState, string.Empty);
        public static readonly SettingDescriptor ReportingEmailDescriptor = new StringSettingDescriptor("ReportingEmail", ApplicationState, string.Empty);
        public static readonly SettingDescriptor ReportingEmailSetDescriptor = new BooleanSettingDescriptor("ReportingEmailSet", ApplicationState, false);
        public static readonly SettingDescriptor ReportingTelerikKeyDescriptor = new StringSettingDescriptor("ReportingTelerikKey", ApplicationState, string.Empty);
        public static readonly SettingDescriptor ReportingUseTelerikAccountDescriptor = new BooleanSettingDescriptor("ReportingUseTelerikAccount", ApplicationState, false);
        public static readonly SettingDescriptor VS2008ErrorCheckingHasBeenDisabledDescriptor = new StringSettingDescriptor("VS2008ErrorCheckingHasBeenDisabled", ApplicationState, string.Empty);
        public static readonly SettingDescriptor VS2010ErrorCheckingHasBeenDisabledDescriptor = new StringSettingDescriptor("VS2010ErrorCheckingHasBeenDisabled", ApplicationState, string.Empty);
        public static readonly SettingDescriptor VS2010StatusBarHasBeenEnabledDescriptor = new BooleanSettingDescriptor("VS2010StatusBarHasBeenEnabled", ApplicationState, false);

        /// <summary>
        /// The descriptor of the structural-highlighting items, whose default items hold WPF colours. Where
        /// WPF cannot be loaded (the engine side under Mono) there is none: the table leaves the null field
        /// out, and only the items are not converted.
        /// </summary>
        private static SettingDescriptor CreateHighlightingItemsDescriptor()
        {
            // The WPF types are used only in the separate helper method. The helper is compiled
            // when it is first called, which happens here, so a missing WPF assembly surfaces
            // inside this try. If those types were used directly in this method, the failure could
            // come before the try is entered.
            try
            {
                return CreateHighlightingItemsDescriptorWithWpf();
            }
            catch (FileNotFoundException)
            {
                // Only FileNotFoundException is caught. Any other exception thrown while building
                // the descriptor propagates out of the static initializer, and the class then
                // fails to initialize.
                return null;
            }
        }

        private static SettingDescriptor CreateHighlightingItemsDescriptorWithWpf()
        {
            // ColorConverter.ConvertFromString returns object, so the result is cast to Color
            // before it is handed to the factory of default highlighting items.
            return new HighlightingItemListSettingDescriptor("HighlightingItems", StructuralHighlighting, HighlightingItemFactory.GetDefaultHighlightingItems((Color)ColorConverter.ConvertFromString(DefaultColor)));
        }

        /// <summary>
        /// The display setting of each code marker group: how an error or warning group was shown, or
        /// whether a hint group was, with the group's own default.
        /// </summary>
        public static IEnumerable<SettingDescriptor> GetAllSettingDescriptors(IEnumerable<CodeMarkerGroup> codeMarkerGroups)
        {
            // Grouping by DisplaySettingKey and keeping First means each key produces one
            // descriptor, and the first group in enumeration order wins. For example, if two
            // groups share key K, only the first one's appearance and VisibleByDefault decide K's
            // default. This is an iterator, so codeMarkerGroups is not read until the result is
            // enumerated.
            foreach (var group in codeMarkerGroups.GroupBy(g => g.DisplaySettingKey).Select(g => g.First()))
            {
                // Error and warning groups get a three-way display option. Every other appearance
                // falls through to a plain on/off boolean.
                if (CodeMarkerAppearanceExtensions.IsErrorOrWarning(group.Appearance))
                {
                    // Visibility is checked before severity. VisibleByDefault false gives Skip
                    // even for an error group. Visible groups give Error when the appearance is an
                    // error and Warn when it is a warning.
                    var display = !group.VisibleByDefault ? WarningDisplayOption.Skip
                        : CodeMarkerAppearanceExtensions.IsError(group.Appearance) ? WarningDisplayOption.Error : WarningDisplayOption.Warn;
                    // The group's display key becomes the setting key, and the descriptor is filed
                    // under the CodeAnalysis category.
                    yield return new WarningDisplayOptionSettingDescriptor(group.DisplaySettingKey, CodeAnalysis, display);
                }
                else
                {
                    // For non-error, non-warning groups the stored default is simply whether the
                    // group is visible by default, under the same key and category scheme.
                    yield return new BooleanSettingDescriptor(group.DisplaySettingKey, CodeAnalysis, group.VisibleByDefault);
                }
            }
        }
    }
}
