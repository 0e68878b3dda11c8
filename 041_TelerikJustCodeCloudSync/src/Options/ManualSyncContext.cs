/*
 * Supplies a running sync with what it needs from the user during a manual sync: which settings
 * and backup to use, a logon when credentials are needed, and a choice when conflicts are found. A
 * request that arrives off the UI thread is run again on the UI thread. There, unless the sync is
 * already canceled, the context shows a page in the wait dialog and blocks inside a nested
 * dispatcher frame until the page's callback or Cancel ends the frame. A null logon or a Canceled
 * resolution marks the context as canceled and runs the cancel callback. Cancel may come from
 * another thread and runs under a lock.
 */
using System;
using System.Net;
using System.Windows.Threading;
using Telerik.JustCode.CloudSync.UI;
using Telerik.JustCode.CloudSync.Interface.Data;
using Telerik.JustCode.Common;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface;
namespace Telerik.JustCode.CloudSync.Options
{
    internal class ManualSyncContext : ISyncContext, IDeleteBackupContext, ICloudLoginContext
    {
        /// <summary>
        /// Static, so all context instances share one lock, and Cancel calls across them run one at
        /// a time.
        /// </summary>
        private static readonly object sync = new object();

        protected readonly IApplicationStateService applicationStateService;
        protected readonly Action<ISyncContext> cancelCallback;

        private readonly IAuthenticationService authenticationService;
        private readonly CloudSyncWaitDialog navigator;
        private readonly SyncAction syncAction;
        private readonly SettingsType settingsType;
        private readonly IBackupSettings backupSettings;
        private readonly object settingsForUpload;
        /// <summary>
        /// The frame of the page now waiting for input; Cancel ends it so the blocked call returns.
        /// A new frame replaces it on each request.
        /// </summary>
        private DispatcherFrame dialogFrame;

        #region Constructors

        /// <summary>
        /// Uses SyncAction.Automatic and leaves the upload selection empty.
        /// </summary>
        public ManualSyncContext( IApplicationStateService applicationStateService,
            IAuthenticationService authenticationService,
            CloudSyncWaitDialog navigator,
            SettingsType settingsType,
            IBackupSettings backupSettings,
            Action<ISyncContext> cancelCallback )
            : this( applicationStateService, authenticationService, navigator, SyncAction.Automatic, settingsType, backupSettings, cancelCallback )
        { }
                
        /// <summary>
        /// Leaves both the backup and the upload selection empty.
        /// </summary>
        public ManualSyncContext( IApplicationStateService applicationStateService,
                                    IAuthenticationService authenticationService,
                                    CloudSyncWaitDialog navigator,
                                    SyncAction syncAction,
                                    SettingsType settingsType,
                                    Action<ISyncContext> cancelCallback )
            : this( applicationStateService, authenticationService, navigator, syncAction, settingsType, null, cancelCallback )
        { }

        public ManualSyncContext( IApplicationStateService applicationStateService,
                                    IAuthenticationService authenticationService,
                                    CloudSyncWaitDialog navigator,
                                    SyncAction syncAction,
                                    SettingsType settingsType,
                                    IBackupSettings backupSettings,
                                    Action<ISyncContext> cancelCallback )
            : this( applicationStateService, authenticationService, navigator, syncAction, settingsType, null, backupSettings, cancelCallback )
        { }

        public ManualSyncContext( IApplicationStateService applicationStateService,
                                    IAuthenticationService authenticationService,
                                    CloudSyncWaitDialog navigator,
                                    SyncAction syncAction,
                                    SettingsType settingsType,
                                    object settingsForUpload,
                                    IBackupSettings backupSettings,
                                    Action<ISyncContext> cancelCallback )
        {
            this.settingsForUpload = settingsForUpload;
            this.cancelCallback = cancelCallback;
            this.applicationStateService = applicationStateService;
            this.navigator = navigator;
            this.syncAction = syncAction;
            this.settingsType = settingsType;
            this.backupSettings = backupSettings;
            this.authenticationService = authenticationService;
        }


        #endregion

        #region ISyncContext Members

        public bool IsCanceled
        {
            get;
            protected set;
        }

        public IBackupSettings BackupSettingsToUse
        {
            get { return this.backupSettings; }
        }

        public SyncAction SyncAction
        {
            get { return this.syncAction; }
        }

        public SettingsType SettingsType
        {
            get { return this.settingsType; }
        }

        public object SelectedSettingsForUpload
        {
            get { return this.settingsForUpload; }
        }

        public bool OverwriteSettingsFile
        {
            get { return false; }
        }

        /// <summary>
        /// Calling this twice has no further effect, because the second call returns at once.
        /// Ending the frame makes a blocked GetUserCredentials or GetConflictResolution return with
        /// no result, which each then reports as a cancellation.
        /// </summary>
        public void Cancel()
        {
            lock (sync)
            {
                if (this.IsCanceled)
                {
                    return;
                }

                this.IsCanceled = true;

                if (this.dialogFrame != null)
                {
                    this.dialogFrame.Continue = false;
                }
            }
        }

        public virtual NetworkCredential GetUserCredentials( OperationResult? previousLogonResult )
        {
            NetworkCredential credentials = null;

            // Off the UI thread, the method calls itself through UIThreadHelper.Invoke and returns
            // whatever that UI-thread run assigned to credentials.
            if ( !UIThreadHelper.CheckAccess() )
            {
                UIThreadHelper.Invoke( () =>
                {
                    credentials = GetUserCredentials( previousLogonResult );
                } );

                return credentials;
            }

            var nextPage = new CloudSyncLogonView();

            // The callback ends the frame, keeps the entered credentials, disposes the login view
            // model if there is one, and takes the wait dialog back to its previous page.
            var viewModel = new CloudSyncLogonViewModel( nextPage, this.applicationStateService, this.authenticationService, previousLogonResult,
                                                         logonCredentials =>
                                                         {
                                                             this.dialogFrame.Continue = false;
                                                             credentials = logonCredentials;
															 if(nextPage.TelerikLoginViewModel != null)
															 {
																nextPage.TelerikLoginViewModel.Dispose();
															 }
                                                             this.navigator.GoBack();
                                                         } );

            this.ShowPageAndWait( nextPage );

            // Null means the user left without logging in, or Cancel ended the frame or came before
            // the page was shown. In all cases the sync is marked canceled and the callback is told.
            if ( credentials == null )
            {
                this.IsCanceled = true;

                if ( this.cancelCallback != null )
                {
                    this.cancelCallback( this );
                }
            }

            return credentials;
        }

        /// <summary>
        /// Shows the page and waits in a new frame until its callback or Cancel ends the frame.
        /// The frame is created under the lock that Cancel takes, so a sync canceled before that
        /// shows no page.
        /// </summary>
        private void ShowPageAndWait( System.Windows.Controls.Page page )
        {
            // PushFrame runs a nested message loop, so the UI keeps working while this method
            // waits; it returns once Continue is set to false. The true argument also lets the
            // frame exit when the dispatcher asks all frames to exit.
            bool canceled;
            lock (sync)
            {
                this.dialogFrame = new DispatcherFrame( true );
                canceled = this.IsCanceled;
            }

            if ( !canceled )
            {
                this.navigator.NavigateToPage( page );

                Dispatcher.PushFrame( this.dialogFrame );
            }
        }

        public System.Version GetJustCodeVersion()
        {
            string version = VersionChecker.CurrentJustCodeVersionName;
            // System.Version throws unless the name has two to four numeric parts; for example
            // "1.2.3" parses and "beta" throws.
            System.Version formatedVersion = new System.Version( version ); 
            return formatedVersion;
        }

        public ConflictResolution GetConflictResolution()
        {
            // Starts as Canceled, so that if Cancel ends the frame before a choice is made, or comes
            // before the page is shown, the method reports a cancellation.
            ConflictResolution conflictResolution = ConflictResolution.Canceled;

            if ( !UIThreadHelper.CheckAccess() )
            {
                UIThreadHelper.Invoke( () =>
                {
                    conflictResolution = GetConflictResolution();
                } );

                return conflictResolution;
            }

            var nextPage = new SyncConflictsResolutionView();

            // The callback ends the frame, stores the chosen resolution and takes the wait dialog
            // back to its previous page.
            var viewModel = new SyncConflictsResolutionViewModel( nextPage, resolution =>
            {
                this.dialogFrame.Continue = false;
                conflictResolution = resolution;
                this.navigator.GoBack();
            } );

            this.ShowPageAndWait( nextPage );

            // A Canceled choice from the page is handled the same way as a Cancel call.
            if ( conflictResolution == ConflictResolution.Canceled )
            {
                this.IsCanceled = true;

                if ( this.cancelCallback != null )
                {
                    this.cancelCallback( this );
                }
            }

            return conflictResolution;
        }

        #endregion
    }
}
