/*
 * Drives the sign-in page by binding itself to the view, attaching a new login view model to the
 * view's login control, and reporting the user's choice through one callback. Login reads the
 * email and password from that login view model when the command runs and passes them as a
 * NetworkCredential. Cancel passes null, so the callback must treat null as a cancelled logon. The
 * previous logon result decides which title the page shows.
 */
using Telerik.JustCode.Common;
using System;
using System.ComponentModel;
using System.Net;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.JustCode.Services;
using Telerik.JustCode.UserInterface.Dialogs;
using Telerik.Windows.Controls;
using Telerik.JustCode.Settings;
using Telerik.JustCode.CloudSync.Interface.Data;
using Telerik.JustCode.BaseClassLibraryExtensions;

namespace Telerik.JustCode.CloudSync.UI
{
    public class CloudSyncLogonViewModel : INotifyPropertyChanged
    {
        private DelegateCommand loginCommand;
        private DelegateCommand cancelLogonCommand;
        private readonly ICloudSyncLogonView cloudSyncLogonView;
        private readonly Action<NetworkCredential> credentialsCallback;
        private string message;
        private bool showMessage;
        private Brush messageColor;
        /// <summary>
        /// Null means there was no earlier attempt; the property reads that as Successful, so the
        /// page shows its normal title.
        /// </summary>
        private OperationResult? previousLogonResult;
        public OperationResult PreviousLogonResult
        {
            get { return previousLogonResult ?? OperationResult.Successful; }
            set 
            {
                if (previousLogonResult != value)
                {
                    previousLogonResult = value;
                    OnPropertyChanged("PreviousLogonResult");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public CloudSyncLogonViewModel(ICloudSyncLogonView cloudSyncLogonView, IApplicationStateService applicationStateSettingsService,
            IAuthenticationService authenticationService, OperationResult? previousLogonResult, Action<NetworkCredential> credentialsCallback)
        {
            // This is assigned to the field directly, before the argument checks, so no change
            // notification is raised; null is accepted here.
            this.previousLogonResult = previousLogonResult;
            cloudSyncLogonView.MustNotBeNull("cloudSyncLogonView");
            applicationStateSettingsService.MustNotBeNull("applicationStateSettingsService");
            credentialsCallback.MustNotBeNull("credentialsCallback");
            authenticationService.MustNotBeNull("authenticationService");

            this.credentialsCallback = credentialsCallback;
            this.cloudSyncLogonView = cloudSyncLogonView;
            // Setting the view's ViewModel makes this object its DataContext, and the view's title
            // properties read PreviousLogonResult from there.
            cloudSyncLogonView.ViewModel = this;
            cloudSyncLogonView.TelerikLoginViewModel = new TelerikLoginViewModel(applicationStateSettingsService, authenticationService, false);
            // LogOutWithoutSave runs on the new login view model before any command can use it.
            cloudSyncLogonView.TelerikLoginViewModel.LogOutWithoutSave();
        }

        public ICommand LoginCommand
        {
            get
            {
                // The command is created on first access and cached, so every binding gets the
                // same instance.
                if (loginCommand == null)
                {
                    loginCommand = new DelegateCommand(Login);
                }
                return loginCommand;
            }
        }

        public ICommand CancelLogonCommand
        {
            get
            {
                if (cancelLogonCommand == null)
                {
                    cancelLogonCommand = new DelegateCommand(CancelLogon);
                }
                return cancelLogonCommand;
            }
        }

        private void Login(object obj)
        {
            // Username and Password are read at click time from the login control's view model, so
            // the credential holds whatever was entered last.
            credentialsCallback(new NetworkCredential(Username, Password));
        }

        private void CancelLogon(object obj)
        {
            // A null credential is the only cancel signal the callback receives.
            credentialsCallback(null);
        }

        public string Username
        {
            get
            {
                return cloudSyncLogonView.TelerikLoginViewModel.UserEmail;
            }
        }

        public string Password
        {
            get
            {
                return cloudSyncLogonView.TelerikLoginViewModel.Password; 
            }
        }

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

        public Brush MessageColor
        {
            get
            {
                return messageColor;
            }
            set
            {
                messageColor = value;
                OnPropertyChanged("MessageColor");
            }
        }

        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed between the check and
        /// the call cannot cause a null reference.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
