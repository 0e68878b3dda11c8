/*
 * Edit model for the allowed-acronyms option on a settings page. Acronym reads the option's value.
 * Setting it hands the new text, the current modified flag and the page key to the configuration
 * dialog, then stores the flag the dialog returns. IsAcronymModified reads and writes the option's
 * own IsModified flag.
 */
using System.ComponentModel;
using System.Windows;
using Telerik.JustCode.CodeStyleSettings.General;
using Telerik.JustCode.Settings.Options;
using Telerik.JustCode.UserInterface.Configuration;

namespace Telerik.JustCode.CodeSytleSettingsUI
{
    public class AllowedAcronymsOptionViewModel : INotifyPropertyChanged
    {
        private readonly AllowedAcronymsCodeStyleOption option;
        private readonly CodeStyleOptionUIMetadata codeStyleOption;
        private readonly IConfigurationDialog configurationDialog;

        public AllowedAcronymsOptionViewModel(
            CodeStyleOptionUIMetadata codeStyleOption,
            AllowedAcronymsCodeStyleOption option,
            IConfigurationDialog configurationDialog)
        {
            this.configurationDialog = configurationDialog;
            this.codeStyleOption = codeStyleOption;
            this.option = option;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Acronym
        {
            get { return this.option.Value; }

            set
            {
                // Uses Equals, so assigning the same text leaves the dialog untouched and raises
                // no change.
                if (!this.option.Value.Equals(value))
                {
                    // Whatever flag the dialog returns is written into the option through
                    // IsAcronymModified, which raises its own change notice.
                    this.IsAcronymModified = this.configurationDialog.AddOrRemoveModifiedOption(this.option, value, this.IsAcronymModified, this.codeStyleOption.PageKey);

                    this.OnPropertyChanged("Acronym");
                }
            }
        }

        public bool IsAcronymModified
        {
            get { return this.option.IsModified; }

            set
            {
                if (this.option.IsModified != value)
                {
                    this.option.IsModified = value;
                    this.OnPropertyChanged("IsAcronymModified");
                }
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied first, so a subscriber removed between the null check and the
            // call cannot cause a null call.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
