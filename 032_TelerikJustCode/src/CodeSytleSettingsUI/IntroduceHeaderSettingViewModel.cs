/*
 * Exposes the file-header template setting to a settings page. The constructor fetches the
 * IntroduceHeaderSettings object from the dialog's user settings, and FileHeaderText reads and
 * writes its HeaderText. AppendHeaderTagCommand appends a tag string through that same setter, so
 * every change is reported to the dialog as a modified option and raises PropertyChanged.
 */
using System.ComponentModel;
using System.Windows.Input;
using Telerik.JustCode.CodeStyleSettings.Common.IntroduceHeader;
using Telerik.JustCode.UserInterface.Configuration;

namespace Telerik.JustCode.CodeSytleSettingsUI
{
    public class IntroduceHeaderSettingViewModel : INotifyPropertyChanged
    {
        #region Members

        readonly IntroduceHeaderSettings settings;
        readonly IConfigurationDialog dialog;

        RelayCommand appendHeaderTagCommand;
        #endregion

        #region Constructor

        public IntroduceHeaderSettingViewModel(IConfigurationDialog dialog)
        {
            this.dialog = dialog;
            settings = dialog.UserSettings.GetSettingObject<IntroduceHeaderSettings>();
        }
        #endregion

        #region Properties

        public ICommand AppendHeaderTagCommand
        {
            get
            {
                // The getter assigns through the setter, so the first read also raises
                // PropertyChanged for this property.
                if (appendHeaderTagCommand == null)
                {
                    AppendHeaderTagCommand = new RelayCommand(AppendToFileHeaderText);
                }

                return appendHeaderTagCommand;
            }
            set
            {
                if (appendHeaderTagCommand != value)
                {
                    // A command that is not a RelayCommand is stored as null, so the next read
                    // builds a new one.
                    appendHeaderTagCommand = value as RelayCommand;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("AppendHeaderTagCommand"));
                    }
                }
            }
        }

        public string FileHeaderText
        {
            get
            {
                return settings.HeaderText;
            }
            set
            {
                if (settings.HeaderText != value)
                {
                    // The setter never assigns HeaderText itself; the dialog receives the option,
                    // the new text and the current modified flag, and the flag it returns is kept.
                    settings.HeaderText.IsModified = dialog.AddOrRemoveModifiedOption(settings.HeaderText, value, settings.HeaderText.IsModified, "INTRODUCE_HEADER");
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("FileHeaderText"));
                    }
                }
            }
        }
        #endregion

        #region INotifyPropertyChange
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Event Handlers
        private void AppendToFileHeaderText(object parameter)
        {
            var toAppend = parameter as string;
            // A null, empty or non-string parameter is ignored.
            if (string.IsNullOrEmpty(toAppend))
            {
                return;
            }
            // For example, text "A" with parameter "B" becomes "AB ", where the trailing space
            // separates it from the next tag.
            FileHeaderText += toAppend + " ";
        }
        #endregion
    }
}
