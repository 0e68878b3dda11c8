/*
 * Presents the choice between aligned and indented continuation lines for a wrap setting.
 * WrapIndentStyle holds exactly one of Aligned or Indented. Writing it swaps that pair of bits in
 * the shared Value and keeps every other flag. The control's enabled state follows a companion
 * wrap-style view model: it is disabled while that model's Value has SingleLine. A Preview
 * notification follows each Value change, and ToggleValue flips between the two choices.
 */
using Telerik.JustCode.CodeStyleSettings.Common;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.ComponentModel;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.UserInterface.Configuration;
using System;

namespace Telerik.JustCode.Formatter.Configuration
{
    public class WrapStyleIndentFormatterOptionViewModel : CodeStyleOptionViewModel<WrapStyle>
    {
        public DelegateCommand ClickedCommand { get; set; }
        #region WrapStyle  options

        public string WrapIndentStyleOptionName { get; set; }

        public string WrapIndentStyleOptionAutomationName { get; set; }

        /// <summary>
        /// Cached indent choice. It ends up as Aligned or Indented, because SetValue redirects any
        /// other value to Aligned.
        /// </summary>
        private WrapStyle wrapIndentStyle;
        public WrapStyle WrapIndentStyle
        {
            get
            {
                return this.wrapIndentStyle;
            }

            set
            {
                this.wrapIndentStyle = value;
                this.SetValue(value);
                OnPropertyChanged("WrapIndentStyle");
            }
        }

        /// <summary>
        /// Each case clears the opposite bit before ORing in its own, so Value never holds both
        /// after a write.
        /// </summary>
        private void SetValue(WrapStyle value)
        {
            switch (value)
            {
                case WrapStyle.Aligned:
                    this.Value = this.Value.ClearFlag(WrapStyle.Indented) | WrapStyle.Aligned;
                    break;
                case WrapStyle.Indented:
                    this.Value = this.Value.ClearFlag(WrapStyle.Aligned) | WrapStyle.Indented;
                    break;
                // Any other value, such as None or Aligned|Indented, re-enters the property setter
                // with Aligned. The field and Value end up Aligned, and WrapIndentStyle is raised
                // twice.
                default:
                    this.WrapIndentStyle = WrapStyle.Aligned;
                    break;
            }
        }
        #endregion

        public WrapStyleIndentFormatterOptionViewModel(
            CodeStyleOptionUIMetadata formatterOption,
            StringBasedSettingsOption<WrapStyle> option,
            CodeStyleOptionViewModel<WrapStyle> wrapStyleFormatterViewModel,
            Func<string, string> formatPreviewText,
            IConfigurationDialog configurationDialog)
            : base(formatterOption, option, formatPreviewText, configurationDialog)
        {
            ClickedCommand = new DelegateCommand(() => this.IsSelected = true);
            // Reads the initial choice through the same priority rule used for loading, without
            // touching Value.
            wrapIndentStyle = GetWrapStyleIndentValueOnly(this.Value);

            WrapIndentStyleOptionName = "Indent";
            // Only the first format argument is used, giving the option name followed by
            // ".Indent".
            WrapIndentStyleOptionAutomationName = string.Format("{0}.Indent", OptionName, WrapIndentStyleOptionName);
            // IsEnabled starts from the companion's current Value, and this handler recomputes
            // the state each time the companion raises Value.
            this.IsEnabled = !wrapStyleFormatterViewModel.Value.HasFlag(WrapStyle.SingleLine);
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

        /// <summary>
        /// Aligned wins when both bits are set, and a value with neither bit also reads as Aligned.
        /// So None maps to Aligned.
        /// </summary>
        private WrapStyle GetWrapStyleIndentValueOnly(WrapStyle value)
        {
            if (value.HasFlag(WrapStyle.Aligned))
            {
                return WrapStyle.Aligned;
            }

            if (value.HasFlag(WrapStyle.Indented))
            {
                return WrapStyle.Indented;
            }

            return WrapStyle.Aligned;
        }

        protected override void OnValueChanged()
        {
            base.OnValueChanged();

            this.OnPropertyChanged("Preview");
        }

        /// <summary>
        /// Only the two valid states toggle. The cached field can only hold one of them, so the
        /// switch needs no default.
        /// </summary>
        public override void ToggleValue()
        {
            switch (WrapIndentStyle)
            {
                case WrapStyle.Aligned:
                    WrapIndentStyle = WrapStyle.Indented;
                    break;
                case WrapStyle.Indented:
                    WrapIndentStyle = WrapStyle.Aligned;
                    break;
            }
        }
    }
}
