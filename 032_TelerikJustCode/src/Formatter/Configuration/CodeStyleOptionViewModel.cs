/*
 * Wraps one code-style setting for the settings UI, pairing its display metadata with the stored
 * option value. The non-generic base tracks selection and enabled state and raises
 * IsSelectedChanged when selection changes. The generic layer reads Value from the option and
 * sends every change through the shared configuration dialog, which decides whether the option
 * counts as modified for its page. Subclasses differ in how ToggleValue steps through values and
 * how Preview text is built from the metadata's templates. Views select an option through
 * ClickedCommand and can then toggle it with ToggleValueISSelected.
 */
using System;
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.UserInterface.Configuration;

namespace Telerik.JustCode.Formatter.Configuration
{
	public class CodeStyleOptionViewModel : NodeViewModel
	{
		/// <summary>
		/// Supplies the display name, subgroup, page key and the preview templates that subclasses
		/// format.
		/// </summary>
		protected CodeStyleOptionUIMetadata codeStyleOption;
		/// <summary>
		/// Turns a preview template into display text; the blank-line view models pass null here,
		/// and only the option types that build a Preview call it.
		/// </summary>
		protected Func<string, string> formatPreviewText;
		
		// Initializers
		public CodeStyleOptionViewModel(CodeStyleOptionUIMetadata codeStyleOption, Func<string, string> formatPreviewText, IConfigurationDialog configurationDialog)
		{
			this.configurationDialog = configurationDialog;
			this.codeStyleOption = codeStyleOption;
			this.formatPreviewText = formatPreviewText;
			// Options start enabled; without this line the field would default to false.
			this.isEnabled = true;
		}

		// Actions
		public event EventHandler IsSelectedChanged;
		/// <summary>
		/// Toggling is limited to the selected option, so a shared toggle action affects only the
		/// option the user last chose; on this base class ToggleValue does nothing.
		/// </summary>
		public void ToggleValueISSelected()
		{
			if (this.IsSelected)
			{
				this.ToggleValue();
			}
		}

		public string OptionName
		{
			get { return this.codeStyleOption.Name; }
		}
		/// <summary>
		/// Shared dialog that records which options are modified, keyed by option and page; all
		/// modified-state changes in the generic layer go through it.
		/// </summary>
		protected readonly IConfigurationDialog configurationDialog;

		// Virtuals
		protected virtual void OnIsSelectedChanged()
		{
			if (this.IsSelectedChanged != null)
			{
				this.IsSelectedChanged(this, EventArgs.Empty);
			}
		}
		
		public virtual void ToggleValue() {}

		// Properties
		bool isSelected;
		public bool IsSelected
		{
			get
			{
				return this.isSelected;
			}

			set
			{
				// Only a real change raises events, and IsSelectedChanged is raised before the
				// binding notification.
				if (this.isSelected != value)
				{
					this.isSelected = value;

					this.OnIsSelectedChanged();

					this.OnPropertyChanged("IsSelected");
				}
			}
		}

		bool isEnabled;
		public bool IsEnabled
		{
			get
			{
				return this.isEnabled;
			}

			set
			{
				if (this.isEnabled != value)
				{
					this.isEnabled = value;

					this.OnPropertyChanged("IsEnabled");
				}
			}
		}

		public string SubGroupName
		{
			get { return this.codeStyleOption.SubGroupName; }
		}
	}

	public class CodeStyleOptionViewModel<T> : CodeStyleOptionViewModel
	{
		/// <summary>
		/// Holds both the current value and the modified flag, so this view model keeps no copy of
		/// either.
		/// </summary>
		readonly ISettingsOption<T> option;

		// Initializers

		public CodeStyleOptionViewModel(CodeStyleOptionUIMetadata codeStyleOption, ISettingsOption<T> option, Func<string, string> formatPreviewText, IConfigurationDialog configurationDialog)
			: base(codeStyleOption, formatPreviewText, configurationDialog)
		{
			this.option = option;
		}

		public T Value
		{
			get
			{
				return this.option.Value;
			}

			set
			{
				// Equal values are ignored, so setting the current value again neither touches
				// modified tracking nor raises notifications.
				if (!option.Value.Equals(value))
				{
					// This setter never assigns option.Value itself; it hands the new value and
					// the current modified flag to the dialog and stores the flag the dialog
					// returns.
					this.IsOptionModified = this.configurationDialog.AddOrRemoveModifiedOption<T>(this.option, value, this.IsOptionModified, this.codeStyleOption.PageKey);

					this.OnValueChanged();
				}
			}
		}

		public bool IsOptionModified
		{
			get { return this.option.IsModified; }
			set
			{
				// The flag lives on the option, so every holder of that option sees it;
				// notification fires only on a real change.
				if (this.option.IsModified != value)
				{
					this.option.IsModified = value;

					OnPropertyChanged("IsOptionModified");
				}
			}
		}


		// Virtuals
		protected virtual void OnValueChanged()
		{
			this.OnPropertyChanged("Value");
		}

		// Helpers
		protected void RegisterModifiedOption()
		{
			// Registers at most once: an option already marked modified is left alone, and the
			// flag is set before the dialog call.
			if (!this.IsOptionModified)
			{
				this.IsOptionModified = true;
				this.configurationDialog.RegisterModifiedOption<T>(this.option, this.codeStyleOption.PageKey);
			}
		}

		protected void TryUnRegisterModifiedOption()
		{
			// The option stays marked modified unless the dialog reports that it unregistered it.
			this.IsOptionModified = !this.configurationDialog.TryUnregisterModifiedOption<T>(this.option, this.codeStyleOption.PageKey);
		}

		protected void AddRemoveModifiedOption(Action updateOption)
		{
			// For an option already marked modified the update runs first and unregistering is
			// tried afterwards, so the dialog judges the updated state; otherwise the option is
			// registered before the update runs.
			if (this.IsOptionModified)
			{
				updateOption();
				this.TryUnRegisterModifiedOption();
			}
			else
			{
				this.RegisterModifiedOption();
				updateOption();
			}
		}
	}

	public class BoolCodeStyleOptionViewModel : CodeStyleOptionViewModel<bool>
	{
		public BoolCodeStyleOptionViewModel(CodeStyleOptionUIMetadata formatterOption, StringBasedSettingsOption<bool> option, Func<string, string> formatPreviewText, IConfigurationDialog configurationDialog)
			: base(formatterOption, option, formatPreviewText, configurationDialog)
		{
			// Clicking only selects the option; changing the value needs a separate ToggleValue
			// call.
			this.ClickedCommand = new DelegateCommand(() =>
			{
				this.IsSelected = true;
			});
		}

		public DelegateCommand ClickedCommand { get; set; }

		public override void ToggleValue()
		{
			// Goes through the Value setter, so the change is reported to the dialog.
			this.Value = !this.Value;
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);

			// Every Value notification also refreshes Preview, because the preview text depends on
			// the value.
			if (propertyName == "Value")
			{
				base.OnPropertyChanged("Preview");
			}
		}

		public string Preview
		{
			get
			{
				// The deselected template is used only when the value is false and that template
				// is non-empty; for example, false with an empty DeselectedPreview still shows the
				// selected template.
				string previewText = (!this.Value && !string.IsNullOrEmpty(this.codeStyleOption.DeselectedPreview)) 
										? this.formatPreviewText(this.codeStyleOption.DeselectedPreview) : 
										this.formatPreviewText(this.codeStyleOption.SelectedPreview);
				return previewText;
			}
		}
	}

	public class BracePositionBoolFormatterOptionViewModel : CodeStyleOptionViewModel<bool>
	{
		public BracePositionBoolFormatterOptionViewModel(CodeStyleOptionUIMetadata formatterOption, StringBasedSettingsOption<bool> option, Func<string, string> formatPreviewText, IConfigurationDialog configurationDialog)
			: base(formatterOption, option, formatPreviewText, configurationDialog)
		{
			this.ClickedCommand = new DelegateCommand(() =>
			{
				this.IsSelected = true;
			});
		}

		public DelegateCommand ClickedCommand { get; set; }

		public override void ToggleValue()
		{
			this.Value = !this.Value;
		}

		public string Preview
		{
			get
			{
				string previewText = (!this.Value && !string.IsNullOrEmpty(this.codeStyleOption.DeselectedPreview))
										? this.formatPreviewText(this.codeStyleOption.DeselectedPreview) :
										this.formatPreviewText(this.codeStyleOption.SelectedPreview);
				return previewText;
			}
		}

		// Virtuals
		protected override void OnValueChanged()
		{
			base.OnValueChanged();

			// Preview follows Value, so it is announced again after each value change.
			this.OnPropertyChanged("Preview");
		}
	}

	public class ArrangeThisQualifierCodeStyleOptionViewModel : CodeStyleOptionViewModel<ArrangeThisQualifierBehavior>
	{
		public ArrangeThisQualifierCodeStyleOptionViewModel(CodeStyleOptionUIMetadata codeStyleOption, StringBasedSettingsOption<ArrangeThisQualifierBehavior> option, Func<string, string> formatPreviewText, IConfigurationDialog configurationDialog)
			:base(codeStyleOption, option, formatPreviewText, configurationDialog)
		{
			this.ClickedCommand = new DelegateCommand(() =>
			{
				this.IsSelected = true;
			});
		}

		public DelegateCommand ClickedCommand { get; set; }

		public string Preview
		{
			// This option shows no preview text.
			get { return string.Empty; }
		}

		public override void ToggleValue()
		{
			// Flips between the two behaviours; any other value matches no case and stays as it
			// is.
			switch (this.Value)
			{
				case ArrangeThisQualifierBehavior.AddIfNeeded:
					this.Value = ArrangeThisQualifierBehavior.RemoveIfNotNeeded;
					break;

				case ArrangeThisQualifierBehavior.RemoveIfNotNeeded:
					this.Value = ArrangeThisQualifierBehavior.AddIfNeeded;
					break;
			}
		}
	}

	public class BracePositionFormatterOptionViewModel : CodeStyleOptionViewModel<BracePosition>
	{
		public BracePositionFormatterOptionViewModel(CodeStyleOptionUIMetadata formatterOption, StringBasedSettingsOption<BracePosition> option, Func<string, string> formatPreviewText, IConfigurationDialog configurationDialog)
			: base(formatterOption, option, formatPreviewText, configurationDialog)
		{
			this.ClickedCommand = new DelegateCommand(() =>
			{
				this.IsSelected = true;
			});
		}

		public DelegateCommand ClickedCommand { get; set; }

		public string Preview
		{
			get
			{
				// The text comes from the selected template for every brace position; it is
				// announced again on each value change so bindings re-read it.
				string previewText = this.formatPreviewText(this.codeStyleOption.SelectedPreview);
				return previewText;
			}
		}

		public override void ToggleValue()
		{
			// Cycles UseExisting to EndOfLine to NextLine and back to UseExisting; a value outside
			// these three is left unchanged.
			switch (this.Value)
			{
				case BracePosition.UseExisting:
					this.Value = BracePosition.EndOfLine;
					break;

				case BracePosition.EndOfLine:
					this.Value = BracePosition.NextLine;
					break;

				case BracePosition.NextLine:
					this.Value = BracePosition.UseExisting;
					break;
			}
		}

		// Virtuals
		protected override void OnValueChanged()
		{
			base.OnValueChanged();

			this.OnPropertyChanged("Preview");
		}
	}
}
