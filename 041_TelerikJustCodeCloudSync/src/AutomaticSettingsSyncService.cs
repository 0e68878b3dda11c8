/*
 * Starts settings syncs on thread-pool threads and gives the settings sync service a context that
 * supplies everything the sync may need from the user. SyncJustCodeSettings and
 * SyncVisualStudioSettings each build a private context fixed to automatic mode for one settings
 * type, then pass it to SettingsSyncService on a background thread. The context gets credentials
 * through ThreadSyncronizedLoginManager, so concurrent syncs share one sign-in dialog. It shows
 * conflict dialogs on the UI thread. MEF composition must set the four imported services before
 * either sync method runs.
 */
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows;
using Telerik.JustCode.CloudSync.Interface.Data;
using Telerik.JustCode.CloudSync.UI;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface;
using Telerik.JustCode.UserInterface.Dialogs;
using Telerik.JustCode.UserInterface.Theme;

namespace Telerik.JustCode.CloudSync
{
    [Export(typeof(IAutomaticSettingsSyncService))]
    public class AutomaticSettingsSyncService : IAutomaticSettingsSyncService
    {
        [Import]
        public ISettingsSyncService SettingsSyncService { get; set; }

        [Import]
        public IApplicationService ApplicationService { get; set; }

        [Import]
        public IApplicationStateService ApplicationStateService { get; set; }

        [Import]
        public IAuthenticationService AuthenticationService { get; set; }

        /// <summary>
        /// Only SyncJustCodeSettings sets this, to true and then false, on its worker thread.
        /// </summary>
        public bool IsSyncInProgress { get; private set; }

        /// <summary>
        /// Raised on the worker thread, not the UI thread, after each JustCode sync, with null
        /// event arguments.
        /// </summary>
        public event EventHandler SyncCompleted;

        /// <summary>
        /// Returns at once and the sync runs later on a pool thread. IsSyncInProgress goes true and
        /// the sync service call returns, including any sign-in or conflict dialogs it triggered.
        /// Then the flag clears and SyncCompleted fires.
        /// </summary>
        public void SyncJustCodeSettings()
        {
            ThreadPoolHelper.SafelyQueueUserWorkItem(() =>
            {
                this.IsSyncInProgress = true;
                
                var syncSettingsContext = new AutomaticSyncContext(this.ApplicationStateService, this.ApplicationService, SyncAction.Automatic, SettingsType.JustCode, AuthenticationService);

                this.SyncSettings(syncSettingsContext);

                this.IsSyncInProgress = false;

                this.OnSyncCompleted();
            });
        }

        /// <summary>
        /// Same flow for the editor's settings, but it neither touches IsSyncInProgress nor raises
        /// SyncCompleted, so callers get no completion signal for it.
        /// </summary>
        public void SyncVisualStudioSettings()
        {
            ThreadPoolHelper.SafelyQueueUserWorkItem(() =>
            {
                var syncSettingsContext = new AutomaticSyncContext(this.ApplicationStateService, this.ApplicationService, SyncAction.Automatic, SettingsType.VisualStudio, AuthenticationService);

                this.SyncSettings(syncSettingsContext);
            });
        }

        private void SyncSettings(ISyncContext syncContext)
        {
            this.SettingsSyncService.SyncSettings(syncContext);
        }

        private void OnSyncCompleted()
        {
            // The delegate is copied first so that an unsubscribe on another thread between the
            // check and the call cannot leave a null to invoke.
            var handler = this.SyncCompleted;
            if (handler != null)
            {
                handler(this, null);
            }
        }

        /// <summary>
        /// Per-sync context that answers the sync service's questions for an unattended sync. A
        /// declined sign-in or conflict dialog sets IsCanceled.
        /// </summary>
        private class AutomaticSyncContext : ISyncContext, ICloudLoginContext
        {
            /// <summary>
            /// Static, so Cancel on every context instance locks on this single object.
            /// </summary>
            private static readonly object sync = new object();
            private readonly IApplicationStateService applicationStateService;
            private readonly IApplicationService applicationService;
            private readonly SyncAction syncAction;
            private readonly SettingsType settingsType;
            private readonly IAuthenticationService authenticationService;

            public AutomaticSyncContext(IApplicationStateService applicationStateService, IApplicationService applicationService, SyncAction syncAction, SettingsType settingsType, IAuthenticationService authenticationService)
            {
                this.syncAction = syncAction;
                this.applicationService = applicationService;
                this.applicationStateService = applicationStateService;
                this.settingsType = settingsType;
                this.authenticationService = authenticationService;
            }

            public bool IsCanceled { get; private set; }

            /// <summary>
            /// Automatic sync names no backup and no upload selection, so these answers are null,
            /// and OverwriteSettingsFile is always true.
            /// </summary>
            public IBackupSettings BackupSettingsToUse { get { return null; } }

            public SyncAction SyncAction { get { return this.syncAction; } }

            public SettingsType SettingsType { get { return this.settingsType; } }

            public bool OverwriteSettingsFile { get { return true; } }

            public object SelectedSettingsForUpload { get { return null; } }

            /// <summary>
            /// A second call finds IsCanceled already set and returns without change.
            /// </summary>
            public void Cancel()
            {
                lock (AutomaticSyncContext.sync)
                {
                    if (this.IsCanceled)
                    {
                        return;
                    }

                    this.IsCanceled = true;
                }
            }

            public NetworkCredential GetUserCredentials(OperationResult? previousLogonResult)
            {
                // Goes through the shared login manager, which throws on the UI thread, so this
                // must be reached from the sync's worker thread. A null result, meaning no
                // credentials were entered, marks the sync canceled.
                var networkCredential = ThreadSyncronizedLoginManager.GetUserCredentials(previousLogonResult, this.applicationService, this.applicationStateService, this.authenticationService);

                if (networkCredential == null)
                {
                    this.IsCanceled = true;
                }

                return networkCredential;
            }

            public Version GetJustCodeVersion()
            {
                // The Version constructor throws if the name is not a dotted numeric version
                // string.
                return new Version(Telerik.JustCode.UserInterface.VersionChecker.CurrentJustCodeVersionName);
            }

            public ConflictResolution GetConflictResolution()
            {
                // Canceled is the default, so closing the dialog without choosing leaves the sync
                // canceled.
                ConflictResolution conflictResolution = ConflictResolution.Canceled;

                // Off the UI thread, the method calls itself again through UIThreadHelper.Invoke
                // and returns whatever that inner call assigned to the captured local. The inner
                // call also sets IsCanceled on this same instance.
                if (!UIThreadHelper.CheckAccess())
                {
                    UIThreadHelper.Invoke(() =>
                    {
                        conflictResolution = GetConflictResolution();
                    });

                    return conflictResolution;
                }
                
                var resolutionView = WpfHostWindow<SyncConflictsResolutionView>.CreateSingleBorderNoResizeWindow(this.applicationService.GetMainWindowHandle());
                // The view model reports the user's choice through this callback, which records it
                // and closes the window so that ShowDialog returns.
                SyncConflictsResolutionViewModel viewModel = new SyncConflictsResolutionViewModel(resolutionView.View, (resolution) =>
                {
                    conflictResolution = resolution;
                    resolutionView.Close();
                });

                resolutionView.Title = "JustCode Settings Sync";
                viewModel.Message = "Please resolve JustCode settings conflicts";
                viewModel.ShowMessage = true;

                // Modal: it blocks until the callback closes the window or the user closes it
                // directly.
                resolutionView.ShowDialog();

                if (conflictResolution == ConflictResolution.Canceled)
                {
                    IsCanceled = true;
                }

                return conflictResolution;
            }
        }
    }
}
