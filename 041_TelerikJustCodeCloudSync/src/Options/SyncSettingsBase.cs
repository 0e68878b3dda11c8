/*
 * Runs a cloud settings sync or a backup deletion behind a modal wait window while the work itself
 * runs on a thread-pool thread. SyncSettings builds the window and gets a context from the
 * subclass's CreateSyncContext. It shows a progress page and wires both its cancel action and the
 * window's Closing handler to cancel the context. It then queues the subclass's worker
 * SyncSettings and returns its result once the dialog ends. DeleteBackup follows the same pattern,
 * and ShowFinishedViewResult swaps in a result page and marks the window finished.
 */
using System;
using System.Windows;
using Telerik.JustCode.CloudSync.Interface.Data;
using Telerik.JustCode.CloudSync.UI;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.JustCode.UserInterface.Dialogs;

namespace Telerik.JustCode.CloudSync.Options
{
    internal abstract class SyncSettingsBase
    {
        private readonly IApplicationService applicationService;
        protected readonly ISettingsSyncService settingsSyncService;
        protected readonly IApplicationStateService applicationStateService;
        protected readonly IAuthenticationService authenticationService;

        /// <summary>
        /// The services are stored without null checks; subclasses read the protected ones
        /// directly.
        /// </summary>
        public SyncSettingsBase(IApplicationService applicationService, IApplicationStateService applicationStateService, ISettingsSyncService tingsSyncService, IAuthenticationService authenticationService)
        {
            this.applicationService = applicationService;
            this.applicationStateService = applicationStateService;
            this.settingsSyncService = tingsSyncService;
            this.authenticationService = authenticationService;
        }

        public virtual CloudSyncResult SyncSettings(SyncAction syncAction)
        {
            return this.SyncSettings(syncAction, null);
        }

        public virtual CloudSyncResult SyncSettings(SyncAction syncAction, IBackupSettings backupToUse)
        {                        
            // The window is owned by the main window handle, and HostWindowSizeChanged recenters
            // it on that owner's screen on every size change.
            var hostWindow = WpfHostWindow<CloudSyncWaitDialog>.CreateSingleBorderNoResizeWindow(this.applicationService.GetMainWindowHandle());
            hostWindow.SizeChanged += this.HostWindowSizeChanged;
            
            // Given to the context as its cancel callback: it cancels, records Canceled and closes
            // the window.
            Action<ISyncContext> reactOnSyncCanceled = sc =>
                {
                    this.CancelSync(sc);
                    hostWindow.Close();
                };
            var syncContext = this.CreateSyncContext(hostWindow, syncAction, backupToUse, reactOnSyncCanceled);

            var progressView = new ProgressView();
            progressView.Title = syncContext.SettingsType == SettingsType.JustCode ? "Syncing JustCode Settings..." : "Syncing Visual Studio Settings...";
            progressView.ViewModel = new ProgressViewModel(progressView, () =>
            {
                this.CancelSync(syncContext);
                hostWindow.Close();
            });

            hostWindow.View.NavigateToPage(progressView);
            // If ShowFinishedViewResult has set WindowResult to true, the window closes normally.
            // Otherwise, unless DialogResult is true, closing counts as a cancel, and the close is
            // blocked if the context still does not report itself canceled.
            hostWindow.Closing += (s, e) =>
                {
                    if (hostWindow.WindowResult != null && hostWindow.WindowResult.Value)
                    {
                        return;
                    }

                    if (!hostWindow.DialogResult.GetValueOrDefault() || !hostWindow.DialogResult.HasValue)
                    {
                        this.CancelSync(syncContext);
                        e.Cancel = !syncContext.IsCanceled;
                    }
                };

            // Stays Failed unless the worker's result is passed back through UIThreadHelper.Invoke
            // before the dialog ends.
            var result = CloudSyncResult.Failed;

            hostWindow.ShowDialogWithAction(
                () => 
                ThreadPoolHelper.SafelyQueueUserWorkItem(
                    () =>
                    {
                        // The subclass's worker override does the service call; any exception that
                        // escapes it is logged by SafelyQueueUserWorkItem, and result stays
                        // Failed.
                        var syncSettingsResult = this.SyncSettings(syncContext, hostWindow);
                        UIThreadHelper.Invoke(() => result = syncSettingsResult);
                    })
                );

            // A canceled context takes precedence over whatever result the worker produced.
            return syncContext.IsCanceled ? CloudSyncResult.Canceled : result;
        }

        /// <summary>
        /// Centers the window on the screen that contains its owner. For example, with a screen at
        /// Left 1920 and Width 1920 and a window 600 wide, Left = (1920 - 600) / 2 + 1920 = 2580.
        /// Exceptions are logged silently, so the handler does not throw.
        /// </summary>
        private void HostWindowSizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                var hostWindow = (WpfHostWindow<CloudSyncWaitDialog>)sender;
                var screen = System.Windows.Forms.Screen.FromHandle(hostWindow.WindowOwner);
                hostWindow.Left = (screen.Bounds.Width - hostWindow.ActualWidth) / 2 + screen.Bounds.Left;
                hostWindow.Top = (screen.Bounds.Height - hostWindow.ActualHeight) / 2 + screen.Bounds.Top;
            }
            catch (Exception exc)
            {
                Logger.LogSilently(exc);
            }
        }
        
        protected abstract DateTimeOffset SaveLastSyncStatus(CloudSyncResult syncResult);
        protected abstract CloudSyncResult SyncSettings(ISyncContext syncContext, WpfHostWindow<CloudSyncWaitDialog> hostWindow);
        protected abstract ISyncContext CreateSyncContext(WpfHostWindow<CloudSyncWaitDialog> hostWindow, SyncAction syncAtion, IBackupSettings backupToUse, Action<ISyncContext> callBack);

        /// <summary>
        /// Asks for delete confirmation first; a refusal returns Canceled without opening a window.
        /// Otherwise it mirrors SyncSettings but builds the ManualSyncContext directly for the
        /// given settings type. Its progress cancel and Closing handler call syncContext.Cancel
        /// instead of CancelSync, so no Canceled status is saved on those paths.
        /// </summary>
        public CloudSyncResult DeleteBackup(IBackupSettings backupToDelete, SettingsType settingsType)
        {
            if (ConfirmActionHelper.AskForConfirmation(ConfirmActionHelper.ConfirmationType.Delete, this.applicationService.GetMainWindowHandle()))
            {
                var hostWindow = WpfHostWindow<CloudSyncWaitDialog>.CreateSingleBorderNoResizeWindow(this.applicationService.GetMainWindowHandle());

                Action<ISyncContext> reactOnSyncCanceled = sc =>
                {
                    this.CancelSync(sc);
                    hostWindow.Close();
                };

                var syncContext = new ManualSyncContext(this.applicationStateService, this.authenticationService, hostWindow.View, settingsType, backupToDelete, reactOnSyncCanceled);

                var progressView = new ProgressView();
                progressView.Title = settingsType == SettingsType.VisualStudio ? "Deleting Visual Studio Backup Settings..." : "Deleting justCode Backup Settings...";
                progressView.ViewModel = new ProgressViewModel(progressView, () =>
                {
                    syncContext.Cancel();
                    hostWindow.Close();
                });
                hostWindow.View.NavigateToPage(progressView);
                hostWindow.Closing += (s, e) =>
                {
                    if (hostWindow.WindowResult != null && hostWindow.WindowResult.Value)
                    {
                        return;
                    }

                    if (!hostWindow.DialogResult.GetValueOrDefault() || !hostWindow.DialogResult.HasValue)
                    {
                        syncContext.Cancel();
                        e.Cancel = !syncContext.IsCanceled;
                    }
                };

                var result = CloudSyncResult.Failed;

                hostWindow.ShowDialogWithAction(
                    () =>
                    ThreadPoolHelper.SafelyQueueUserWorkItem(
                        () =>
                        {
                            var deleteBackupResult = this.DeleteBackup(syncContext, hostWindow);
                            UIThreadHelper.Invoke(() => result = deleteBackupResult);
                        }));

                return syncContext.IsCanceled ? CloudSyncResult.Canceled : result;
            }

            return CloudSyncResult.Canceled;
        }

        /// <summary>
        /// Worker for DeleteBackup on a thread-pool thread. It returns Canceled if the context was
        /// canceled during the service call, Failed after an exception, and otherwise the service
        /// result, which is also passed to ShowFinishedViewResult on the UI thread.
        /// </summary>
        private CloudSyncResult DeleteBackup(IDeleteBackupContext deleteContext, WpfHostWindow<CloudSyncWaitDialog> hostWindow)
        {
            Action afterExceptionAction = null;
            try
            {
                var syncResult = this.settingsSyncService.DeleteBackupSettings(deleteContext);
                if (deleteContext.IsCanceled)
                {
                    return CloudSyncResult.Canceled;
                }

                UIThreadHelper.Invoke(() =>
                    {
                        if (syncResult == CloudSyncResult.Canceled)
                        {
                            deleteContext.Cancel();
                            hostWindow.Close();
                        }

                        this.ShowFinishedViewResult(syncResult, hostWindow);
                    });

                return syncResult;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, "Visual Studio settings deletion failed.");
                afterExceptionAction = afterExceptionAction ?? (() => this.ShowFinishedViewResult(CloudSyncResult.Failed, hostWindow));
            }

            UIThreadHelper.Invoke(afterExceptionAction);
            return CloudSyncResult.Failed;
        }
       
        /// <summary>
        /// Cancels the context first, then records Canceled through the subclass's
        /// SaveLastSyncStatus.
        /// </summary>
        protected void CancelSync(ISyncContext syncContext)
        {
            syncContext.Cancel();
            this.SaveLastSyncStatus(CloudSyncResult.Canceled);
        }

        /// <summary>
        /// Records Canceled when no context exists yet, as when the user backs out before the wait
        /// window opens.
        /// </summary>
        protected void CancelSync()
        {
            this.SaveLastSyncStatus(CloudSyncResult.Canceled);
        }

        protected void ShowFinishedViewResult(CloudSyncResult syncResult, WpfHostWindow<CloudSyncWaitDialog> hostWindow)
        {
            this.ShowFinishedViewResult(syncResult, null, hostWindow);
        }

        /// <summary>
        /// A Canceled result shows no page and leaves WindowResult unset. Any other result opens a
        /// finished page whose close action sets DialogResult to true, and WindowResult is set to
        /// true so the Closing handlers let the window close without canceling.
        /// </summary>
        protected void ShowFinishedViewResult(CloudSyncResult syncResult, ISettingsImportExportInformation errorInformation, WpfHostWindow<CloudSyncWaitDialog> hostWindow)
        {
            if (syncResult != CloudSyncResult.Canceled)
            {
                var finishedView = new FinishedView();
                finishedView.ViewModel = new FinishedViewModel(syncResult, errorInformation, () => hostWindow.DialogResult = true);
                hostWindow.View.NavigateToPage(finishedView);
                hostWindow.WindowResult = true;
            }
        }
    }
}
