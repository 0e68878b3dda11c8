/*
 * Presents the extension's own settings side of cloud sync on the options page, using the same
 * base view model as the IDE-settings page. Transfers are delegated to a
 * JustCodeSettingsSyncHelper. The last result and date come from a single state record, not one
 * per IDE version. The status text is set only in the constructor, and the automatic-sync checkbox
 * is tracked as a pending modification by the configuration dialog.
 */
using Telerik.JustCode.CloudSync.Interface;
using Telerik.JustCode.CloudSync.Options.Commands;
using Telerik.JustCode.CloudSync.UI;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.UserInterface.Configuration;
namespace Telerik.JustCode.CloudSync.Options
{
    internal class JustCodeSettingsSyncViewModel : SettingsSyncViewModelBase
    {
        #region Fields
        private readonly JustCodeSettingsSyncHelper justCodeSettingsSyncHelper;
        #endregion
        #region Constructors
        public JustCodeSettingsSyncViewModel(IConfigurationDialog configurationDialog, ISettingsSyncService settingsSyncService, IApplicationStateService applicationStateService, IApplicationService applicationService, IAuthenticationService authenticationService)
            : base(configurationDialog, settingsSyncService, applicationStateService, applicationService)
        {
            justCodeSettingsSyncHelper = new JustCodeSettingsSyncHelper(configurationDialog, applicationService, applicationStateService, settingsSyncService, authenticationService);
            enableAutomaticSyncText = "Enable automatic sync";
            downloadButtonText = "Download JustCode Settings";
            uploadButtonText = "Upload JustCode Settings";
            var sync = applicationStateService.Get<JustCodeLastSyncStatusState>();
            // With no stored state, the status line keeps the base default.
            if (sync.Exists)
            {
                this.StatusText = string.Format(StatusTextTemplate, SyncUIHelper.GetSyncStatusText(sync.JCSettingsSyncResult), sync.JcSyncOccurenceDate);
            }
        }
        #endregion
        #region Properties
        public bool EnableAutomaticSync
        {
            get { return cloudSyncSettings.EnableAutomaticSync.Value; }
            set
            {
                // An equal value is ignored, so no modification is registered and no notification
                // is raised.
                if (cloudSyncSettings.EnableAutomaticSync.Value != value)
                {
                    // The modified flag the dialog returns is written back through
                    // IsEnableAutomaticSyncModified, which raises its own change event.
                    IsEnableAutomaticSyncModified = this.configurationDialog.AddOrRemoveModifiedOption(this.cloudSyncSettings.EnableAutomaticSync, value, this.IsEnableAutomaticSyncModified, "CloudGeneralSettings");
                    this.OnPropertyChanged("EnableAutomaticSync");
                }
            }
        }
        public bool IsEnableAutomaticSyncModified
        {
            get { return cloudSyncSettings.EnableAutomaticSync.IsModified; }
            set
            {
                if (cloudSyncSettings.EnableAutomaticSync.IsModified != value)
                {
                    cloudSyncSettings.EnableAutomaticSync.IsModified = value;
                    this.OnPropertyChanged("IsEnableAutomaticSyncModified");
                }
            }
        }
        #endregion
        /// <summary>
        /// Unlike the IDE-settings page, StatusText is not refreshed here after the transfer.
        /// </summary>
        protected override void SyncSettings(SyncAction syncAction)
        {
            justCodeSettingsSyncHelper.SyncSettings(syncAction);
        }
    }
}
