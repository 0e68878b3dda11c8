/*
 * Backs the progress page with a cancel command. Running the command sets IsCanceled and then
 * calls the optional cancel callback, so code that checks the flag and the callback both see the
 * cancellation.
 */
using Telerik.JustCode.Common;
using System;
using System.ComponentModel;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace Telerik.JustCode.CloudSync.UI
{
    public class ProgressViewModel : INotifyPropertyChanged
    {
        private DelegateCommand cancelCommand;
        private readonly Action onCancelCallback;


        public ProgressViewModel(IProgressView view, Action onCancelCallback)
        {
            view.ViewModel = this;
            this.onCancelCallback = onCancelCallback;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsCanceled { get; set; }

        public ICommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new DelegateCommand(Cancel);
                }
                return cancelCommand;
            }
        }

        /// <summary>
        /// This constructor leaves the view unattached and the callback null, so Cancel then only
        /// sets the flag.
        /// </summary>
        public ProgressViewModel()
        { }

        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        private void Cancel(object obj)
        {
            // The flag is set before the callback runs, so the callback already reads IsCanceled
            // as true; setting it raises no change notification.
            IsCanceled = true;
            if (onCancelCallback != null)
            {
                onCancelCallback();
            }
        }
    }
}
