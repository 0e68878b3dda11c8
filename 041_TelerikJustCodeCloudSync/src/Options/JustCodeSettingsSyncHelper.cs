/*
 * Syncs the SettingsType.JustCode kind of settings through the shared flow in SyncSettingsBase and
 * adds steps on both sides of it. Before an upload, it offers to save unsaved changes in the
 * configuration dialog. The worker-thread override calls the sync service, records the outcome in
 * JustCodeLastSyncStatusState and moves to the UI thread to show the finished view. When settings
 * arrive in memory, they are applied to the dialog, and a save hook records their version only
 * when the dialog is later saved.
 */
using System;
using Telerik.JustCode.CloudSync.Interface.Data;
using Telerik.JustCode.CloudSync.UI;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.JustCode.UserInterface.Configuration.UI;
using Telerik.JustCode.UserInterface.Dialogs;

namespace Telerik.JustCode.CloudSync.Options
{
    internal class JustCodeSettingsSyncHelper : SyncSettingsBase
    {
        private readonly IConfigurationDialog configurationDialog;

        public JustCodeSettingsSyncHelper(IConfigurationDialog configurationDialog, IApplicationService applicationService, IApplicationStateService applicationStateService, ISettingsSyncService settingsSyncService, IAuthenticationService authenticationService)
            : base(applicationService, applicationStateService, settingsSyncService, authenticationService)
        {
            this.configurationDialog = configurationDialog;
        }

        public override CloudSyncResult SyncSettings(SyncAction syncAction)
        {
            return this.SyncSettings(syncAction, null);
        }

        /// <summary>
        /// Only uploads check for unsaved settings; downloads go straight to the shared flow.
        /// </summary>
        public override CloudSyncResult SyncSettings(SyncAction syncAction, IBackupSettings backupToUse)
        {
            if (syncAction == SyncAction.Upload)
            {
                this.CheckForUnsavedSettings();
            }

            return base.SyncSettings(syncAction, backupToUse);
        }

        protected override ISyncContext CreateSyncContext(WpfHostWindow<CloudSyncWaitDialog> hostWindow, SyncAction syncAtion, IBackupSettings backupToUse, Action<ISyncContext> callBack)
        {
            // No settings tree is passed here; the context carries only the settings type, the
            // optional backup and the cancel callback.
            var syncContext = new ManualSyncContext(this.applicationStateService, this.authenticationService, hostWindow.View, syncAtion, SettingsType.JustCode, backupToUse, callBack);
            return syncContext;
        }

        private void CheckForUnsavedSettings()
        {
            // The prompt appears only when the dialog reports modified settings; choosing the
            // cancel button lets the sync continue without saving.
            if (this.configurationDialog.HasModifiedSettings)
            {
                var confirmTitle = "JustCode User Options";
                var confirmText = string.Format("You have unsaved settings.{0}{1}", Environment.NewLine, "Do you want to save them before syncing?");
                var confirmButtonText = "Save";
                var cancelButtonText = "Don't Save";
                var showConfirmDialogData = new ShowConfirmDialogData(confirmTitle, confirmText, confirmButtonText, cancelButtonText);

                var confirmExportLocalSettings = ConfirmActionHelper.ShowConfirmDialog(this.configurationDialog.JustCodeServiceContainer.ApplicationService.GetMainWindowHandle(), showConfirmDialogData);

                if (confirmExportLocalSettings)
                {
                    this.configurationDialog.SaveSettings(AfterSaveAction.None);
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool worker queued by the base class, so every UI change goes through
        /// UIThreadHelper.Invoke. It returns Canceled if the context was canceled during the
        /// service call, Failed after any exception, and otherwise the service's result.
        /// </summary>
        protected override CloudSyncResult SyncSettings(ISyncContext syncContext, WpfHostWindow<CloudSyncWaitDialog> hostWindow)
        {
            Action afterExceptionAction = null;                       
            try
            {
                Action updateSettings = null;

                var syncResult = this.settingsSyncService.SyncSettings(syncContext);
                // A context canceled during the service call returns here, before any status is
                // recorded by this method.
                if (syncContext.IsCanceled)
                {
                    return CloudSyncResult.Canceled;
                }

                this.SaveLastSyncStatus(syncResult.CloudSyncResult);
                // The service can report Canceled while the context is not canceled; in that case
                // the context is canceled and the wait window closed on the UI thread.
                if (syncResult.CloudSyncResult == CloudSyncResult.Canceled)
                {
                    UIThreadHelper.Invoke(() =>
                    {
                        this.CancelSync(syncContext);
                        hostWindow.Close();
                    });
                    return CloudSyncResult.Canceled;
                }

                UIThreadHelper.Invoke(() => this.ShowFinishedViewResult(syncResult.CloudSyncResult, hostWindow));

                // Downloaded settings are only applied to the open dialog here; their version and
                // timestamp are written later, through ExecuteFirstOnSave, when the user saves.
                if (syncResult.CloudSyncResult == CloudSyncResult.JustCodeCloudSettingsSavedInMemory)
                {
                    // this method should be called after ui thread method is invoked.
                    updateSettings = updateSettings ?? (() => this.configurationDialog.ApplySettings(syncResult.DownloadedSettingsInMemory));
                    UIThreadHelper.Invoke(updateSettings);

                    this.configurationDialog.ExecuteFirstOnSave.Add(() =>
                    {
                        UIThreadHelper.Invoke(() => UpdateSettingsAttributesAndApplicationState(syncResult));
                    });
                }

                return syncResult.CloudSyncResult;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, "JustCode settings sync failed.");
                afterExceptionAction = afterExceptionAction ?? (() => { this.ShowFinishedViewResult(CloudSyncResult.Failed, hostWindow); });
            }

            // Reached only after an exception, because every path through the try block returns.
            UIThreadHelper.Invoke(afterExceptionAction);            
            return CloudSyncResult.Failed;
        }

        /// <summary>
        /// Runs from the dialog's save hook. Downloads from a backup set Exists but leave the last
        /// synced timestamp and version unchanged, so only non-backup downloads update them.
        /// </summary>
        private void UpdateSettingsAttributesAndApplicationState(SyncOperationResult syncResult)
        {
            var lastJustCodeSyncState = this.applicationStateService.Get<JustCodeLastSyncStatusState>();
            var settingVersion = syncResult.DownloadedSettingsInMemory.VersionInfo;

            if (!syncResult.IsBackupUsed)
            {
                lastJustCodeSyncState.LastSyncedJCSettingsTimestamp = settingVersion.Timestamp;
                lastJustCodeSyncState.LastSyncedJCSettingsVersion = settingVersion.Version;
            }

            lastJustCodeSyncState.Exists = true;
            this.applicationStateService.Save();
        }

        /// <summary>
        /// Called after each completed service call and on every cancel. It stamps the result with
        /// the current local time, persists it at once and returns that stamp.
        /// </summary>
        protected override DateTimeOffset SaveLastSyncStatus(CloudSyncResult syncResult)
        {
            var lastJustCodeSyncState = this.applicationStateService.Get<JustCodeLastSyncStatusState>();
            lastJustCodeSyncState.Exists = true;
            lastJustCodeSyncState.JCSettingsSyncResult = syncResult;
            lastJustCodeSyncState.JcSyncOccurenceDate = DateTimeOffset.Now;
            this.applicationStateService.Save();
            return lastJustCodeSyncState.JcSyncOccurenceDate;
        }

    }
}
