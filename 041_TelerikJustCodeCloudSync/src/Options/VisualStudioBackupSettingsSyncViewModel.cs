/*
 * Adapts the shared backup list view model to IDE settings: it reports SettingsType.VisualStudio
 * and reads only the IDE part of a fetch result.
 */
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.CloudSync.Options
{
	internal sealed class VisualStudioBackupSettingsSyncViewModel : BackupSettingsSyncViewModelBase
	{
		/// <summary>
		/// The IDE settings manager is taken from the dialog's service container once, here, and
		/// the import/export helper given to the sync helper is created with no view mode.
		/// </summary>
		public VisualStudioBackupSettingsSyncViewModel(IConfigurationDialog configurationDialog, ISettingsSyncService settingsSyncService, IApplicationStateService applicationStateService, IApplicationService applicationService, IAuthenticationService authenticationService)
			: base(settingsSyncService, applicationStateService, applicationService, configurationDialog, new VisualStudioSettingsSyncHelper(applicationService, applicationStateService, settingsSyncService, configurationDialog.JustCodeServiceContainer.GetService<IVsSettingsManager>(), new ImportExportSettingsHelper(ImportExportViewMode.None, applicationStateService), authenticationService) , authenticationService)
		{	
		}

		protected override SettingsType SettingsType
		{
			get { return SettingsType.VisualStudio; }
		}
	
		/// <summary>
		/// Appends to any items already listed, then derives HasBackupSettings from the total
		/// count.
		/// </summary>
		public override void PopulateBackupSettingsCollection(GetBackupSettingsOperationResult backupSettingsResult)
		{
			foreach (var visualStudioBackupSettings in backupSettingsResult.VsBackupSettings)
			{
				var visualStudioBackupSettingsViewModel = new VisualStudioBackupSettingsViewModel(visualStudioBackupSettings);
				this.BackupSettings.Add(visualStudioBackupSettingsViewModel);
			}

			this.HasBackupSettings = this.BackupSettings.Count > 0;
		}

		/// <summary>
		/// Creates an item carrying only a name, with no fetched backup behind it.
		/// </summary>
		protected override IBackupSettingsViewModel CreateBackupFromName(string name)
		{
			return new VisualStudioBackupSettingsViewModel
			{
				Name = name
			};
		}
	}
}
