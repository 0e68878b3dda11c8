/*
 * Adapts the shared backup list view model to extension settings: it hands the base a sync helper
 * built for extension settings, reports SettingsType.JustCode, and reads only the extension part
 * of a fetch result.
 */
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Services;

namespace Telerik.JustCode.CloudSync.Options
{	
	internal sealed class JustCodeBackupSettingsSyncViewModel : BackupSettingsSyncViewModelBase
	{
		public JustCodeBackupSettingsSyncViewModel(IConfigurationDialog configurationDialog, ISettingsSyncService settingsSyncService, IApplicationStateService applicationStateService, IApplicationService applicationService, IAuthenticationService authenticationService)
			: base(settingsSyncService, applicationStateService, applicationService, configurationDialog, new JustCodeSettingsSyncHelper(configurationDialog, applicationService, applicationStateService, settingsSyncService, authenticationService), authenticationService)
		{		
		}

		protected override SettingsType SettingsType
		{
			get { return SettingsType.JustCode; }
		}

		/// <summary>
		/// Items are appended to what the list already holds, and HasBackupSettings is then
		/// recomputed from the full count, so an empty result on an empty list gives false.
		/// </summary>
		public override void PopulateBackupSettingsCollection(GetBackupSettingsOperationResult backupSettingsResult)
		{
			foreach (var justCodeBackupSettings in backupSettingsResult.JustCodeBackupSettings)
			{
				var justCodeBackupSettingsViewModel = new JustCodeBackupSettingsViewModel(justCodeBackupSettings);
				this.BackupSettings.Add(justCodeBackupSettingsViewModel);
			}

			this.HasBackupSettings = this.BackupSettings.Count > 0;
		}

		/// <summary>
		/// Creates an item that carries only a name, unlike the items built from fetched backup
		/// data.
		/// </summary>
		protected override IBackupSettingsViewModel CreateBackupFromName(string name)
		{
			return new JustCodeBackupSettingsViewModel
			{
				Name = name
			};
		}
	}
}
