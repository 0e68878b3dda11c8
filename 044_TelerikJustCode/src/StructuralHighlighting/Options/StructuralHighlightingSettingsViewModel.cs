/*
 * Backs the structural highlighting options page with the user's settings object, taken from the
 * configuration dialog. The enable switch, line type and default colour each pass edits to the
 * dialog's AddOrRemoveModifiedOption and keep its result as the option's modified flag.
 * Per-element edits are handled by one HighlightingSubItemViewModel per stored sub-option.
 * Changing the default colour cascades to every element without a custom colour, and the selected
 * element drives which colour editor is active.
 */
using Telerik.JustCode.StructuralHighlightingUI.Options;
using Telerik.JustCode.UserInterface.Configuration;

using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Telerik.JustCode.StructuralHighlighting;

namespace Telerik.JustCode.StructuralHighlighting.Options
{
	public class StructuralHighlightingSettingsViewModel : INotifyPropertyChanged
	{
		private readonly StructuralHighlightingSettings structuralHighlightingSettings;
		private ObservableCollection<HighlightingSubItemViewModel> highlightingItems;
		private readonly IConfigurationDialog configurationDialog;
		private HighlightingSubItemViewModel selectedItem;

		public StructuralHighlightingSettingsViewModel(IConfigurationDialog configurationDialog)
		{
			this.configurationDialog = configurationDialog;
			this.structuralHighlightingSettings = configurationDialog.UserSettings.GetSettingObject<StructuralHighlightingSettings>();
			LoadHighlightingItems();
		}

		private void LoadHighlightingItems()
		{
			HighlightingItems = new ObservableCollection<HighlightingSubItemViewModel>();
			foreach (HighlightingItemSubOption option in this.structuralHighlightingSettings.HighlightingItems.Value)
			{
				// The lambda captures this view model, so each item reads the default colour as it
				// is at the moment it resets, not as it was when the list was loaded.
				HighlightingItems.Add(new HighlightingSubItemViewModel(option, configurationDialog, () => this.DefaultColor));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Assigns through each item's Color setter, so every recoloured item also registers itself
		/// as modified. Items with HasCustomColor set keep their own colour.
		/// </summary>
		private void SetDefaultColorToAllItems(Color color)
		{
			foreach (HighlightingSubItemViewModel item in this.highlightingItems)
			{
				if (!item.HasCustomColor)
				{
					item.Color = color;
				}
			}
		}

		protected void OnPropertyChanged(string name)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(name));
			}
		}

		public bool EnableStructuralHighlighting
		{
			get
			{
				return this.structuralHighlightingSettings.EnableStructuralHighlighting;
			}
			set
			{
				if (structuralHighlightingSettings.EnableStructuralHighlighting.Value != value)
				{
					// The dialog receives the option, the requested value, the current modified
					// flag and the page key, and its return value becomes the new modified flag.
					IsEnableStructuralHighlightingModified = configurationDialog.AddOrRemoveModifiedOption(structuralHighlightingSettings.EnableStructuralHighlighting, value, IsEnableStructuralHighlightingModified, "StructuralHighlightingSettings");

					OnPropertyChanged("EnableStructuralHighlighting");
				}
			}
		}

		public bool IsEnableStructuralHighlightingModified
		{
			get
			{
				return structuralHighlightingSettings.EnableStructuralHighlighting.IsModified;
			}
			set
			{
				if (structuralHighlightingSettings.EnableStructuralHighlighting.IsModified != value)
				{
					structuralHighlightingSettings.EnableStructuralHighlighting.IsModified = value;
					OnPropertyChanged("IsEnableStructuralHighlightingModified");
				}
			}
		}

		public ObservableCollection<HighlightingSubItemViewModel> HighlightingItems
		{
			get
			{
				return this.highlightingItems;
			}
			set
			{
				if (this.highlightingItems != value)
				{
					this.highlightingItems = value;
					OnPropertyChanged("HighlightingItems");
				}
			}
		}

		public LineType LineType
		{
			get
			{
				return this.structuralHighlightingSettings.LineType;
			}
			set
			{
				if (structuralHighlightingSettings.LineType != value)
				{
					// The option stores text, so the enum is passed by name, for example
					// "DiagonalLines".
					IsLineTypeModified = configurationDialog.AddOrRemoveModifiedOption(structuralHighlightingSettings.LineTypeOption, value.ToString(), IsLineTypeModified, "StructuralHighlightingSettings");

					OnPropertyChanged("LineType");
				}
			}
		}

		public bool IsLineTypeModified
		{
			get
			{
				return structuralHighlightingSettings.LineTypeOption.IsModified;
			}
			set
			{
				if (structuralHighlightingSettings.LineTypeOption.IsModified != value)
				{
					structuralHighlightingSettings.LineTypeOption.IsModified = value;
					OnPropertyChanged("IsLineTypeModified");
				}
			}
		}

		public Color DefaultColor
		{
			get
			{
				return this.structuralHighlightingSettings.DefaultColor;
			}
			set
			{
				if (this.structuralHighlightingSettings.DefaultColor != value)
				{
					// Color.ToString gives the #AARRGGBB form, so opaque red is stored as
					// "#FFFF0000".
					IsDefaultColorModified = configurationDialog.AddOrRemoveModifiedOption(structuralHighlightingSettings.DefaultColorOption, value.ToString(), IsDefaultColorModified, "StructuralHighlightingSettings");

					// Items are recoloured after the default colour option is registered and
					// before DefaultColor is announced.
					SetDefaultColorToAllItems(value);
					OnPropertyChanged("DefaultColor");
				}
			}
		}

		public bool IsDefaultColorModified
		{
			get
			{
				return structuralHighlightingSettings.DefaultColorOption.IsModified;
			}
			set
			{
				if (structuralHighlightingSettings.DefaultColorOption.IsModified != value)
				{
					structuralHighlightingSettings.DefaultColorOption.IsModified = value;
					OnPropertyChanged("IsDefaultColorModified");
				}
			}
		}

		public HighlightingSubItemViewModel SelectedItem
		{
			get { return this.selectedItem; }
			set
			{
				if (this.selectedItem != value)
				{
					// HasSelectedItem only changes when the selection moves to or from null. Going
					// from one item straight to another leaves it true, so no notification is
					// raised for it.
					var changeHasSelectedItem = false;
					if (this.selectedItem == null || value == null)
					{
						changeHasSelectedItem = true;
					}

					this.selectedItem = value;

					// Raised after the field is assigned, so listeners reading HasSelectedItem see
					// the new selection.
					if (changeHasSelectedItem)
					{
						OnPropertyChanged("HasSelectedItem");
					}

					OnPropertyChanged("SelectedItem");
				}
			}
		}

		public bool HasSelectedItem
		{
			get { return this.selectedItem != null; }
		}
	}
}
