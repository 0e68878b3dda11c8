/*
 * Base view model for a page that lists the online backups of one settings type and lets the user
 * create, overwrite, restore and delete them. Subclasses supply the settings type, turn a
 * downloaded result into list items and build a new item from a name. The list loads on a
 * thread-pool thread through the settings sync service and is filled on the UI thread. Create,
 * overwrite, restore and delete go through the SyncSettingsBase helper, which reloads the list or
 * refreshes the page afterwards. The create button's label, tooltip and enabled state follow
 * NewBackupName, name validation and the number of listed backups.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.CloudSync.Interface.Data;
using Telerik.JustCode.Common;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface.Configuration;

namespace Telerik.JustCode.CloudSync.Options
{
    internal abstract class BackupSettingsSyncViewModelBase : IDataErrorInfo, INotifyPropertyChanged
    {
        private string newBackupName;
        private bool nameHasValidationError;
        private bool hasBackupSettings;
        private IBackupSettingsViewModel selectedBackup;
        /// <summary>
        /// Its count drives canUserInsertRows through the CollectionChanged handler.
        /// </summary>
        private readonly ObservableCollection<IBackupSettingsViewModel> backupSettings;
        private bool backupSettingsDownloadInProgress;
        /// <summary>
        /// True while fewer than maximumBackupSettingsCount backups are listed. Creating a backup
        /// requires it.
        /// </summary>
        private bool canUserInsertRows;
        private DelegateCommand createBackupCommand;
        private DelegateCommand<IBackupSettingsViewModel> restoreBackupCommand;
        private DelegateCommand<IBackupSettingsViewModel> deleteBackupCommand;
        private string createOverwriteBackupButtonText;
        private string createOverwriteBackupToolTip;

        /// <summary>
        /// The validation message in the IDataErrorInfo indexer spells out 64 itself, so both must
        /// change together.
        /// </summary>
        private static readonly int maximumNameLength = 64;
        private static readonly int maximumBackupSettingsCount = 64;
        private static readonly string createBackupText = "Create";
        private static readonly string overwriteBackupText = "Overwrite";
        private static readonly string backupMaximumReachedToolTip = "Backup maximum reached";

        private readonly SyncSettingsBase settingsSyncHelper;
        private readonly ISettingsSyncService settingsSyncService;
        private readonly IApplicationStateService applicationStateService;
        private readonly IApplicationService applicationService;
        private readonly IConfigurationDialog configurationDialog;
        private readonly IAuthenticationService authenticationService;

        protected abstract SettingsType SettingsType { get; }

        public abstract void PopulateBackupSettingsCollection(GetBackupSettingsOperationResult backupSettingsResult);

        protected abstract IBackupSettingsViewModel CreateBackupFromName(string name);

        public BackupSettingsSyncViewModelBase(ISettingsSyncService settingsSyncService, IApplicationStateService applicationStateService, IApplicationService applicationService, IConfigurationDialog configurationDialog, SyncSettingsBase settingsSyncHelper, IAuthenticationService authenticationService)
        {
            this.applicationService = applicationService;
            this.applicationStateService = applicationStateService;
            this.settingsSyncService = settingsSyncService;
            this.configurationDialog = configurationDialog;
            this.settingsSyncHelper = settingsSyncHelper;
            this.authenticationService = authenticationService;

            this.canUserInsertRows = true;

            this.backupSettings = new ObservableCollection<IBackupSettingsViewModel>();
            this.backupSettings.CollectionChanged += this.BackupSettingsCollectionChanged;

            this.BackupSettingsDownloadInProgress = false;

            this.CreateOverwriteBackupButtonText = createBackupText;

            // Starts in error so the create command stays disabled until the binding first
            // validates NewBackupName through the indexer.
            this.nameHasValidationError = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Validation with side effects: each query for NewBackupName records the outcome in
        /// nameHasValidationError and re-evaluates the create command. Example: 65 characters gives
        /// the error, 64 passes. An empty name passes here, but CanCreateBackup still rejects it.
        /// Other columns never report an error.
        /// </summary>
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                string result = null;
                if (columnName.Equals("NewBackupName", StringComparison.Ordinal))
                {
                    if (!string.IsNullOrEmpty(this.NewBackupName) && this.NewBackupName.Length > BackupSettingsSyncViewModelBase.maximumNameLength)
                    {
                        result = "Settings name cannot be longer than 64 symbols";
                        this.nameHasValidationError = true;
                    }
                    else
                    {
                        this.nameHasValidationError = false;
                    }

                    this.CreateBackupCommand.RaiseCanExecuteChanged();
                }

                return result;
            }
        }

        /// <summary>
        /// There is no object-level error; only the NewBackupName column is validated.
        /// </summary>
        string IDataErrorInfo.Error
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Acts only when the limit is crossed. Example: adding the 64th backup turns
        /// canUserInsertRows false, disables create and sets the maximum-reached tooltip. Clear
        /// before a reload turns it true again and removes the tooltip.
        /// </summary>
        private void BackupSettingsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            bool oldUserCanInserNewRow = this.canUserInsertRows;
            this.canUserInsertRows = this.backupSettings.Count < BackupSettingsSyncViewModelBase.maximumBackupSettingsCount;

            if (oldUserCanInserNewRow != this.canUserInsertRows)
            {
                this.CreateBackupCommand.RaiseCanExecuteChanged();

                if (this.canUserInsertRows)
                {
                    this.CreateOverwriteBackupToolTip = null;
                }
                else
                {
                    this.CreateOverwriteBackupToolTip = BackupSettingsSyncViewModelBase.backupMaximumReachedToolTip;
                }
            }
        }

        public IBackupSettingsViewModel SelectedBackup
        {
            get
            {
                return this.selectedBackup;
            }

            // Copying the selected name into NewBackupName makes it match an existing backup, so
            // the button switches to Overwrite.
            set
            {
                this.selectedBackup = value;
                this.NewBackupName = this.SelectedBackup != null ? this.SelectedBackup.Name : string.Empty;
                this.OnPropertyChanged("SelectedBackup");
            }
        }

        public ObservableCollection<IBackupSettingsViewModel> BackupSettings
        {
            get
            {
                return this.backupSettings;
            }
        }

        public bool BackupSettingsDownloadInProgress
        {
            get
            {
                return this.backupSettingsDownloadInProgress;
            }

            // Also notifies ShowBackupSettingsGrid, which is computed from this flag.
            set
            {
                this.backupSettingsDownloadInProgress = value;
                this.OnPropertyChanged("BackupSettingsDownloadInProgress");
                this.OnPropertyChanged("ShowBackupSettingsGrid");
            }
        }

        public bool HasBackupSettings
        {
            get
            {
                return this.hasBackupSettings;
            }

            // Notifies ShowBackupSettingsGrid, which reads this flag.
            set
            {
                this.hasBackupSettings = value;
                this.OnPropertyChanged("ShowBackupSettingsGrid");
            }
        }

        /// <summary>
        /// The grid shows only when backups exist and no download is running.
        /// </summary>
        public bool ShowBackupSettingsGrid
        {
            get
            {
                return this.hasBackupSettings && !this.BackupSettingsDownloadInProgress;
            }
        }

        public string NewBackupName
        {
            get
            {
                return this.newBackupName;
            }

            // A case-sensitive exact match with a listed name means the command will overwrite
            // that backup. The text then becomes Overwrite and the limit tooltip is dropped, since
            // no row is added. Otherwise the text is Create, and the tooltip returns if the limit
            // is reached.
            set
            {
                if (this.newBackupName != value)
                {
                    this.newBackupName = value;
                    this.OnPropertyChanged("NewBackupName");

                    if (this.BackupSettings.Any(s => string.Equals(s.Name, this.newBackupName, StringComparison.Ordinal)))
                    {
                        this.CreateOverwriteBackupButtonText = BackupSettingsSyncViewModelBase.overwriteBackupText;
                        this.CreateOverwriteBackupToolTip = null;
                    }
                    else
                    {
                        this.CreateOverwriteBackupButtonText = BackupSettingsSyncViewModelBase.createBackupText;

                        if (!this.canUserInsertRows)
                        {
                            this.CreateOverwriteBackupToolTip = BackupSettingsSyncViewModelBase.backupMaximumReachedToolTip;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Created on first access, so the indexer and the collection handler also create it when
        /// they raise CanExecuteChanged.
        /// </summary>
        public DelegateCommand CreateBackupCommand
        {
            get
            {
                if (this.createBackupCommand == null)
                {
                    this.createBackupCommand = new DelegateCommand(this.CreateOrOverwriteBackup, this.CanCreateBackup);
                }

                return this.createBackupCommand;
            }
        }

        public DelegateCommand<IBackupSettingsViewModel> RestoreBackupCommand
        {
            get
            {
                if (this.restoreBackupCommand == null)
                {
                    this.restoreBackupCommand = new DelegateCommand<IBackupSettingsViewModel>(this.RestoreBackup);
                }

                return this.restoreBackupCommand;
            }
        }

        public DelegateCommand<IBackupSettingsViewModel> DeleteBackupCommand
        {
            get
            {
                if (this.deleteBackupCommand == null)
                {
                    this.deleteBackupCommand = new DelegateCommand<IBackupSettingsViewModel>(this.DeleteBackup);
                }

                return this.deleteBackupCommand;
            }
        }

        public string CreateOverwriteBackupButtonText
        {
            get
            {
                return this.createOverwriteBackupButtonText;
            }

            set
            {
                if (this.createOverwriteBackupButtonText != value)
                {
                    this.createOverwriteBackupButtonText = value;
                    this.OnPropertyChanged("CreateOverwriteBackupButtonText");
                }
            }
        }

        public string CreateOverwriteBackupToolTip
        {
            get
            {
                return this.createOverwriteBackupToolTip;
            }

            set
            {
                if (this.createOverwriteBackupToolTip != value)
                {
                    this.createOverwriteBackupToolTip = value;
                    this.OnPropertyChanged("CreateOverwriteBackupToolTip");
                }
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Downloads the chosen backup's settings; the list is not reloaded afterwards.
        /// </summary>
        private void RestoreBackup(IBackupSettingsViewModel selectedBackup)
        {
            SyncSettings(SyncAction.Download, selectedBackup.BackupSettings);
        }

        /// <summary>
        /// Matches NewBackupName case-sensitively against the list. A new name gets an item from
        /// the subclass. An existing name asks for overwrite confirmation and stops if the user
        /// declines. Either way, the settings are uploaded.
        /// </summary>
        private void CreateOrOverwriteBackup()
        {
            IBackupSettingsViewModel backup;
            var existingBackup = this.BackupSettings.FirstOrDefault(s => string.Equals(s.Name, this.NewBackupName, StringComparison.Ordinal));
            if (existingBackup == null)
            {
                backup = this.CreateBackupFromName(this.NewBackupName);
            }
            else
            {
                if (!ConfirmActionHelper.AskForConfirmation(ConfirmActionHelper.ConfirmationType.Overwrite, this.applicationService.GetMainWindowHandle()))
                {
                    return;
                }

                backup = existingBackup;
            }

            this.SyncSettings(SyncAction.Upload, backup.BackupSettings);
        }

        /// <summary>
        /// Only a Deleted result clears the list, shows the download state and reloads the list
        /// from the service. Any other result leaves the list as it was.
        /// </summary>
        private void DeleteBackup(IBackupSettingsViewModel backupToDelete)
        {
            CloudSyncResult cloudSyncResult = this.settingsSyncHelper.DeleteBackup(backupToDelete.BackupSettings, this.SettingsType);

            if (cloudSyncResult == CloudSyncResult.Deleted)
            {
                this.backupSettings.Clear();
                this.BackupSettingsDownloadInProgress = true;
                this.GetBackupSettings();
            }
        }

        /// <summary>
        /// Requires room for another row, a non-empty name and a name the indexer last accepted.
        /// </summary>
        private bool CanCreateBackup()
        {
            return this.canUserInsertRows &&
                   !string.IsNullOrEmpty(this.NewBackupName) &&
                   !this.nameHasValidationError;
        }

        /// <summary>
        /// Only uploads react to the result. VisualStudioCloudSettingsSaved clears the name and
        /// reloads the list from the service. The two saved-to-cloud results refresh the
        /// CloudBackupSettings options page. Download results are not examined.
        /// </summary>
        protected void SyncSettings(SyncAction syncAction, IBackupSettings backupSettingsToUse)
        {
            CloudSyncResult cloudSyncResult = this.settingsSyncHelper.SyncSettings(syncAction, backupSettingsToUse);

            if (syncAction == SyncAction.Upload)
            {
                if (cloudSyncResult == CloudSyncResult.VisualStudioCloudSettingsSaved)
                {
                    this.backupSettings.Clear();
                    this.NewBackupName = string.Empty; 
                    this.BackupSettingsDownloadInProgress = true;
                    this.GetBackupSettings();
                }
                else if (cloudSyncResult == CloudSyncResult.JustCodeSettingsSavedToCloud ||
                         cloudSyncResult == CloudSyncResult.VisualStudioSettingsSavedToCloud)
                {
                    this.configurationDialog.RefreshPage("CloudBackupSettings");
                }
            }
        }

        /// <summary>
        /// The context is built on the calling thread, and the blocking service call runs on a pool
        /// thread. Any sign-in it needs therefore reaches the login manager from a non-UI thread.
        /// </summary>
        protected void GetBackupSettings()
        {
            var getBackupContext = new GetBackupSettingsContext(this.applicationService, this.applicationStateService, this.SettingsType, this.authenticationService);
            ThreadPoolHelper.SafelyQueueUserWorkItem(() =>
            {
                GetBackupSettings(getBackupContext);
            });
        }

        private void GetBackupSettings(IGetBackupContext getBackupContext)
        {
            GetBackupSettingsOperationResult backupSettingsResult = this.settingsSyncService.GetBackupSettings(getBackupContext);
            // The list and flags are bound to the UI, so results are applied through
            // UIThreadHelper. Any other result only ends the download state and leaves the list
            // empty.
            if (backupSettingsResult.CloudSyncResult == CloudSyncResult.BackupSettingsDownloaded)
            {
                UIThreadHelper.Invoke(() =>
                    {
                        this.PopulateBackupSettingsCollection(backupSettingsResult);
                        this.BackupSettingsDownloadInProgress = false;
                    });
            }
            else
            {
                UIThreadHelper.Invoke(() =>
                {
                    this.BackupSettingsDownloadInProgress = false;
                });
            }
        }
    }
}
