/*
 * Syncs Visual Studio settings through the shared flow in SyncSettingsBase and lets the user pick
 * which settings take part. For an upload, it shows the selection window over the exported
 * settings before the wait window opens and passes the chosen tree into the sync context. Closing
 * that window without a choice cancels the sync. After a download held in memory, the worker asks
 * on the UI thread which settings to import and imports them through the settings manager. It then
 * records the downloaded timestamp per Visual Studio major version in
 * VisualStudioLastSyncStatusState.
 */
using System;
using Telerik.JustCode.CloudSync.Interface.Data;
using Telerik.JustCode.CloudSync.UI;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface.Dialogs;

namespace Telerik.JustCode.CloudSync.Options
{
    internal class VisualStudioSettingsSyncHelper : SyncSettingsBase
    {
        private readonly ImportExportSettingsHelper importExportSettingsHelper;
        private readonly IVsSettingsManager vsSettingsManager; 
        private readonly IApplicationService applicationService;
        /// <summary>
        /// Read once at construction; SaveLastSyncStatus uses it as the key in the per-version
        /// dictionaries.
        /// </summary>
        private readonly int currentVsMajorVersion;
        
        /// <summary>
        /// Set by the public SyncSettings before the base flow calls CreateSyncContext, which reads
        /// it. It is reset to null on each call so a download never carries an earlier upload's
        /// selection.
        /// </summary>
        private IVsSettingsTree settingsForUpload;

        public VisualStudioSettingsSyncHelper(IApplicationService applicationService, IApplicationStateService applicationStateService, ISettingsSyncService settingsSyncService, 
            IVsSettingsManager vsSettingsManager, ImportExportSettingsHelper importExportSettingsHelper, IAuthenticationService authenticationService)
            : base(applicationService, applicationStateService, settingsSyncService, authenticationService)
        {
            this.vsSettingsManager = vsSettingsManager;
            this.importExportSettingsHelper = importExportSettingsHelper;            
            this.currentVsMajorVersion = JCEnvironment.VisualStudioVersion.MajorVersion;
            this.applicationService = applicationService;
        }

        public override CloudSyncResult SyncSettings(SyncAction syncAction)
        {
            return this.SyncSettings(syncAction, null);
        }

        public override CloudSyncResult SyncSettings(SyncAction syncAction, IBackupSettings backupToUse)
        {
            this.settingsForUpload = null;
            if (syncAction == SyncAction.Upload)
            {
                this.settingsForUpload = this.importExportSettingsHelper.GetSettingsForUploadOrDownload(this.vsSettingsManager.GetSettingsForExport(), syncAction, this.applicationService.GetMainWindowHandle());
                // Null means the selection window closed without a choice: Canceled is recorded,
                // and no wait window opens.
                if (this.settingsForUpload == null)
                {
                    this.CancelSync();
                    return CloudSyncResult.Canceled;
                }
            }

            return base.SyncSettings(syncAction, backupToUse);
        }

        protected override ISyncContext CreateSyncContext(WpfHostWindow<CloudSyncWaitDialog> hostWindow, SyncAction syncAtion, IBackupSettings backupToUse, Action<ISyncContext> callBack)
        {
            var syncContext = new ManualSyncContext(this.applicationStateService, this.authenticationService, hostWindow.View, syncAtion, SettingsType.VisualStudio, this.settingsForUpload, backupToUse, callBack);
            return syncContext;
        }

        /// <summary>
        /// Runs on a thread-pool worker. It returns Canceled if the context was canceled during the
        /// service call, Failed after an exception, and otherwise the service's result. If the user
        /// declines the import, CancelSync cancels the context, so the base method still reports
        /// Canceled.
        /// </summary>
        protected override CloudSyncResult SyncSettings(ISyncContext syncContext, WpfHostWindow<CloudSyncWaitDialog> hostWindow)
        {
            Action abortSyncAction = null;
            Action afterExceptionAction = null;
            try
            {
                var syncResult = this.settingsSyncService.SyncSettings(syncContext);
                if (syncContext.IsCanceled)
                {
                    return CloudSyncResult.Canceled;
                }

                this.SaveLastSyncStatus(syncResult.CloudSyncResult);

                if (syncResult.CloudSyncResult == CloudSyncResult.Canceled)
                {
                    abortSyncAction = abortSyncAction ?? (() =>
                    {
                        this.CancelSync(syncContext);
                        hostWindow.Close();
                    });

                    UIThreadHelper.Invoke(abortSyncAction);
                }

                // The import choice runs inside this UI-thread call because it opens a modal
                // window. Declining it cancels the sync, closes the wait window and keeps the
                // service's error information. The page is then requested with Canceled, which
                // ShowFinishedViewResult skips.
                UIThreadHelper.Invoke(() =>
                {
                    CloudSyncResult finalResult = syncResult.CloudSyncResult;
                    ISettingsImportExportInformation importExportInformation = null;

                    if (syncResult.CloudSyncResult == CloudSyncResult.VisualStudioCloudSettingsSavedInMemory)
                    {
                        var importExportInformationForUpload = this.importExportSettingsHelper.GetSettingsForUploadOrDownload(
                            syncResult.DownloadedVsSettings, SyncAction.Download ,this.applicationService.GetMainWindowHandle());
                        
                        if (importExportInformationForUpload != null)
                        {
                            importExportInformation = this.vsSettingsManager.ImportSettings(importExportInformationForUpload);
                            this.UpdateApplicationState(syncResult);
                        }
                        else
                        {
                            importExportInformation = syncResult.SettingsErrorInformation;
                            finalResult = CloudSyncResult.Canceled;                            
                            this.CancelSync(syncContext);
                            hostWindow.Close();
                        }                        
                    }

                    this.ShowFinishedViewResult(finalResult, importExportInformation, hostWindow);
                    
                });
                return syncResult.CloudSyncResult;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, "Visual Studio settings sync failed.");
                afterExceptionAction = afterExceptionAction ?? (() => { this.ShowFinishedViewResult(CloudSyncResult.Failed, hostWindow); });
            }

            UIThreadHelper.Invoke(afterExceptionAction);
            return CloudSyncResult.Failed;
        }

        /// <summary>
        /// Only non-backup downloads update the timestamp for the current major version; Exists is
        /// set and the state is persisted in every case.
        /// </summary>
        private void UpdateApplicationState(SyncOperationResult syncResult)
        {
            var visualStudioLastSyncStatusState = this.applicationStateService.Get<VisualStudioLastSyncStatusState>();

            if (!syncResult.IsBackupUsed)
            {
                visualStudioLastSyncStatusState.VsVersionToLastSyncedVsSettingsTimestamp[JCEnvironment.VisualStudioVersion.MajorVersion] = syncResult.DownloadedVsSettingsTimeStamp;
            }

            visualStudioLastSyncStatusState.Exists = true;
            this.applicationStateService.Save();
        }

        /// <summary>
        /// Writes the result and the current local time into dictionaries keyed by the major
        /// version read in the constructor, so each Visual Studio version keeps its own last
        /// status. It then persists the state and returns the stored time.
        /// </summary>
        protected override DateTimeOffset SaveLastSyncStatus(CloudSyncResult syncResult)
        {
            var visualStudioLastSyncStatusState = this.applicationStateService.Get<VisualStudioLastSyncStatusState>();
            visualStudioLastSyncStatusState.VsVersionToVsSettingsSyncResult[this.currentVsMajorVersion] = syncResult;
            visualStudioLastSyncStatusState.VsVersionToVsSyncOccurenceDate[this.currentVsMajorVersion] = DateTimeOffset.Now;
            this.applicationStateService.Save();
            return visualStudioLastSyncStatusState.VsVersionToVsSyncOccurenceDate[currentVsMajorVersion];
        }
    }
    
}
