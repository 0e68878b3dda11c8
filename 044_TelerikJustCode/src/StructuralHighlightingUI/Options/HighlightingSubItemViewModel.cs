/*
 * Wraps one highlighting sub-option so the options list can bind its enabled flag, name and
 * colour. Every setter compares against the stored value and then writes through
 * RegisterSubOptionsAsModified, which keeps the dialog's modified-option tracking for the
 * "StructuralHighlightingSettings" page in step. Only after that does it raise PropertyChanged.
 * The default colour is read lazily, through a delegate supplied by the owning settings view
 * model.
 */
using Telerik.JustCode.StructuralHighlighting;
using Telerik.JustCode.StructuralHighlighting.Options;
using Telerik.JustCode.UserInterface.Configuration;

using System;
using System.ComponentModel;
using System.Windows.Media;

namespace Telerik.JustCode.StructuralHighlightingUI.Options
{
	public class HighlightingSubItemViewModel : INotifyPropertyChanged
	{
		private readonly HighlightingItemSubOption subOption;
		private readonly IConfigurationDialog configurationDialog;

		private readonly Func<Color> getDefaultColor;

		public HighlightingSubItemViewModel(HighlightingItemSubOption subOption, IConfigurationDialog configurationDialog, Func<Color> getDefaultColor)
		{
			this.configurationDialog = configurationDialog;
			this.subOption = subOption;
			this.getDefaultColor = getDefaultColor;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public StructuralHighlightingKind Name
		{
			get
			{
				return this.subOption.Value.Name;
			}
			set
			{
				if (this.subOption.Value.Name != value)
				{
					RegisterSubOptionsAsModified(() => this.subOption.Value.Name = value);
					OnPropertyChanged("Name");
				}
			}
		}

		public bool IsEnabled
		{
			get
			{
				return this.subOption.Value.IsEnabled;
			}
			set
			{
				if (this.subOption.Value.IsEnabled != value)
				{
					RegisterSubOptionsAsModified(() => this.subOption.Value.IsEnabled = value);
					OnPropertyChanged("IsEnabled");
				}
			}
		}

		/// <summary>
		/// On the first edit, the option is marked and registered before the new value is applied.
		/// On later edits, the value is applied first and the dialog is asked to unregister the
		/// option. IsModified stays true only when the dialog refuses, so a later edit can clear
		/// the modified state.
		/// </summary>
		private void RegisterSubOptionsAsModified(Action updateValue)
		{
			if (!IsModified)
			{
				IsModified = true;
				configurationDialog.RegisterModifiedOption(subOption, "StructuralHighlightingSettings");
				updateValue();
			}
			else
			{
				updateValue();
				IsModified = !configurationDialog.TryUnregisterModifiedOption(subOption, "StructuralHighlightingSettings");
			}
		}

		public bool IsModified
		{
			get
			{
				return this.subOption.IsModified;
			}
			set
			{
				if (this.subOption.IsModified != value)
				{
					this.subOption.IsModified = value;
					OnPropertyChanged("IsModified");
				}
			}
		}

		public HighlightingItem Value
		{
			get
			{
				return this.subOption.Value;
			}
			set
			{
				if (this.subOption.Value != value)
				{
					RegisterSubOptionsAsModified(() => this.subOption.Value = value);
					OnPropertyChanged("Value");
				}
			}
		}

		public Color Color
		{
			get
			{
				return this.subOption.Value.Color;
			}
			set
			{
				if (this.subOption.Value.Color != value)
				{
					RegisterSubOptionsAsModified(() => this.subOption.Value.Color = value);
					OnPropertyChanged("Color");
				}
			}
		}

		public bool HasCustomColor
		{
			get
			{
				return this.subOption.Value.HasCustomColor;
			}
			set
			{
				if (this.subOption.Value.HasCustomColor != value)
				{
					// Turning off the custom colour first resets Color to the current default.
					// That goes through the Color setter, so it registers its own modification and
					// raises its own notification before the flag itself changes.
					if (!value)
					{
						this.Color = getDefaultColor();
					}
					RegisterSubOptionsAsModified(() => this.subOption.Value.HasCustomColor = value);
					OnPropertyChanged("HasCustomColor");
				}
			}
		}

		private void OnPropertyChanged(string name)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}
	}
}
