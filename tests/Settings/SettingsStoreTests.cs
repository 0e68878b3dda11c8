/*
 * Tests the settings service and the application state service, both composed by MEF from the
 * assembly that defines SettingsService. A CodeMarkerGroupDefinition supplies whatever code marker
 * groups a test passes. Each test owns a GUID folder whose "roaming" subfolder is made the
 * process-wide roaming directory. UseRoamingFolder can switch to another subfolder mid-test,
 * giving a second service an empty profile. Tests save through one service instance and read back
 * through a freshly composed one, so each value must survive the files on disk.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonLanguageModel;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.ModuleSettings;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.UI;
using Xunit;

namespace Tests.Settings
{
    /// <summary>
    /// The settings and application state stores, composed through MEF from Core as the program composes them.
    /// Every test keeps its files in its own folder (the roaming folder is process-wide, hence the collection).
    /// </summary>
    [Collection("JustCodeConfig")]
    public class SettingsStoreTests : IDisposable
    {
        readonly string folder;

        public SettingsStoreTests()
        {
            folder = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"));
            // Runs before any test composes a service, so every service reads and writes under
            // this folder.
            UseRoamingFolder("roaming");
        }

        public void Dispose()
        {
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        string UseRoamingFolder(string name)
        {
            var roaming = Path.Combine(folder, name);
            Directory.CreateDirectory(roaming);
            // Process-wide; services composed after this call use the new folder.
            JustCodeConfig.JustCodeRoamingUserDirectory = roaming;
            return roaming;
        }

        /// <summary>
        /// With no arguments, params gives an empty array, so the definition has no groups.
        /// </summary>
        static CompositionContainer Compose(params CodeMarkerGroup[] codeMarkerGroups)
        {
            var container = new CompositionContainer(new AssemblyCatalog(typeof(SettingsService).Assembly));
            container.ComposeExportedValue<ICodeMarkerGroupDefinition>(new CodeMarkerGroupDefinition(codeMarkerGroups));
            return container;
        }

        static SettingsService CreateSettingsService(params CodeMarkerGroup[] codeMarkerGroups)
        {
            // The cast throws InvalidCastException if the exported ISettingsService is of another
            // type.
            return (SettingsService)Compose(codeMarkerGroups).GetExportedValue<ISettingsService>();
        }

        [Fact]
        public void UserSolutionAndProjectSettingsAreReadBackWithTheirPrecedence()
        {
            // Only the project's directory is created; the solution file itself is never written,
            // only its path is handed to EngineSolutionOpened.
            var solution = Path.Combine(folder, "App", "App.sln");
            var project = Path.Combine(folder, "App", "Lib", "Lib.csproj");
            Directory.CreateDirectory(Path.GetDirectoryName(project));

            var service = CreateSettingsService();
            service.EngineSolutionOpened(solution);

            var user = service.GetUserSettings();
            user.GetSettingObject<CodeAnalysisSettings>().ProjectFilters = "user";
            user.GetSettingObject<NavigationSettings>().FindResultsTabsCount = 3;
            service.SaveUserSettings(user);

            var shared = service.GetSolutionSharedSettings();
            // Precedence trace: the user value is "user" and the shared value is "shared". The
            // reopened service reads "shared", while the tab count of 3 still comes from the user
            // settings.
            shared.GetSettingObject<CodeAnalysisSettings>().ProjectFilters = "shared";
            service.SaveSolutionSharedSettings(shared, false);

            var projectSettings = service.GetProjectSettings(project);
            projectSettings.GetSettingObject<NamespaceContributionSettings>().IgnoredFolders.Add("Generated");
            service.SaveProjectSettings(project, projectSettings, false);

            var ignored = new IgnoredProblemsSet { "CS_Unused" };
            // The key is a backslash path relative to the solution folder.
            service.Get<IgnoredErrorsAndWarningsSettings>().IgnoredErrorsAndWarnings.Value.Add(new RelativeFilePath(@"Lib\Class1.cs"), ignored);
            service.SaveSettings();

            // Shared settings go beside the solution and project settings beside the project, each
            // named after its file.
            Assert.True(File.Exists(Path.Combine(folder, "App", "App.jcsettings.xml")));
            Assert.True(File.Exists(Path.Combine(folder, "App", "Lib", "Lib.jcsettings.xml")));

            var reopened = CreateSettingsService();
            reopened.EngineSolutionOpened(solution);
            Assert.True(reopened.HasSolutionSharedSettings);
            Assert.Equal("shared", reopened.Get<CodeAnalysisSettings>().ProjectFilters.Value);
            Assert.Equal(3, reopened.Get<NavigationSettings>().FindResultsTabsCount.Value);
            // A file path paired with the project gets that project's ignored folders; a file of
            // another project (next assert) gets none.
            Assert.Contains("Generated", reopened.Get<NamespaceContributionSettings>(new FilePath(Path.Combine(folder, "App", "Lib", "Class1.cs"), project)).IgnoredFolders);
            Assert.Empty(reopened.Get<NamespaceContributionSettings>(new FilePath(Path.Combine(folder, "App", "Web", "Page.cs"), Path.Combine(folder, "App", "Web", "Web.csproj"))).IgnoredFolders);
            // Looked up in lower case but stored as "Lib\Class1.cs", so keys must match regardless
            // of case.
            Assert.Equal(ignored, reopened.Get<IgnoredErrorsAndWarningsSettings>().IgnoredErrorsAndWarnings.Value[new RelativeFilePath(@"lib\class1.cs")]);

            // A solution without a shared file drops the shared values and the ignored problems,
            // and the user value shows again.
            reopened.EngineSolutionOpened(Path.Combine(folder, "Other", "Other.sln"));
            Assert.False(reopened.HasSolutionSharedSettings);
            Assert.Equal("user", reopened.Get<CodeAnalysisSettings>().ProjectFilters.Value);
            Assert.Empty(reopened.Get<IgnoredErrorsAndWarningsSettings>().IgnoredErrorsAndWarnings.Value);
        }

        [Fact]
        public void SettingsFileThatLacksValuesIsMergedWithTheDefaults()
        {
            var unused = CodeMarkerGroup.Define("C#", "Unused", CodeMarkerAppearance.Warning, "Unused code", true, "unused");
            var missingReturn = CodeMarkerGroup.Define("C#", "MissingReturn", CodeMarkerAppearance.Error, "Missing return", true, "no return");
            // The file is written before composition because the service reads it when it is
            // created.
            var settingsFile = Path.Combine(JustCodeConfig.JustCodeRoamingUserDirectory, "settings-justcode.xml");
            File.WriteAllText(settingsFile,
                "<JustCodeSettings Version=\"1.2.3\" Timestamp=\"" + Guid.NewGuid() + "\">" +
                "<CodeAnalysisProblemsSettings><CodeMarkersAppearance>" +
                "<Item Key=\"" + unused.DisplaySettingKey + "\" Language=\"C#\">Skip</Item>" +
                "</CodeMarkersAppearance></CodeAnalysisProblemsSettings>" +
                "<CodeAnalysisSettings><Hints><Item Key=\"DisplayCS_Hint\" Language=\"C#\">false</Item></Hints></CodeAnalysisSettings>" +
                "<ModuleNotLoadedSettings><Level>7</Level></ModuleNotLoadedSettings>" +
                "<NavigationSettings><FindResultsTabsCount>9</FindResultsTabsCount></NavigationSettings>" +
                "</JustCodeSettings>");

            // Both groups are defined, but the file names only the first, so the second must come
            // from its default.
            var service = CreateSettingsService(unused, missingReturn);

            Assert.Equal(new Version(1, 2, 3), service.SettingsVersion);
            var navigation = service.Get<NavigationSettings>();
            Assert.Equal(9, navigation.FindResultsTabsCount.Value);
            // Absent from the file, so these read their defaults, which are true.
            Assert.True(navigation.GoToUsageNavigateOnOneResult.Value);
            Assert.True(service.Get<QuickFixesSettings>().NavigateToGeneratedCode.Value);
            var appearance = service.Get<CodeAnalysisProblemsSettings>().CodeMarkersAppearance.Value;
            Assert.Equal(WarningDisplayOption.Skip, appearance[unused.DisplaySettingKey].Value);
            // The group missing from the file takes the Error appearance given in its definition.
            Assert.Equal(WarningDisplayOption.Error, appearance[missingReturn.DisplaySettingKey].Value);
            var hint = service.Get<HintsSettings>().Hints.Value["DisplayCS_Hint"];
            Assert.False(hint.Value);
            // The hint's language comes from the Language attribute of its Item.
            Assert.Equal("C#", hint.Language);

            service.SaveSettings();
            var saved = XDocument.Load(settingsFile).Root;
            // Saving raises the last version part: 1.2.3 is read, and 1.2.4 is written.
            Assert.Equal("1.2.4", saved.Attribute("Version").Value);
            // The element read from the file is written back with its value.
            Assert.Equal("7", saved.Element("ModuleNotLoadedSettings").Element("Level").Value);
        }

        [Fact]
        public void DiffOfSettingsListsTheModifiedOptionsWithTheirPageKeys()
        {
            var service = CreateSettingsService();
            var modified = service.GetUserSettings();
            modified.GetSettingObject<RefactoringsSettings>().ConfirmRefactoring = false;
            modified.GetSettingObject<NavigationSettings>().FindResultsTabsCount = 8;
            // Adding a hint for VB.NET counts as a change, alongside the two edited values.
            modified.GetSettingObject<HintsSettings>().Hints.Value.Add("DisplayVB_Hint", new HintBoolOption("VB.NET", false));

            var modifiedOptions = service.GetModifiedSettingsUIInfo(modified).ToList();

            // Three edits yield four page keys: the new hint is listed under the hints page and
            // under its VB.NET page. Both sides are sorted, so order doesn't matter.
            Assert.Equal(
                new[] { "CodeAnalysisHintsSettings", "NavigationSettings", "RefactoringSettings", PageKeys.GetCodeMarkerPageKey("CodeAnalysisHintsSettings", "VB.NET") }.OrderBy(x => x),
                modifiedOptions.Select(x => x.PageKey).OrderBy(x => x));
            var confirm = modifiedOptions.Single(x => x.PageKey == "RefactoringSettings");
            Assert.False(((Telerik.JustCode.Settings.Options.BoolSettingsOption)confirm.ModifiedOption).Value);
            // Each entry holds the edited option and the original one, false against true here.
            Assert.True(((Telerik.JustCode.Settings.Options.BoolSettingsOption)confirm.OriginalOption).Value);
            // An unedited copy of the user settings yields no entries.
            Assert.Empty(service.GetModifiedSettingsUIInfo(service.GetUserSettings()));
        }

        [Fact]
        public void ApplicationStateRoundTrips()
        {
            var stateFile = Path.Combine(JustCodeConfig.JustCodeRoamingUserDirectory, "applicationStateSettings-justcode.xml");
            // The state file is seeded with a single element before the service reads it.
            File.WriteAllText(stateFile, "<ApplicationState><ModuleNotLoadedState><Level>7</Level></ModuleNotLoadedState></ApplicationState>");

            var service = Compose().GetExportedValue<IApplicationStateService>();
            var state = service.Get<ApplicationState>();
            Assert.Equal("1.0.0.0", state.LastFoundVersion.Value);
            state.ReportingEmail = "dev@example.org";
            state.KeyBindingProfilesSettings.SetProfileName(11, "Default");
            state.TestRunnerState.WrapTestResultDetailsText = false;
            service.Get<MessageDialogState>().ShowSolutionRenamedDialogNextTime = false;
            service.Save();

            var reread = Compose().GetExportedValue<IApplicationStateService>();
            var rereadState = reread.Get<ApplicationState>();
            Assert.Equal("dev@example.org", rereadState.ReportingEmail.Value);
            // The id the first service had is the one the re-read service finds, so it is written
            // on save.
            Assert.Equal(state.InstallationId, rereadState.InstallationId);
            Assert.Equal("Default", rereadState.KeyBindingProfilesSettings.GetProfileName(11));
            Assert.False(rereadState.TestRunnerState.WrapTestResultDetailsText);
            Assert.False(reread.Get<MessageDialogState>().ShowSolutionRenamedDialogNextTime.Value);
            // Only the edited flag changed; the other keeps its default, true.
            Assert.True(reread.Get<MessageDialogState>().ShowProjectRenamedDialogNextTime.Value);

            var snapshot = reread.GetApplicationState();
            snapshot.Get<ApplicationState>().ReportingEmail = "other@example.org";
            // GetApplicationState returns a copy: editing it leaves the service unchanged until
            // Save receives it.
            Assert.Equal("dev@example.org", reread.Get<ApplicationState>().ReportingEmail.Value);
            reread.Save(snapshot);
            Assert.Equal("other@example.org", reread.Get<ApplicationState>().ReportingEmail.Value);
            // The seeded element survives both saves with its value.
            Assert.Equal("7", XDocument.Load(stateFile).Root.Element("ModuleNotLoadedState").Element("Level").Value);
        }

        [Fact]
        public void RawUserSettingsAreExportedAndImported()
        {
            var source = CreateSettingsService();
            var settings = source.GetUserSettings();
            settings.GetSettingObject<UpdaterSettings>().AutomaticallyCheckForUpdates = false;
            source.SaveUserSettings(settings);
            var exported = new MemoryStream();
            // The using disposes the stream the service returns once it is copied into memory.
            using (var raw = source.ReadRawUserSettings())
            {
                raw.CopyTo(exported);
            }

            // The new roaming folder is empty, so the next service starts from defaults.
            UseRoamingFolder("other-machine");
            var target = CreateSettingsService();
            using (var raw = target.ReadRawUserSettings())
            {
                Assert.Equal("JustCodeSettings", XDocument.Load(raw).Root.Name.LocalName);
            }

            // A new stream over ToArray starts at position 0, while exported is left at its end
            // after CopyTo.
            var parsed = target.GetSettingsFromStream(new MemoryStream(exported.ToArray()));
            Assert.False(parsed.GetSettingObject<UpdaterSettings>().AutomaticallyCheckForUpdates.Value);
            // Parsing a stream only returns settings; the service's own values stay unchanged.
            Assert.True(target.Get<UpdaterSettings>().AutomaticallyCheckForUpdates.Value);

            // Writing applies the raw settings to the service and its file: the version and
            // timestamp follow the source, and a new service in this folder reads the value.
            target.WriteRawUserSettings(new MemoryStream(exported.ToArray()));
            Assert.False(target.Get<UpdaterSettings>().AutomaticallyCheckForUpdates.Value);
            Assert.Equal(source.SettingsVersion, target.SettingsVersion);
            Assert.Equal(source.SettingsTimestamp, target.SettingsTimestamp);
            Assert.False(CreateSettingsService().Get<UpdaterSettings>().AutomaticallyCheckForUpdates.Value);
        }

        class CodeMarkerGroupDefinition : ICodeMarkerGroupDefinition
        {
            readonly CodeMarkerGroup[] groups;

            public CodeMarkerGroupDefinition(CodeMarkerGroup[] groups)
            {
                this.groups = groups;
            }

            public IEnumerable<CodeMarkerGroup> CodeMarkerGroups
            {
                // Returns the array it was given, so an empty array defines no groups.
                get { return groups; }
            }
        }
    }
}
