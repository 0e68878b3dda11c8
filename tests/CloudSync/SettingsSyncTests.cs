/*
 * Tests that drive settings synchronisation between simulated machines through a CloudSyncServer
 * hosted over HTTP on a loopback port. Each test instance gets its own server and a fresh
 * temporary folder. Run composes an Ide for one machine name in a subfolder of that folder.
 * Because Ide writes the process-wide roaming directory and the constructor writes the static
 * service address, each test composes and disposes Ides one after another. Context scripts the
 * user's answers: passwords in turn, a conflict choice, and which action, settings type or backup
 * to use. The tests then check the CloudSyncResult of each sync and the settings or sync state the
 * next run sees.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using CloudServer;
using Telerik.JustCode.CloudSync;
using Telerik.JustCode.CloudSync.Interface.Data;
using Telerik.JustCode.Common;
using Telerik.JustCode.CommonSettings;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.JustCode.UserInterface.Configuration.UI;
using Xunit;

namespace Tests.CloudSync
{
    /// <summary>
    /// SettingsSyncService, composed from Core as the program composes it, against the stand-in server on
    /// a free loopback port. Each "IDE run" composes anew in its machine's roaming folder (the folder is
    /// process-wide, hence the collection).
    /// </summary>
    [Collection("JustCodeConfig")]
    public class SettingsSyncTests : IDisposable
    {
        /// <summary>
        /// Credentials for the one account the server is given; Context answers logon prompts with
        /// this email.
        /// </summary>
        const string Email = "dev@example.org";
        const string Password = "secret";

        /// <summary>
        /// A unique folder per test instance ("N" gives the GUID without hyphens); each simulated
        /// machine is a subfolder of it, so runs of the same machine share their stored settings
        /// and state.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "cloudsync-" + Guid.NewGuid().ToString("N"));
        readonly ServiceHost host;

        /// <summary>
        /// Tokens last one hour here; the private constructor lets ExpiredToken use a zero
        /// lifetime.
        /// </summary>
        public SettingsSyncTests() : this(TimeSpan.FromHours(1))
        {
        }

        SettingsSyncTests(TimeSpan tokenLifetime)
        {
            var server = new CloudSyncServer(tokenLifetime, 10);
            server.AddAccount(Email, Password);
            // Binding port 0 lets the operating system pick a free port; the listener is stopped
            // at once so the service host can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The address is set before the host opens, and it is static, so every Ide composed
            // during this test reaches this server.
            CloudServiceChannelFactory.WebServiceAddress = "http://127.0.0.1:" + port + "/CloudSyncService";
            host = server.Open(CloudServiceChannelFactory.WebServiceAddress);
        }

        public void Dispose()
        {
            host.Close();
            CloudServiceChannelFactory.WebServiceAddress = null;
            // A failed delete of the temporary folder is ignored so teardown does not fail the
            // test.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        [Fact]
        public void FirstSyncUploadsAndANewerCloudCopyDownloadsIntoTheSettingsStore()
        {
            // Without the privacy policy confirmed in the application state, the sync is reported
            // as Canceled.
            using (var ide = Run("a", acceptTerms: false))
            {
                Assert.Equal(CloudSyncResult.Canceled, ide.Sync(new Context()).CloudSyncResult);
            }

            using (var ide = Run("a"))
            {
                ide.Change<UpdaterSettings>(s => s.AutomaticallyCheckForUpdates = false);
                Assert.Equal(CloudSyncResult.JustCodeSettingsSavedToCloud, ide.Sync(new Context()).CloudSyncResult);
                // Nothing changed since the upload just before, so the second sync reports
                // NotNeeded.
                Assert.Equal(CloudSyncResult.NotNeeded, ide.Sync(new Context()).CloudSyncResult);
            }

            using (var ide = Run("b"))
            {
                // Machine b starts with an empty folder, so its first sync downloads and applies
                // the setting changed on machine a.
                Assert.Equal(CloudSyncResult.JustCodeCloudSettingsSaved, ide.Sync(new Context()).CloudSyncResult);
                Assert.False(ide.Settings.Get<UpdaterSettings>().AutomaticallyCheckForUpdates.Value);
                ide.Change<NavigationSettings>(s => s.FindResultsTabsCount = 9);
                Assert.Equal(CloudSyncResult.JustCodeSettingsSavedToCloud, ide.Sync(new Context()).CloudSyncResult);
            }

            using (var ide = Run("a"))
            {
                // Machine a sees b's newer upload and downloads it; the last-sync state then
                // records that result and the downloaded settings' timestamp.
                Assert.Equal(CloudSyncResult.JustCodeCloudSettingsSaved, ide.Sync(new Context()).CloudSyncResult);
                Assert.Equal(9, ide.Settings.Get<NavigationSettings>().FindResultsTabsCount.Value);
                var state = ide.State.Get<JustCodeLastSyncStatusState>();
                Assert.Equal(CloudSyncResult.JustCodeCloudSettingsSaved, state.JCSettingsSyncResult);
                Assert.Equal(ide.Settings.SettingsTimestamp, state.LastSyncedJCSettingsTimestamp);
            }
        }

        [Fact]
        public void ConflictGoesToTheContextsChoice()
        {
            using (var ide = Run("a"))
            {
                Assert.Equal(CloudSyncResult.JustCodeSettingsSavedToCloud, ide.Sync(new Context()).CloudSyncResult);
            }

            using (var ide = Run("b"))
            {
                ide.Sync(new Context());
                ide.Change<NavigationSettings>(s => s.FindResultsTabsCount = 7);
                ide.Sync(new Context());
            }

            using (var ide = Run("a"))
            {
                // Both sides have changed since a's last sync (b uploaded 7, a now has 3), so the
                // sync asks the context for a resolution.
                ide.Change<NavigationSettings>(s => s.FindResultsTabsCount = 3);
                var cancel = new Context { Resolution = ConflictResolution.Canceled };
                // Choosing Canceled stops the sync with the local value kept, so the next sync
                // with UseRemote meets the same conflict and takes b's value of 7.
                Assert.Equal(CloudSyncResult.Canceled, ide.Sync(cancel).CloudSyncResult);
                var remote = new Context { Resolution = ConflictResolution.UseRemote };
                Assert.Equal(CloudSyncResult.JustCodeCloudSettingsSaved, ide.Sync(remote).CloudSyncResult);
                Assert.Equal(1, cancel.ConflictsAsked);
                Assert.Equal(1, remote.ConflictsAsked);
                Assert.Equal(7, ide.Settings.Get<NavigationSettings>().FindResultsTabsCount.Value);
            }
        }

        [Fact]
        public void BackupIsCreatedListedRestoredAndDeleted()
        {
            using (var ide = Run("a"))
            {
                ide.Change<NavigationSettings>(s => s.FindResultsTabsCount = 4);
                // Uploading with a named backup creates a backup instead of the ordinary cloud
                // copy, and a second upload under the same name is refused.
                var create = new Context { SyncAction = SyncAction.Upload, BackupSettingsToUse = new JustCodeBackupSettings { Name = "work" } };
                var created = ide.Sync(create);
                Assert.Equal(CloudSyncResult.JustCodeSettingsSavedToCloud, created.CloudSyncResult);
                Assert.True(created.IsBackupUsed);
                Assert.Equal(CloudSyncResult.BackupSettingsWithSameNameExist, ide.Sync(create).CloudSyncResult);

                var listed = ide.SyncService.GetBackupSettings(new Context());
                Assert.Equal(CloudSyncResult.BackupSettingsDownloaded, listed.CloudSyncResult);
                var backup = Assert.Single(listed.JustCodeBackupSettings);
                Assert.Equal("work", backup.Name);
                // The listed backup carries the settings timestamp of the settings that were
                // uploaded into it.
                Assert.Equal(ide.Settings.SettingsTimestamp, backup.Version.SettingsTimestamp);

                ide.Change<NavigationSettings>(s => s.FindResultsTabsCount = 8);
                // Downloading with a backup restores its value of 4 over the local change to 8.
                var restore = new Context { SyncAction = SyncAction.Download, BackupSettingsToUse = backup };
                Assert.Equal(CloudSyncResult.JustCodeCloudSettingsSaved, ide.Sync(restore).CloudSyncResult);
                Assert.Equal(4, ide.Settings.Get<NavigationSettings>().FindResultsTabsCount.Value);

                Assert.Equal(CloudSyncResult.Deleted, ide.SyncService.DeleteBackupSettings(new Context { BackupSettingsToUse = backup }));
                Assert.Empty(ide.SyncService.GetBackupSettings(new Context()).JustCodeBackupSettings);
                // After the delete the backup is gone, so deleting it again fails.
                Assert.Equal(CloudSyncResult.Failed, ide.SyncService.DeleteBackupSettings(new Context { BackupSettingsToUse = backup }));
            }
        }

        [Fact]
        public void IdeSettingsGoUpAndComeDownWithoutTheRiskyCategories()
        {
            var fonts = new VsSettingsTree("FontsAndColors", "{1}", "Fonts and Colors");
            fonts.Values["FontSize"] = "11";
            // Two categories are exported: a plain one and one marked HasSecurityRisk, which must
            // not reach the other machine.
            var tools = new VsSettingsTree("ExternalTools", "{2}", "External Tools") { HasSecurityRisk = true };
            tools.Values["Tool1"] = "cmd.exe";
            var exported = new VsSettingsTree("AllSettings", null, "All Settings") { Children = { fonts, tools } };

            using (var ide = Run("a"))
            {
                var manager = ide.Get<IVsSettingsManager>();
                manager.ImportSettings(exported);
                // IDE settings are uploaded only as an explicit Upload with the selection taken
                // from the settings manager.
                var upload = new Context { SettingsType = SettingsType.VisualStudio, SyncAction = SyncAction.Upload, SelectedSettingsForUpload = manager.GetSettingsForExport() };
                Assert.Equal(CloudSyncResult.VisualStudioSettingsSavedToCloud, ide.Sync(upload).CloudSyncResult);
            }

            using (var ide = Run("b"))
            {
                var result = ide.Sync(new Context { SettingsType = SettingsType.VisualStudio });
                Assert.Equal(CloudSyncResult.VisualStudioCloudSettingsSaved, result.CloudSyncResult);
                var imported = (VsSettingsTree)ide.Get<IVsSettingsManager>().GetSettingsForExport();
                Assert.Equal("11", imported.FindChild("FontsAndColors", "{1}").Values["FontSize"]);
                // The plain category arrives with its value, while the risky category is absent
                // after the download.
                Assert.Null(imported.FindChild("ExternalTools", "{2}"));
            }

            using (var ide = Run("b"))
            {
                // This run of b shares the folder of the previous b run, whose stored sync state
                // shows the cloud copy was already applied, so nothing is needed.
                Assert.Equal(CloudSyncResult.NotNeeded, ide.Sync(new Context { SettingsType = SettingsType.VisualStudio }).CloudSyncResult);
            }
        }

        [Fact]
        public void WrongPasswordIsAskedAgainAsInvalidCredentials()
        {
            using (var ide = Run("a"))
            {
                // The first prompt answers "wrong" and the retry answers the right password. The
                // prompts record null and then InvalidUsernameOrPassword as the previous logon
                // result.
                var context = new Context("wrong", Password);
                Assert.Equal(CloudSyncResult.JustCodeSettingsSavedToCloud, ide.Sync(context).CloudSyncResult);
                Assert.Equal(new OperationResult?[] { null, OperationResult.InvalidUsernameOrPassword }, context.LogonPrompts);
            }

            using (var ide = Run("b"))
            {
                // With only a wrong password, the second prompt has no answer left, so
                // GetUserCredentials returns null and the sync ends as Canceled after two prompts.
                var givesUp = new Context("wrong");
                Assert.Equal(CloudSyncResult.Canceled, ide.Sync(givesUp).CloudSyncResult);
                Assert.Equal(2, givesUp.LogonPrompts.Count);
            }
        }

        [Fact]
        public void ASaveInTheOptionsDialogUploadsTheSettingsWhenAutomaticSyncIsOn()
        {
            using (var ide = Run("a"))
            {
                var authentication = ide.Get<IAuthenticationService>();
                // The automatic service is wired by hand with an already authenticated service;
                // SyncCompleted is how the test learns that a background sync has finished.
                authentication.AuthenticateAsync(Email, Password).Wait();
                var automatic = new AutomaticSettingsSyncService { SettingsSyncService = ide.SyncService, ApplicationStateService = ide.State, ApplicationService = ide.Get<IApplicationService>(), AuthenticationService = authentication };
                var synced = new ManualResetEventSlim();
                automatic.SyncCompleted += (sender, e) => synced.Set();
                var dialog = new ConfigurationDialog(new Tests.Options.ConfigurationDialogTests.Services(ide.Settings, automaticSettingsSyncService: automatic));

                // Marking EnableAutomaticSync as changed to true and saving the dialog starts an
                // automatic sync, which the test waits for for up to thirty seconds.
                dialog.AddOrRemoveModifiedOption(dialog.UserSettings.GetSettingObject<CloudSyncSettings>().EnableAutomaticSync, true, false, "CloudGeneralSettings");
                dialog.SaveSettings(AfterSaveAction.None);
                Assert.True(synced.Wait(TimeSpan.FromSeconds(30)));
                Assert.Equal(CloudSyncResult.JustCodeSettingsSavedToCloud, ide.State.Get<JustCodeLastSyncStatusState>().JCSettingsSyncResult);

                synced.Reset();
                dialog.AddOrRemoveModifiedOption(dialog.UserSettings.GetSettingObject<CloudSyncSettings>().EnableAutomaticSync, false, false, "CloudGeneralSettings");
                dialog.SaveSettings(AfterSaveAction.None);
                // After turning automatic sync off and saving, no sync may complete within two
                // seconds.
                Assert.False(synced.Wait(TimeSpan.FromSeconds(2)));
            }

            using (var ide = Run("b"))
            {
                Assert.Equal(CloudSyncResult.JustCodeCloudSettingsSaved, ide.Sync(new Context()).CloudSyncResult);
                // The value true was uploaded by the automatic sync, and the later save that
                // turned it off did not upload, so b receives true.
                Assert.True(ide.Settings.Get<CloudSyncSettings>().EnableAutomaticSync.Value);
            }
        }

        [Collection("JustCodeConfig")]
        public class ExpiredToken : IDisposable
        {
            /// <summary>
            /// A zero token lifetime means every token the server issues has already expired;
            /// Dispose passes teardown to the outer instance.
            /// </summary>
            readonly SettingsSyncTests tests = new SettingsSyncTests(TimeSpan.Zero);

            public void Dispose()
            {
                tests.Dispose();
            }

            [Fact]
            public void ExpiredTokenFailsTheSync()
            {
                using (var ide = tests.Run("a"))
                {
                    var context = new Context();
                    // The sync fails after one logon prompt instead of asking again, and the
                    // failure is stored as the last sync result.
                    Assert.Equal(CloudSyncResult.Failed, ide.Sync(context).CloudSyncResult);
                    Assert.Single(context.LogonPrompts);
                    Assert.Equal(CloudSyncResult.Failed, ide.State.Get<JustCodeLastSyncStatusState>().JCSettingsSyncResult);
                }
            }
        }

        /// <summary>
        /// When acceptTerms is set, the privacy policy is confirmed and the state saved before the
        /// Ide is returned, so the sync service finds it confirmed.
        /// </summary>
        Ide Run(string machine, bool acceptTerms = true)
        {
            var ide = new Ide(Path.Combine(folder, machine));
            if (acceptTerms)
            {
                ide.State.Get<ApplicationState>().CloudSyncPrivacyPolicyConfirmed = true;
                ide.State.Save();
            }

            return ide;
        }

        /// <summary>
        /// One run of the IDE on one machine: the program's parts composed from Core, with the IDE's own
        /// service handed in as the IDE does.
        /// </summary>
        sealed class Ide : IDisposable
        {
            /// <summary>
            /// The assembly holding SettingsSyncService is scanned once and its catalog shared by
            /// every Ide.
            /// </summary>
            static readonly AssemblyCatalog Catalog = new AssemblyCatalog(typeof(SettingsSyncService).Assembly);

            readonly CompositionContainer container;

            public Ide(string roamingFolder)
            {
                // The folder must exist and be set as the roaming directory before the container
                // is built, since composed parts read that process-wide setting.
                Directory.CreateDirectory(roamingFolder);
                JustCodeConfig.JustCodeRoamingUserDirectory = roamingFolder;
                container = new CompositionContainer(Catalog);
                // The test supplies the application service that the catalog's parts import.
                container.ComposeExportedValue<IApplicationService>(new Application());
            }

            public T Get<T>() { return container.GetExportedValue<T>(); }

            public ISettingsSyncService SyncService { get { return Get<ISettingsSyncService>(); } }

            public ISettingsService Settings { get { return Get<ISettingsService>(); } }

            public IApplicationStateService State { get { return Get<IApplicationStateService>(); } }

            public SyncOperationResult Sync(Context context) { return SyncService.SyncSettings(context); }

            /// <summary>
            /// Takes the stored user settings, lets the caller change one settings object in place,
            /// and saves the whole set back.
            /// </summary>
            public void Change<T>(Action<T> change) where T : IUserSettingsObject
            {
                var settings = Settings.GetUserSettings();
                change(settings.GetSettingObject<T>());
                Settings.SaveUserSettings(settings);
            }

            /// <summary>
            /// Disposing the container disposes the parts it created, ending this simulated IDE
            /// run.
            /// </summary>
            public void Dispose() { container.Dispose(); }
        }

        /// <summary>
        /// Returns empty values throughout: a zero window handle, no font family, font size 0 and
        /// no application object.
        /// </summary>
        sealed class Application : IApplicationService
        {
            public IntPtr GetMainWindowHandle() { return IntPtr.Zero; }
            public dynamic TextEditorFontFamily { get { return null; } }
            public double TextEditorFontSize { get { return 0; } }
            public object ApplicationObject { get { return null; } }
        }

        /// <summary>
        /// What the user answers: the passwords in turn (then nothing, which cancels) and a conflict choice.
        /// </summary>
        sealed class Context : ISyncContext, IGetBackupContext, IDeleteBackupContext
        {
            /// <summary>
            /// Answers to successive logon prompts, used in order.
            /// </summary>
            readonly string[] passwords;

            public Context(params string[] passwords)
            {
                // With no passwords given, the context answers once with the account's correct
                // password; it starts as an automatic sync of the main settings.
                this.passwords = passwords.Length > 0 ? passwords : new[] { Password };
                SyncAction = SyncAction.Automatic;
                SettingsType = SettingsType.JustCode;
                LogonPrompts = new List<OperationResult?>();
            }

            public SyncAction SyncAction { get; set; }
            public SettingsType SettingsType { get; set; }
            public IBackupSettings BackupSettingsToUse { get; set; }
            public object SelectedSettingsForUpload { get; set; }
            /// <summary>
            /// Always allows the downloaded settings to overwrite the local settings file.
            /// </summary>
            public bool OverwriteSettingsFile { get { return true; } }
            public bool IsCanceled { get; private set; }
            public List<OperationResult?> LogonPrompts { get; private set; }
            public ConflictResolution Resolution { get; set; }
            public int ConflictsAsked { get; private set; }

            /// <summary>
            /// For passwords {"wrong", correct}: call 1 records null and returns "wrong"; call 2
            /// records its previous result and returns the correct one; call 3 makes the count 3,
            /// above 2, so it cancels and returns null.
            /// </summary>
            public NetworkCredential GetUserCredentials(OperationResult? previousLogonResult)
            {
                LogonPrompts.Add(previousLogonResult);
                if (LogonPrompts.Count > passwords.Length)
                {
                    IsCanceled = true;
                    return null;
                }

                return new NetworkCredential(Email, passwords[LogonPrompts.Count - 1]);
            }

            public Version GetJustCodeVersion() { return new Version(1, 0); }

            /// <summary>
            /// Counts each time a conflict is put to the user and always answers with the preset
            /// Resolution.
            /// </summary>
            public ConflictResolution GetConflictResolution()
            {
                ConflictsAsked++;
                return Resolution;
            }

            public void Cancel() { IsCanceled = true; }
        }
    }
}
