/*
 * Stand-in for the sign-in form model of the maker's account UI, which is not available here: the
 * mail and password the user types, cleared by LogOutWithoutSave. The sign-in itself goes through
 * IAuthenticationService (stubs/Core/SignIn).
 */
using System;
using System.ComponentModel;
using Telerik.JustCode.Services;
using Telerik.JustCode.Settings;

namespace Telerik.JustCode.UserInterface.Dialogs
{
    public class TelerikLoginViewModel : INotifyPropertyChanged, IDisposable
    {
        private string userEmail;
        private string password;

        public TelerikLoginViewModel(IApplicationStateService applicationStateService, IAuthenticationService authenticationService, bool rememberCredentials)
        {
            this.userEmail = authenticationService.GetSavedUserAuthenticationState().Mail;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string UserEmail
        {
            get { return this.userEmail; }
            set { this.userEmail = value; this.OnPropertyChanged("UserEmail"); }
        }

        public string Password
        {
            get { return this.password; }
            set { this.password = value; this.OnPropertyChanged("Password"); }
        }

        public void LogOutWithoutSave()
        {
            this.Password = null;
        }

        public void Dispose()
        {
            this.password = null;
        }

        private void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
