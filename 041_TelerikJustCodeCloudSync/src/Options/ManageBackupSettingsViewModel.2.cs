/*
 * Drives the cloud backup page. It lists the user's IDE settings backups from the cloud, and saves
 * either a new backup of the current settings or a new name for an existing backup. Both
 * operations go through the sync service's download strategy with the current credential, and both
 * do nothing when no strategy is set. After each save the list is reloaded from the cloud rather
 * than patched. The view starts a load through LoadBackupSettingsCommand each time it becomes
 * visible, and the view model detaches from the host dialog's buttons on Ok or Cancel.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.JustCode.CloudSync.Interface.Data;
using Telerik.JustCode.CloudSync.UI;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.CloudSync.Options
{
    internal partial class ManageBackupSettingsViewModel : SettingsSyncViewModelBase
    {
        /// <summary>
        /// The cap on listed backups: CanSaveBackupSettings refuses a new backup once the list
        /// holds 10, and the view can read the cap through MaximumBackupCount.
        /// </summary>
        private static readonly int maximumBackupCount = 10;

        private readonly IAuthenticationService authenticationService;

        private DelegateCommand<IBackupSettingsViewModel> saveBackupSettingsCommand;

        public ManageBackupSettingsViewModel(IConfigurationDialog configurationDialog, ISettingsSyncService settingsSyncService, IApplicationStateService applicationStateService, IApplicationService applicationService, IAuthenticationService authenticationService)
            : base(configurationDialog, settingsSyncService, applicationStateService, applicationService)
        {
            this.authenticationService = authenticationService;
            // The page has no buttons of its own, so it listens to the host dialog's buttons. The
            // handler removes itself on Ok or Cancel, after which the dialog no longer references
            // this view model.
            this.configurationDialog.ConfigurationButtonClicked += new EventHandler<ConfigurationButtonClickedEventArgs>(configurationDialog_ConfigurationButtonClicked);

            this.BackupItems = new ObservableCollection<IBackupSettingsViewModel>();
            this.LoadBackupSettingsCommand = new DelegateCommand<object>(LoadBackupSettings);
        }

        public ObservableCollection<IBackupSettingsViewModel> BackupItems
        {
            get;
            private set;
        }
         
        #region Private methods
        private void LoadBackupSettings(object o)
        {
            if (this.settingsSyncService.SettingsDownloadStrategy != null)
            {
                // Clears the list first, so that repeated loads (each time the page is shown, and
                // after every save) replace the items instead of adding to them.
                this.BackupItems.Clear();
                var settings = this.settingsSyncService.SettingsDownloadStrategy.GetBackupSettings(this.authenticationService.Credential);
                // Each returned item is converted with VsBackupSettings.Create and wrapped through
                // the existing-backup constructor, so it is not treated as new.
                settings.ForEach( s => this.BackupItems.Add( new VisualStudioBackupSettingsViewModel( VsBackupSettings.Create( s ) ) ) );
            }
        }
        /// <summary>
        /// The view does not contain buttons - it is controlled by the host,
        /// since the whole Cloud Sync tab is written as WPF user control and has 2 sub plates.
        /// In this method, we are listening for cancel or apply button clicked events and act accordingly. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void configurationDialog_ConfigurationButtonClicked(object sender, ConfigurationButtonClickedEventArgs e)
        {
            this.AreButtonsEnabled = false;
            switch (e.ButtonKind)
            {
                case ConfigurationButtonKind.Ok:
                    // A new delegate for the same method and target compares equal to the one that
                    // was subscribed, so this line does remove the subscription.
                    this.configurationDialog.ConfigurationButtonClicked -= new EventHandler<ConfigurationButtonClickedEventArgs>(configurationDialog_ConfigurationButtonClicked);
                    break;
                case ConfigurationButtonKind.Cancel:
                    this.configurationDialog.ConfigurationButtonClicked -= new EventHandler<ConfigurationButtonClickedEventArgs>(configurationDialog_ConfigurationButtonClicked);
                    break;
            }
        }

        private void SaveBackupSettings(IBackupSettingsViewModel viewModel)
        {
            if (this.settingsSyncService.SettingsDownloadStrategy != null)
            {
                var credential = this.authenticationService.Credential;
                // -1 marks a new, unsaved backup (see SettingId). Any other id means the backup
                // already exists, and only its name is saved.
                if (viewModel.SettingId != -1)
                {
                    this.settingsSyncService.SettingsDownloadStrategy.SaveNewBackupSettingsName(viewModel.BackupSettings as VsBackupSettings, credential);
                }
                else
                {
                    this.settingsSyncService.SettingsDownloadStrategy.SaveCurrentSettingsBackup(viewModel.BackupSettings as VsBackupSettings, credential);
                }
                // Reloads the list so that the saved change, and any id the server assigns, comes
                // from the cloud.
                LoadBackupSettings(null);
            }
        }

        private bool CanSaveBackupSettings(IBackupSettingsViewModel viewModel)
        {
            // Example: with 9 backups listed, a new item can be saved; at 10 it cannot. A null or
            // already existing item is refused as well.
            return viewModel != null && viewModel.IsNew && this.BackupItems.Count < maximumBackupCount;
        }
        #endregion

        #region ViewModel Properties

        public DelegateCommand<IBackupSettingsViewModel> SaveBackupSettingCommand
        {
            get
            {
                if (this.saveBackupSettingsCommand == null)
                {
                    // Created on first read, so every binding gets the same command, with
                    // SaveBackupSettings paired to CanSaveBackupSettings.
                    this.saveBackupSettingsCommand = new DelegateCommand<IBackupSettingsViewModel>( SaveBackupSettings, CanSaveBackupSettings );
                }
                return this.saveBackupSettingsCommand;
            }
        }

        public DelegateCommand<object> LoadBackupSettingsCommand
        {
            get;
            private set;
        }
        public DelegateCommand<IBackupSettingsViewModel> RestoreBackupSettingsCommand
        {
            get
            {
                return null;
            }
        }

        public DelegateCommand<IBackupSettingsViewModel> DeleteBackupSettingsCommand
        {
            get; set;
        }

        public int MaximumBackupCount
        {
            get { return ManageBackupSettingsViewModel.maximumBackupCount; }
        }
        #endregion
    }
}
