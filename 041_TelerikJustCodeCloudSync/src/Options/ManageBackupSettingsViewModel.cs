/*
 * Backs the page that lists stored backups: it builds one child view model for extension backups
 * and one for IDE backups, then starts a single fetch of every backup kind. The fetch runs on a
 * thread pool worker, and its result comes back on the UI thread, where both children fill their
 * lists from the same result and the busy flag is cleared. BackupSettingsDownloadInProgress stays
 * true from construction until that population finishes.
 */
using System.ComponentModel;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface.Configuration;
using Telerik.JustCode.Settings;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.CloudSync.Options
{
	internal sealed class ManageBackupSettingsViewModel : INotifyPropertyChanged
	{
		private readonly JustCodeBackupSettingsSyncViewModel justCodeSettingsSyncViewModel;
		private readonly VisualStudioBackupSettingsSyncViewModel visualStudioSettingsSyncViewModel;
		private readonly ISettingsSyncService settingsSyncService;
		private readonly IAuthenticationService authenticationService;
		private bool backupSettingsDownloadInProgress;

		public ManageBackupSettingsViewModel(IConfigurationDialog configurationDialog, ISettingsSyncService settingsSyncService, IApplicationStateService applicationStateService, IApplicationService applicationService, IAuthenticationService authenticationService)
		{
			this.settingsSyncService = settingsSyncService;
			this.authenticationService = authenticationService;

			// Set before the fetch is queued, so the false written on completion is always the
			// last value.
			this.BackupSettingsDownloadInProgress = true;

			this.justCodeSettingsSyncViewModel = new JustCodeBackupSettingsSyncViewModel(configurationDialog, settingsSyncService, applicationStateService, applicationService, authenticationService);
			this.visualStudioSettingsSyncViewModel = new VisualStudioBackupSettingsSyncViewModel(configurationDialog, settingsSyncService, applicationStateService, applicationService, authenticationService);

			GetAllBackupSettings(applicationService, applicationStateService, justCodeSettingsSyncViewModel, visualStudioSettingsSyncViewModel);
		}

		public bool BackupSettingsDownloadInProgress
		{
			get
			{
				return backupSettingsDownloadInProgress;
			}

			set
			{
				// Notifies only when the value actually changes.
				if (this.backupSettingsDownloadInProgress != value)
				{
					this.backupSettingsDownloadInProgress = value;
					this.OnPropertyChanged("BackupSettingsDownloadInProgress");
				}
			}
		}

		public JustCodeBackupSettingsSyncViewModel JustCodeBackupSettingsSyncViewModel
		{
			get
			{
				return justCodeSettingsSyncViewModel;
			}
		}

		public VisualStudioBackupSettingsSyncViewModel VisualStudioBackupSettingsSyncViewModel
		{
			get
			{
				return visualStudioSettingsSyncViewModel;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string name)
		{
			// Copying the handler to a local stops an unsubscribe on another thread from nulling
			// it between the check and the call.
			var h = this.PropertyChanged;
			if (h != null)
			{
				h(this, new PropertyChangedEventArgs(name));
			}
		}

		private void GetAllBackupSettings(IApplicationService applicationService, IApplicationStateService applicationStateService, JustCodeBackupSettingsSyncViewModel justCodeSettingsSyncViewModel, VisualStudioBackupSettingsSyncViewModel visualStudioSettingsSyncViewModel)
		{
			// SettingsType.All lets one request serve both child lists.
			var getBackupContext = new GetBackupSettingsContext(applicationService, applicationStateService, SettingsType.All, authenticationService);

			ThreadPoolHelper.SafelyQueueUserWorkItem(() =>
			{
				var backupResult = GetBackupSettings(getBackupContext);

				// Population and the flag change run on the UI thread because they update state
				// the view is bound to.
				UIThreadHelper.Invoke(() =>
				{
					justCodeSettingsSyncViewModel.PopulateBackupSettingsCollection(backupResult);
					visualStudioSettingsSyncViewModel.PopulateBackupSettingsCollection(backupResult);

					this.BackupSettingsDownloadInProgress = false;
				});
			});
		}

		/// <summary>
		/// Passes straight through to the sync service, and runs on the worker thread.
		/// </summary>
		private GetBackupSettingsOperationResult GetBackupSettings(IGetBackupContext getBackupContext)
		{
			return settingsSyncService.GetBackupSettings(getBackupContext);
		}
	}
}
