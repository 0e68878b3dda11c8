/*
 * Offers three choices on a settings conflict and reports each one through a single callback:
 * online settings map to UseRemote, local settings to UseLocal, and cancel to Canceled. The view
 * model attaches itself to the view on construction and keeps no record of the choice, so every
 * click calls the callback again.
 */
using Telerik.JustCode.Common;
using System;
using System.ComponentModel;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Telerik.JustCode.CloudSync.UI
{
    public class SyncConflictsResolutionViewModel : INotifyPropertyChanged
    {
        private readonly Action<ConflictResolution> resolveConflictsCallback;
        private string message;
        private bool showMessage;
        private DelegateCommand useCloudSettingsCommand;
        private DelegateCommand useLocalSettingsCommand;
        private DelegateCommand cancelCommand;

        public event PropertyChangedEventHandler PropertyChanged;


        public SyncConflictsResolutionViewModel(ISyncConflictsResolutionView view,
            Action<ConflictResolution> resolveConflictsCallback)
        {
            // Setting view.ViewModel makes this object the page's DataContext, which is how
            // bindings on the page reach the three commands.
            view.ViewModel = this;
            this.resolveConflictsCallback = resolveConflictsCallback;
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public ICommand UseCloudSettingsCommand
        {
            get
            {
                // Each command is created on first access and cached, so bindings always get the
                // same instance.
                if (useCloudSettingsCommand == null)
                {
                    useCloudSettingsCommand = new DelegateCommand(UseCloudSettingsHandler);
                }
                return useCloudSettingsCommand;
            }
        }

        public ICommand UseLocalSettingsCommand
        {
            get
            {
                if (useLocalSettingsCommand == null)
                {
                    useLocalSettingsCommand = new DelegateCommand(UseLocalSettingsHandler);
                }
                return useLocalSettingsCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new DelegateCommand(CancelResolutionHandler);
                }
                return cancelCommand;
            }
        }

        /// <summary>
        /// Message and ShowMessage raise a change notification on every set, even when the value is
        /// unchanged.
        /// </summary>
        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                OnPropertyChanged("Message");
            }
        }

        public bool ShowMessage
        {
            get { return showMessage; }

            set
            {
                showMessage = value;
                OnPropertyChanged("ShowMessage");
            }
        }

        private void CancelResolutionHandler(object obj)
        {
            // Canceled goes through the same callback as the two settings choices, so the callback
            // must treat it as a separate outcome.
            resolveConflictsCallback(ConflictResolution.Canceled);
        }

        private void UseLocalSettingsHandler(object obj)
        {
            resolveConflictsCallback(ConflictResolution.UseLocal);
        }

        private void UseCloudSettingsHandler(object obj)
        {
            resolveConflictsCallback(ConflictResolution.UseRemote);
        }
    }
}
