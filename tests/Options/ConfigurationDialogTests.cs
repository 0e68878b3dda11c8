/*
 * Tests how the options dialog tracks modified options, registers pages and saves, against a real
 * settings service. That service is composed by MEF from the assembly that defines
 * ISettingsService. CreateSettingsService and the nested Services and NoCodeMarkerGroups are
 * shared with other test classes. Services hands the dialog the settings service, an optional
 * formatting service and an optional sync service, and null for the rest. CreateProvider composes
 * an OptionUIMetadataSettingProvider over the same catalog, so its pages and options describe the
 * same settings types the dialog edits.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using Telerik.JustCode.CloudSync;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.UI;
using Telerik.JustCode.StructuralHighlighting.Options;
using Telerik.JustCode.Formatter.Configuration;
using Telerik.JustCode.CodeTemplates.Options;
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.JustCode.UserInterface.Configuration.UI;
using Xunit;

namespace Tests.Options
{
    /// <summary>
    /// The options dialog's state over the settings service composed from Core, as the application core
    /// hands it to the dialog (the roaming folder is process-wide, hence the collection).
    /// </summary>
    [Collection("JustCodeConfig")]
    public class ConfigurationDialogTests : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "options-" + Guid.NewGuid().ToString("N"));
        readonly ISettingsService settingsService;

        public ConfigurationDialogTests()
        {
            // Created in the constructor, so each test gets a new folder and the roaming directory
            // points at it before any dialog is built.
            settingsService = CreateSettingsService(folder);
        }

        /// <summary>
        /// The settings service composed from Core, its user settings kept in the given (new) folder.
        /// </summary>
        internal static ISettingsService CreateSettingsService(string folder)
        {
            // CreateDirectory does nothing if the folder already exists, so callers may pass a
            // folder they have made themselves.
            Directory.CreateDirectory(folder);
            // Set before GetExportedValue, so the composed service keeps its user settings under
            // this folder.
            JustCodeConfig.JustCodeRoamingUserDirectory = folder;
            var container = new CompositionContainer(new AssemblyCatalog(typeof(ISettingsService).Assembly));
            // The container must hold an ICodeMarkerGroupDefinition; this one has no groups, so no
            // language-specific code marker pages exist beyond the defaults.
            container.ComposeExportedValue<ICodeMarkerGroupDefinition>(new NoCodeMarkerGroups());
            return container.GetExportedValue<ISettingsService>();
        }

        public void Dispose()
        {
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        [Fact]
        public void AnOptionIsKeptModifiedOnceUntilSetBackAndTheDialogSavesItsEdits()
        {
            var dialog = new ConfigurationDialog(new Services(settingsService));
            // The option comes from the dialog's own UserSettings, not from the service, so edits
            // stay pending until SaveSettings.
            var option = dialog.UserSettings.GetSettingObject<NavigationSettings>().FindResultsTabsCount;

            // Trace: the default is 5 (asserted below). Setting 7 reports a change, and setting 9
            // does too. The page key still appears once in ModifiedPageKeys, and the service still
            // reads 5 because nothing is saved.
            Assert.True(dialog.AddOrRemoveModifiedOption(option, 7, false, "NavigationSettings"));
            Assert.True(dialog.AddOrRemoveModifiedOption(option, 9, true, "NavigationSettings"));
            Assert.Equal(new[] { "NavigationSettings" }, dialog.ModifiedPageKeys);
            Assert.Equal(5, settingsService.GetUserSettings().GetSettingObject<NavigationSettings>().FindResultsTabsCount.Value);

            // Setting the original value 5 back returns false and drops the option, which leaves
            // no modified settings.
            Assert.False(dialog.AddOrRemoveModifiedOption(option, 5, true, "NavigationSettings"));
            Assert.False(dialog.HasModifiedSettings);

            // The option is registered first and then changed directly. TryUnregister refuses
            // because 8 differs from the original, so the option stays registered and SaveSettings
            // writes 8.
            dialog.RegisterModifiedOption(option, "NavigationSettings");
            option.Value = 8;
            Assert.False(dialog.TryUnregisterModifiedOption(option, "NavigationSettings"));
            dialog.SaveSettings(AfterSaveAction.None);

            Assert.False(dialog.HasModifiedSettings);
            Assert.Equal(8, settingsService.GetUserSettings().GetSettingObject<NavigationSettings>().FindResultsTabsCount.Value);
        }

        [Fact]
        public void EachNamedPageKeyOfTheSettingsGetsAPageWhoseOptionsEditTheDialogsSettings()
        {
            var provider = CreateProvider();
            var pages = new UserConfigurationService(null);
            // The provider is passed as both arguments, the page registry and the option registry.
            provider.RegisterSettings(pages, pages);
            new StructuralHighlightingSettingDescriptorsProvider().RegisterSettings(pages, pages);
            // the parent page of 044's structural highlighting page is registered, so that page stands under it
            string parent = pages.UserPages.Last().ParentPageKey;
            Assert.Contains(pages.UserPages, p => p.PageKey == parent);

            var dialog = new ConfigurationDialog(new Services(settingsService));
            // Only option names are compared: one option must be listed on this page and another
            // must not be.
            var general = provider.CreateOptionViewModels(dialog, "GeneralSettings").Cast<CodeStyleOptionViewModel>().Select(o => o.OptionName);
            Assert.Contains("Navigate to generated code", general);
            Assert.DoesNotContain("Use Typing Assistance", general);
            var navigation = provider.CreateOptionViewModels(dialog, "NavigationSettings").Cast<CodeStyleOptionViewModel>();
            // An integer option gets the IntFormatterOptionViewModel editor.
            Assert.IsType<IntFormatterOptionViewModel>(navigation.Single(o => o.OptionName == "Max number of tabs in Find Results window:"));
            Assert.Contains("Go to definition on <Ctrl + Left Click> in editor", navigation.Select(o => o.OptionName));
            // OfType with Single requires exactly one TemplateExpansionShortcut choice on this
            // page; one toggle moves it to Tab.
            var expansion = provider.CreateOptionViewModels(dialog, "CodeTemplates").OfType<ChoiceOptionViewModel<TemplateExpansionShortcut>>().Single();
            expansion.ToggleValue();
            Assert.Equal(TemplateExpansionShortcut.Tab, expansion.Value);
            provider.CreateOptionViewModels(dialog, "VisualFeaturesSettings").Cast<CodeStyleOptionViewModel>().Single(o => o.OptionName == "Color identifiers").ToggleValue();
            // A single save writes both edits made through view models from different pages; they
            // are read back through Get on the service.
            dialog.SaveSettings(AfterSaveAction.None);

            Assert.True(settingsService.Get<VisualAnalyzerSettings>().ColorIdentifiers.Value);
            Assert.Equal(TemplateExpansionShortcut.Tab, settingsService.Get<TemplateSettings>().TemplateAcronymExpansionTrigger.Value);
        }

        [Fact]
        public void TheSubOptionsOfCodeMarkerGroupsAreListedUnderTheirLanguageAndModifyTheirLanguagesPage()
        {
            var dialog = new ConfigurationDialog(new Services(settingsService));
            // With no code marker groups, this page yields a single view model, for C#. Its first
            // child is the warning display choice.
            var language = CreateProvider().CreateOptionViewModels(dialog, "CodeAnalysisWarningsSettings").Single();
            var display = (ChoiceOptionViewModel<WarningDisplayOption>)language.Children.First();

            display.ToggleValue();

            Assert.Equal("C#", language.Name);
            // The edit is recorded under the language-prefixed key ("C#" plus the page key), not
            // under the bare page key.
            Assert.Equal(new[] { "C#CodeAnalysisWarningsSettings" }, dialog.ModifiedPageKeys);
        }

        static OptionUIMetadataSettingProvider CreateProvider()
        {
            // An AggregateCatalog joins the settings assembly with a TypeCatalog for the provider
            // type alone.
            var container = new CompositionContainer(new AggregateCatalog(new AssemblyCatalog(typeof(ISettingsService).Assembly), new TypeCatalog(typeof(OptionUIMetadataSettingProvider))));
            container.ComposeExportedValue<ICodeMarkerGroupDefinition>(new NoCodeMarkerGroups());
            // GetExportedValue throws unless exactly one ISettingDescriptorsProvider is exported,
            // and the cast throws if that export is of another type.
            return (OptionUIMetadataSettingProvider)container.GetExportedValue<ISettingDescriptorsProvider>();
        }

        internal class Services : IJustCodeServiceContainer
        {
            readonly IFormattingService formattingService;

            /// <summary>
            /// Only the settings service is required; the other two default to null for tests that
            /// don't use them.
            /// </summary>
            public Services(ISettingsService settingsService, IFormattingService formattingService = null, IAutomaticSettingsSyncService automaticSettingsSyncService = null)
            {
                SettingsService = settingsService;
                this.formattingService = formattingService;
                AutomaticSettingsSyncService = automaticSettingsSyncService;
            }

            public ISettingsService SettingsService { get; private set; }
            public IApplicationService ApplicationService { get { return null; } }
            public ICodeMarkerService ErrorService { get { return null; } }
            public ISolutionExplorerService SolutionExplorerService { get { return null; } }
            public IEditorService EditorService { get { return null; } }
            public IAutomaticSettingsSyncService AutomaticSettingsSyncService { get; private set; }
            /// <summary>
            /// The "as" cast returns the formatting service only when T is a type it implements,
            /// and null otherwise, including when none was given.
            /// </summary>
            public T GetService<T>() where T : class { return formattingService as T; }
            /// <summary>
            /// Always an empty sequence, whatever T is.
            /// </summary>
            public System.Collections.Generic.IEnumerable<T> GetServices<T>() { return new T[0]; }
        }

        internal class NoCodeMarkerGroups : ICodeMarkerGroupDefinition
        {
            public System.Collections.Generic.IEnumerable<CodeMarkerGroup> CodeMarkerGroups
            {
                // A new empty array on each read, so no groups are ever defined.
                get { return new CodeMarkerGroup[0]; }
            }
        }
    }
}
