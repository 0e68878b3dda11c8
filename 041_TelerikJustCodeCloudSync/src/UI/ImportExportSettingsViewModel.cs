/*
 * Backs the dialog for choosing which IDE settings groups to import or export. The root settings
 * tree is wrapped in one expanded node. Its checkboxes start from remembered per-group choices
 * when an application state service is given, or from a fresh dictionary otherwise. The command
 * argument decides the outcome: true saves application state and passes the root tree to the
 * callback, while anything read as false passes null.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;
using Telerik.Windows.Controls;

namespace Telerik.JustCode.CloudSync.UI
{
	public class ImportExportSettingsViewModel : INotifyPropertyChanged
	{
		private readonly ObservableCollection<VsSettingsTreeViewModel> settings;
		private VsSettingsTreeViewModel selectedItem;
		private readonly Action<IVsSettingsTree> callback;
		private DelegateCommand buttonCommand;
		private readonly IApplicationStateService applicationStateService;
		private IApplicationState applicationState;

		public ImportExportSettingsViewModel(IVsSettingsTree settingsTreeRoot, Action<IVsSettingsTree> callback)
			: this(null, settingsTreeRoot, callback)
		{
		}

		public ImportExportSettingsViewModel(IApplicationStateService applicationStateService, IVsSettingsTree settingsTreeRoot, Action<IVsSettingsTree> callback)
		{
			this.applicationStateService = applicationStateService;

			this.callback = callback;
			// Tree nodes read and write their choices in this dictionary, keyed per settings
			// group.
			System.Collections.Generic.Dictionary<string, bool> settingsState = null;
			if (applicationStateService != null)
			{
				applicationState = applicationStateService.GetApplicationState();
				settingsState = applicationState.Get<VSSettingsTreeState>().SettingsToEnabled;
			}
			else
			{
				applicationState = null;
				// Without a service, choices last only as long as this dialog.
				settingsState = new System.Collections.Generic.Dictionary<string, bool>();
			}

			settings = new ObservableCollection<VsSettingsTreeViewModel>();
			settings.Add(new VsSettingsTreeViewModel(settingsTreeRoot, settingsState, true));
		}

		public VsSettingsTreeViewModel SelectedItem
		{
			get
			{
				return this.selectedItem;
			}

			set
			{
				this.selectedItem = value;
				OnPropertyChanged("SelectedItem");
				// Description is derived from SelectedItem, so it is announced along with it.
				this.OnPropertyChanged("Description");
			}
		}

		public string Description
		{
			get
			{
				if (SelectedItem == null)
				{
					return null;
				}

				return SelectedItem.Description;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public ObservableCollection<VsSettingsTreeViewModel> Settings
		{
			get
			{
				return settings;
			}
		}

		public System.Windows.Input.ICommand ButtonCommand
		{
			get
			{
				if (buttonCommand == null)
				{
					buttonCommand = new DelegateCommand(ExecuteCallback);
				}

				return buttonCommand;
			}
		}

		private void ExecuteCallback(object obj)
		{
			// Convert.ToBoolean maps a null parameter to false, which acts as cancel, and parses
			// the strings True and False; any other string throws.
			if (Convert.ToBoolean(obj))
			{
				if (applicationStateService != null)
				{
					applicationStateService.Save(this.applicationState);
				}

				// The single root node's tree now carries the enabled flags that the nodes set.
				callback(this.settings.First().SettingsTree);
			}
			else
			{
				callback(null);
			}
		}

		private void OnPropertyChanged(string propertyName)
		{
			var h = PropertyChanged;
			if (h != null)
			{
				h(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
