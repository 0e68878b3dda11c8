/*
 * Builds the content of the result page from a sync result and optional import/export error
 * information. The constructor fills the numbered error and warning list first, then sets the
 * status text from the sync result. The text color is recomputed from the same result on every
 * read. The OK command only runs the close callback the caller supplied.
 */
using Telerik.JustCode.Common;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.JustCode.UserInterface;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface.Theme;
using Telerik.Windows.Controls;

namespace Telerik.JustCode.CloudSync.UI
{
    public class FinishedViewModel : INotifyPropertyChanged
    {
        private readonly Action closeCallback;
        private readonly CloudSyncResult cloundSyncResult;
        private string finishedText;
        private readonly ISettingsImportExportInformation settingsErrorInformation;
        private ObservableCollection<string> errorsAndWarnings;
        public event PropertyChangedEventHandler PropertyChanged;
        private DelegateCommand okCommand;

        public FinishedViewModel(CloudSyncResult cloundSyncResult, ISettingsImportExportInformation errorInformation, Action closeCallback)
        {
            this.cloundSyncResult = cloundSyncResult;
            this.closeCallback = closeCallback;
            this.settingsErrorInformation = errorInformation;
            // The list is built once here, and HasErrors and ErrorsAndWarnings raise no change
            // notifications, so later changes to the error information are not shown.
            InitializeErrorsAndWarnings();
            FinishedText = SyncUIHelper.GetSyncStatusText(this.cloundSyncResult);         
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public string FinishedText
        {
            get { return finishedText; }
            set
            {
                if (finishedText != value)
                {
                    finishedText = value;
                    OnPropertyChanged("FinishedText");
                }
            }
        }

        public Brush TextColor
        {
            // Each read creates a new brush: the marker color when SyncUIHelper counts the result
            // as successful, otherwise the validation color.
            get { return GetColorFromSyncResult(cloundSyncResult); }
        }

        public ICommand OkCommand
        {
            get
            {
                if (okCommand == null)
                {
                    okCommand = new DelegateCommand(Close);
                }
                return okCommand;
            }
        }

        public ObservableCollection<string> ErrorsAndWarnings
        {
            get { return errorsAndWarnings; }            
        }

        public bool HasErrors
        {
            // This is true for warnings too, since both kinds go into the same list.
            get { return errorsAndWarnings.Count > 0; }
        }

        private void Close(object obj)
        {
            closeCallback.Invoke();
        }

        private static Brush GetColorFromSyncResult(CloudSyncResult syncResult)
        {
            if (SyncUIHelper.IsSuccessfull(syncResult))
            {
                return new SolidColorBrush(ThemeColors.PaletteInstance.MarkerColor);
            }
            else
                return new SolidColorBrush(ThemeColors.PaletteInstance.ValidationColor);
        }

        private void InitializeErrorsAndWarnings()
        {
            errorsAndWarnings = new ObservableCollection<string>();
            // Null error information leaves the list empty, so HasErrors is false.
            if (settingsErrorInformation != null)
            {
                var allErrors = settingsErrorInformation.GetErrorsAndWarnings();
                foreach (var errorType in allErrors.Keys)
                {
                    string errorTypeText = GetErrorTypeText(errorType);
                    // Numbering restarts at 1 for each error type and follows the dictionary's key
                    // order; Error with messages a and b plus Warning with c gives "Error 1: a",
                    // "Error 2: b", "Warning 1: c".
                    int errorCount = 1;
                    // Types other than Error and Warning map to an empty label, and their messages
                    // are left out entirely.
                    if (!string.IsNullOrEmpty(errorTypeText))
                    {
                        foreach (string error in allErrors[errorType])
                        {
                            string text = string.Format("{0} {1}: {2}", errorTypeText, errorCount, error);
                            errorsAndWarnings.Add(text);
                            errorCount++;
                        }
                    }
                }
            }
        }

        private string GetErrorTypeText(ErrorType errorType)
        {
            if (errorType == ErrorType.Error)
            {
                return "Error";
            }
            if (errorType == ErrorType.Warning)
            {
                return "Warning";
            }
            return string.Empty;
        }
    }
}
