/*
 * Presents the "first included" checkbox for a wrap setting. It toggles the FirstIncluded bit of
 * the shared WrapStyle value and leaves the other bits alone. The checkbox is enabled only while a
 * companion wrap-style view model, passed to the constructor, is not on SingleLine. The
 * constructor subscribes to that companion's Value notifications to keep the enabled state
 * current. The preview text is re-raised whenever Value changes.
 */
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.UserInterface.Configuration;
using System;

namespace Telerik.JustCode.Formatter.Configuration
{
    public class WrapStyleFirstIncludedFormatterOptionViewModel : CodeStyleOptionViewModel<WrapStyle>
    {
        public DelegateCommand ClickedCommand { get; set; }
        public DelegateCommand FirstIncludedClickedCommand { get; set; }

        #region WrapStyle  options

        public string WrapFirstIncludedOptionName { get; set; } 

        public string WrapFirstIncludedOptionAutomationName { get; set; }
        private bool firstIncluded;
        /// <summary>
        /// Setting true ORs in FirstIncluded. Setting false removes it and forces Wrap on, so
        /// SingleLine|FirstIncluded becomes SingleLine|Wrap. Setting the current value again does
        /// nothing.
        /// </summary>
        public bool FirstIncluded
        {
            get
            {
                return firstIncluded;
            }
            set
            {
                if (firstIncluded != value)
                {
                    firstIncluded = value;
                    if (value)
                    {
                        this.Value |= WrapStyle.FirstIncluded;
                    }
                    else
                    {
                        this.Value = Value.ClearFlag(WrapStyle.FirstIncluded) | WrapStyle.Wrap;
                    }
                    
                    OnPropertyChanged("FirstIncluded");
                }               
            }
        }
        #endregion

        public WrapStyleFirstIncludedFormatterOptionViewModel(
            CodeStyleOptionUIMetadata formatterOption,
            StringBasedSettingsOption<WrapStyle> option,
            CodeStyleOptionViewModel<WrapStyle> wrapStyleFormatterViewModel,
            Func<string, string> formatPreviewText,
            IConfigurationDialog configurationDialog)
            : base(formatterOption, option, formatPreviewText, configurationDialog)
        {
            ClickedCommand = new DelegateCommand(() => this.IsSelected = true);

            FirstIncludedClickedCommand = new DelegateCommand(() => this.IsSelected = true);

            // Assigns the field rather than the property, so loading the stored value raises no
            // notification and does not write Value back.
            firstIncluded = Value.HasFlag(WrapStyle.FirstIncluded);

            WrapFirstIncludedOptionName = "First included";
            // Only the first format argument is used, so this yields the option name followed by
            // ".FirstIncluded".
            WrapFirstIncludedOptionAutomationName = string.Format("{0}.FirstIncluded", OptionName, WrapFirstIncludedOptionName);

            // Sets the initial state here; the handler below only updates it when the companion's
            // Value changes later.
            IsEnabled = !wrapStyleFormatterViewModel.Value.HasFlag(WrapStyle.SingleLine);

            wrapStyleFormatterViewModel.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "Value")
                {
                    this.IsEnabled = !wrapStyleFormatterViewModel.Value.HasFlag(WrapStyle.SingleLine);
                }
            };
        }

        public string Preview
        {
            get
            {
                return formatPreviewText(codeStyleOption.SelectedPreview);
            }
        }

        public override void ToggleValue()
        {
            this.FirstIncluded = !this.FirstIncluded;
        }

        /// <summary>
        /// Value changes alter the formatted sample, so bindings to Preview are told to refresh.
        /// </summary>
        protected override void OnValueChanged()
        {
            base.OnValueChanged();

            this.OnPropertyChanged("Preview");
        }
    }
}
