/*
 * Presents the IDE-settings side of cloud sync on the options page. It wires the base view model
 * to a VisualStudioSettingsSyncHelper that does the transfer, and it shows the last sync result
 * for the running IDE major version. The status is read from application state when the page is
 * built. It is read again after each upload or download. The automatic-download checkbox is backed
 * by a cloud setting that the configuration dialog tracks as modified until the user applies it.
 */
using System.Windows;
using Telerik.JustCode.CloudSync.Interface;
using Telerik.JustCode.CloudSync.Options.Commands;
using Telerik.JustCode.CloudSync.UI;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.UserInterface.Configuration;
namespace Telerik.JustCode.CloudSync.Options
{
    internal sealed class VisualStudioSettingsSyncViewModel : SettingsSyncViewModelBase
    {
        #region Fields
        private readonly IVsSettingsManager vsSettingsManager;
        private readonly VisualStudioSettingsSyncHelper vsSettingsSyncHelper;
        #endregion
        #region Constructors
        public VisualStudioSettingsSyncViewModel(IConfigurationDialog configurationDialog, ISettingsSyncService settingsSyncService, IApplicationStateService applicationStateService, IApplicationService applicationService, IAuthenticationService authenticationService)
            : base(configurationDialog, settingsSyncService, applicationStateService, applicationService)
        {
            // The settings manager comes from the dialog's service container, and the same
            // instance is handed to the sync helper on the next lines.
            vsSettingsManager = configurationDialog.JustCodeServiceContainer.GetService<IVsSettingsManager>();
            var importExportSettingsHelper = new ImportExportSettingsHelper(ImportExportViewMode.RememberState, applicationStateService);
            vsSettingsSyncHelper = new VisualStudioSettingsSyncHelper(applicationService, applicationStateService, settingsSyncService, vsSettingsManager, importExportSettingsHelper, authenticationService);
            enableAutomaticSyncText = "Enable automatic download if the cloud settings are changed";
            downloadButtonText = "Download VS Settings";
            uploadButtonText = "Upload VS Settings";
            // Sync results are stored per IDE major version. Another installed version can have
            // its own entry, and that entry is ignored here.
            var sync = applicationStateService.Get<VisualStudioLastSyncStatusState>();
            if (sync.Exists)
            {
                int vsVersion = JCEnvironment.VisualStudioVersion.MajorVersion;
                // The status is shown only if both the result and the date exist for this major
                // version. For example, if state holds only version 12 and the IDE is 14,
                // StatusText keeps its default.
                if (sync.VsVersionToVsSettingsSyncResult.ContainsKey(vsVersion) && sync.VsVersionToVsSyncOccurenceDate.ContainsKey(vsVersion))
                {
                    this.StatusText = string.Format(StatusTextTemplate, SyncUIHelper.GetSyncStatusText(sync.VsVersionToVsSettingsSyncResult[vsVersion], JCEnvironment.VisualStudioVersion.FriendlyName), sync.VsVersionToVsSyncOccurenceDate[vsVersion]);
                }
            }
        }
        #endregion
        #region Properties
        public bool EnableAutomaticSync
        {
            get { return cloudSyncSettings.EnableVSSettingsAutomaticDownload.Value; }
            set
            {
                // Only a real change goes to the dialog, so setting the same value again never
                // marks the option modified.
                if (cloudSyncSettings.EnableVSSettingsAutomaticDownload.Value != value)
                {
                    // The dialog returns the new modified flag, and it is stored through the
                    // property so that its own change notification fires too.
                    IsEnableAutomaticSyncModified = this.configurationDialog.AddOrRemoveModifiedOption(this.cloudSyncSettings.EnableVSSettingsAutomaticDownload, value, this.IsEnableAutomaticSyncModified, "CloudGeneralSettings");
                    this.OnPropertyChanged("EnableAutomaticSync");
                }
            }
        }
        public bool IsEnableAutomaticSyncModified
        {
            get { return cloudSyncSettings.EnableVSSettingsAutomaticDownload.IsModified; }
            set
            {
                if (cloudSyncSettings.EnableVSSettingsAutomaticDownload.IsModified != value)
                {
                    cloudSyncSettings.EnableVSSettingsAutomaticDownload.IsModified = value;
                    this.OnPropertyChanged("IsEnableAutomaticSyncModified");
                }
            }
        }
        #endregion
        /// <summary>
        /// The helper runs first and records its result in application state. The status is then
        /// rebuilt from that fresh state. If no entry for the current major version exists yet,
        /// for example after a sync that failed with an exception, StatusText keeps its previous value.
        /// </summary>
        protected override void SyncSettings(SyncAction syncAction)
        {
            vsSettingsSyncHelper.SyncSettings(syncAction);
            var sync = applicationStateService.Get<VisualStudioLastSyncStatusState>();
            int vsVersion = JCEnvironment.VisualStudioVersion.MajorVersion;
            if (sync.VsVersionToVsSettingsSyncResult.ContainsKey(vsVersion) && sync.VsVersionToVsSyncOccurenceDate.ContainsKey(vsVersion))
            {
                this.StatusText = string.Format(StatusTextTemplate, SyncUIHelper.GetSyncStatusText(sync.VsVersionToVsSettingsSyncResult[vsVersion], JCEnvironment.VisualStudioVersion.FriendlyName), sync.VsVersionToVsSyncOccurenceDate[vsVersion]);
            }
        }
    }
}
