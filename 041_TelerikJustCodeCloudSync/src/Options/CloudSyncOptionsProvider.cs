/*
 * Adds the cloud sync pages to the user options dialog when the host asks the MEF-exported setting
 * providers to register. It registers three page descriptors: a parent "Cloud Sync" node with no
 * content, and two child pages, General and Cloud Backup Settings, which point to the parent
 * through ParentPageKey. The child pages are built lazily. Each descriptor holds a factory that,
 * when the dialog asks for the page, creates the view and a new view model and passes it the
 * imported services.
 */
using System.ComponentModel.Composition;
using Telerik.JustCode.Settings;
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.JustCode.UserInterface.Configuration.UI;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.CloudSync.Options
{
    [Export( typeof( ISettingDescriptorsProvider ) )]
    public class CloudSyncOptionsProvider : ISettingDescriptorsProvider
    {
        [Import]
        public ISettingsSyncService SettingsSyncService { get; set; }

        [Import]
        public IApplicationStateService ApplicationStateService { get; set; }

        [Import]
        public IApplicationService ApplicationService { get; set; }

        [Import]
        public IAuthenticationService AuthenticationService { get; set; }

        #region ISettingDescriptorsProvider Members

        public void RegisterSettings( IUserConfigurationService globalConfigurationService, ISharedConfigurationService sharedConfigurationService )
        {
            RegisterCloudSettingsView( globalConfigurationService );
            RegisterBackupSettingsView( globalConfigurationService );
        }
        #endregion

        #region Private methods

        private void RegisterCloudSettingsView( IUserConfigurationService globalConfigurationService )
        {
            // The factory runs on every call from the dialog, so each built page gets a new view
            // model. It reads the services from the imported properties at that moment, after MEF
            // has filled them.
            System.Func<IConfigurationDialog, IConfigurationPage> cloudSyncSettingsContent = ( configurationDialog ) =>
            {
                var view = new CloudSyncSettingsView();
                var viewModel = new CloudSyncSettingsViewModel( configurationDialog, this.SettingsSyncService, this.ApplicationStateService, this.ApplicationService, AuthenticationService );
                view.Model = viewModel;
                return view;
            };
            // ParentPageKey "CloudSyncSettings" must match the PageKey of the descriptor below, or
            // the page is not placed under it. The child is registered before its parent.
            IConfigurationPageDescriptor cloudGeneralSettingsDescriptor = new ConfigurationPageDescriptor( cloudSyncSettingsContent ) { PageKey = "CloudGeneralSettings", PageName = "General", ParentPageKey = "CloudSyncSettings" };
            // The parent descriptor has no content factory. It only groups the child pages and
            // carries priority 460, while the backup page uses 470.
            IConfigurationPageDescriptor cloudSettingsDescriptor = new ConfigurationPageDescriptor()
            {
                PageKey = "CloudSyncSettings",
                PageName = "Cloud Sync",
                PagePriority = 460
            };

            globalConfigurationService.RegisterUserConfigurationPage( cloudGeneralSettingsDescriptor );
            globalConfigurationService.RegisterUserConfigurationPage( cloudSettingsDescriptor );
        }

        private void RegisterBackupSettingsView( IUserConfigurationService globalConfigurationService )
        {
            // Follows the same pattern as the general page but builds the backup management view;
            // the variable name is reused from that method.
            System.Func<IConfigurationDialog, IConfigurationPage> cloudSyncSettingsContent = ( configurationDialog ) =>
            {
                var view = new ManageBackupSettingsView();
                var viewModel = new ManageBackupSettingsViewModel( configurationDialog, this.SettingsSyncService, this.ApplicationStateService, this.ApplicationService, AuthenticationService );
                view.Model = viewModel;
                return view;
            };
            IConfigurationPageDescriptor cloudBackupSettingsDescriptor = new ConfigurationPageDescriptor( cloudSyncSettingsContent )
            {
                PageKey = "CloudBackupSettings",
                ParentPageKey = "CloudSyncSettings",
                PageName = "Cloud Backup Settings",
                PagePriority = 470
            };

            globalConfigurationService.RegisterUserConfigurationPage( cloudBackupSettingsDescriptor );
        }
        #endregion
    }
}
