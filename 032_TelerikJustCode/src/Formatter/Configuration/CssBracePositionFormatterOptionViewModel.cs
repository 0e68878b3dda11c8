/*
 * View model for a brace-position option. Its Preview text is rebuilt through the supplied
 * formatter from the metadata's selected preview each time the value changes, and a click command
 * marks the option selected.
 */
namespace Telerik.JustCode.Formatter.Configuration
{
    using Telerik.JustCode.CodeStyleSettings.Common;
    using Telerik.JustCode.CodeStyleSettings.General;
    using Telerik.JustCode.ComponentModel;
    using Telerik.JustCode.Settings.Options;
    using Telerik.JustCode.UserInterface.Configuration;

    using System;

    public class CssBracePositionFormatterOptionViewModel : CodeStyleOptionViewModel<BracePosition>
    {
        public CssBracePositionFormatterOptionViewModel(
            CodeStyleOptionUIMetadata formatterOption,
            StringBasedSettingsOption<BracePosition> option,
            Func<string, string> formatPreviewText,
            IConfigurationDialog configurationDialog)
            : base(formatterOption, option, formatPreviewText, configurationDialog)
        {
            // Clicking only selects the option; it does not change the value.
            this.ClickedCommand = new DelegateCommand(() => this.IsSelected = true);
        }

        public DelegateCommand ClickedCommand { get; set; }

        public string Preview
        {
            get
            {
                return this.formatPreviewText(this.codeStyleOption.SelectedPreview);
            }
        }

        /// <summary>
        /// Cycles between NewLine and EndOfLine. ExactlyOneWhitespace also moves to NewLine, so a
        /// second toggle lands on EndOfLine, and any other value stays as it is.
        /// </summary>
        public override void ToggleValue()
        {
            switch (this.Value)
            {
                case BracePosition.NewLine:
                    this.Value = BracePosition.EndOfLine;
                    break;
                case BracePosition.EndOfLine:
                    this.Value = BracePosition.NewLine;
                    break;
                case BracePosition.ExactlyOneWhitespace:
                    this.Value = BracePosition.NewLine;
                    break;
            }
        }

        protected override void OnValueChanged()
        {
            base.OnValueChanged();
            // Bindings that read Preview are notified here, because Preview is computed rather
            // than stored.
            this.OnPropertyChanged("Preview");
        }
    }
}
